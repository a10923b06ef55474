namespace Lantedor.Mobile.Interfaces.Maps
{
    /// <summary>
    /// Map object entity type associated with an object of type IIncidentItem
    /// </summary>
    public interface IMcIncidentMapObject : ISourceMapObject, IClusterableMapObject
    {
        /// <summary>
        /// The incident item
        /// </summary>
        Data.IIncidentItem Incident { get; }
    }
}
