namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// Query class used by <see cref="VideoUnitQuery"/>.
    /// </summary>
    /// <excludeFromDocs />
    public interface IVideoUnitQuery: IEntityQuery
    {
        /// <summary>
        /// Gets or sets the Address associated to the video unit.
        /// </summary>
        string Address { get; set; }
    }
} 
