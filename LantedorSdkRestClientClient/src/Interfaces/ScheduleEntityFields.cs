namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// The ScheduleEntityFields
    /// </summary>
    public class ScheduleEntityFields : EntityFields
    {
        /// <summary> The CoverageTypeField </summary>
        public const string CoverageTypeField = "CoverageType";

        /// <summary> The DataField </summary>
        public const string DataField = "Data";

        /// <summary> The IsArchiverFriendlyField </summary>
        public const string IsArchiverFriendlyField = "IsArchiverFriendly";

        /// <summary> The ScheduleTypeField </summary>
        public const string ScheduleTypeField = "ScheduleType";
        /// <summary>
        /// Constructor
        /// </summary>
        public ScheduleEntityFields()
        { }

    }
}
