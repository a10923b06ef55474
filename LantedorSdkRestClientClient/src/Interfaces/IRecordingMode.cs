namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using Lantedor.Sdk.Rest.Client.Helpers;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// The recording mode.
    /// </summary>
    public interface IRecordingMode : IFieldObject
    {
        /// <summary>
        /// Gets or sets Id.
        /// </summary>
        int Id { get; set; }

        /// <summary>
        /// Gets or sets schedule ID.
        /// </summary>
        Guid ScheduleId { get; set; }

        /// <summary>
        /// Gets or sets mode.
        /// </summary>
        string Mode { get; set; }
    }
}
