/*
 * Adds the PhysicalName and PhysicalNameOrder strings to an entity query.
 */
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface IDeviceQuery : IEntityQuery
    {
        #region Properties
        string PhysicalName { get; set; }
        string PhysicalNameOrder { get; set; }
        #endregion
    }
}
