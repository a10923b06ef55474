namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// The ThreatLevelEntityFields
    /// </summary>
    public class ThreatLevelEntityFields : EntityFields
    {
        /// <summary> The ColorField </summary>
        public const string ColorField = "Color";

        /// <summary> The LevelField </summary>
        public const string LevelField = "Level";
        /// <summary>
        /// Constructor
        /// </summary>
        public ThreatLevelEntityFields()
        { }

    }
}
