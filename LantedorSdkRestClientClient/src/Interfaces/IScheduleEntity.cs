namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Threading;
    using System.Threading.Tasks;
    using Lantedor.Sdk.Rest.Client.Attributes;

    /// <summary>
    /// Interface for the ScheduleEntity.
    /// </summary>
    public interface IScheduleEntity : IEntity
    {
        /// <summary>
        /// Gets or sets the value of the Coverage type.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// The coverage type of this schedule.
        /// </remarks>
        [Field("CoverageType")]
        string CoverageType { get; set; }

        /// <summary>
        /// Gets or sets the value of the Schedule data.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// The bag data of this schedule.
        /// </remarks>
        [Field("Data")]
        string Data { get; set; }

        /// <summary>
        /// Gets the value of the Is this a schedule from an Archiver.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// Whether the schedule is an Archiver schedule.
        /// </remarks>
        [Field("IsArchiverFriendly")]
        bool IsArchiverFriendly { get; }

        /// <summary>
        /// Gets or sets the value of the Schedule type.
        /// </summary>
        /// <remarks>
        /// Field description:
        /// The type of this schedule.
        /// </remarks>
        [Field("ScheduleType")]
        string ScheduleType { get; set; }

        /// <summary>
        /// Method that returns a collection of AccessPointRules using GET method GetAccessPointRules.
        /// </summary>
        /// <param name="query">A pre defined query filter.</param>
        /// <returns>A task of Observable Collection of IEntity.</returns>
        [FieldValidFlags(16)]
        Task<ObservableCollection<IEntity>> GetAccessPointRulesAsync(IQueryFilter query = null);

        /// <summary>
        /// Method that returns a bool  using GET method IsTimeCover.
        /// </summary>
        /// <param name="time">Time to check.</param>
        /// <param name="token">Optional task cancellation token.</param>
        /// <returns>A task of Bool.</returns>
        Task<bool> IsTimeCoverAsync(DateTime time, CancellationToken? token = null);

        /// <summary>
        /// Method that returns normalized form of a schedule's flattened dates using POST method NormalizeFlattenedDates.
        /// </summary>
        /// <param name="time">Time to normalize.</param>
        /// <param name="token">Optional task cancellation token.</param>
        /// <returns>A task of List of IDateRange.</returns>
        Task<List<IDateRange>> NormalizeFlattenedDatesAsync(DateTime time, CancellationToken? token = null);
    }
}
