namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// The SequenceEntityFields
    /// </summary>
    public class SequenceEntityFields : EntityFields
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SequenceEntityFields()
        { }

    }
}
