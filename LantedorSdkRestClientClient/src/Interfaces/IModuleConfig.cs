/*
 * A field object naming a module by a string id with an IsActive flag; GetModulesAsync on the
 * license plate manager role returns these.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    [GeneratedInterface(ClassBase = typeof(FieldObject))]
    public interface IModuleConfig : IFieldObject
    {
        #region Properties 
        string Id { get; set; }

        bool IsActive { get; set; }
        #endregion
    }
}
