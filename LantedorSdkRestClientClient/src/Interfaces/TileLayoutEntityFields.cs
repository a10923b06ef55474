namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// The TileLayoutEntityFields
    /// </summary>
    public class TileLayoutEntityFields : EntityFields
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public TileLayoutEntityFields()
        { }

    }
}
