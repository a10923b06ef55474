namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// The VideoUnitManagerFields
    /// </summary>
    public class VideoUnitManagerFields : UnitEntityFields
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public VideoUnitManagerFields()
        { }

    }
}
