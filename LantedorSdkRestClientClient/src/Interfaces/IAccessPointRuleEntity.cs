using Lantedor.Sdk.Rest.Client.Attributes;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// IAccessPointRuleEntity
    /// </summary>
    public interface IAccessPointRuleEntity : IEntity, IRestObject, Lantedor.Sdk.Rest.Client.Helpers.IFieldObject
    {
        /// <summary>
        /// Gets the type of the access point rule.
        /// </summary>
        [Field("AccessPointRuleType")]
        string AccessPointRuleType
        {
            // AccessPointRuleType is get-only and cannot be changed through this interface.
            get;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [default rule].
        /// </summary>
        [Field("DefaultRule")]
        bool DefaultRule
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the end time.
        /// </summary>
        [Field("EndTime")]
        DateTime EndTime
        {
            // StartTime and EndTime are independent setters; nothing here enforces that StartTime
            // comes before EndTime.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="IAccessPointRuleEntity" /> is positive.
        /// </summary>
        [Field("Positive")]
        bool Positive
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the schedule.
        /// </summary>
        [Field("Schedule")]
        Guid Schedule
        {
            // Schedule is a Guid value type and can never be null.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the start time.
        /// </summary>
        [Field("StartTime")]
        DateTime StartTime
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the access point groups asynchronous.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns>Task&lt;ObservableCollection&lt;IEntity&gt;&gt;</returns>
        Task<ObservableCollection<IEntity>> GetAccessPointGroupsAsync(IQueryFilter query = null);

        /// <summary>
        /// Gets the access points asynchronous.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns>Task&lt;ObservableCollection&lt;IEntity&gt;&gt;</returns>
        Task<ObservableCollection<IEntity>> GetAccessPointsAsync(IQueryFilter query = null);

        /// <summary>
        /// Gets the cardholders asynchronous.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns>Task&lt;ObservableCollection&lt;IEntity&gt;&gt;</returns>
        Task<ObservableCollection<IEntity>> GetCardholdersAsync(IQueryFilter query = null);
    }
}
