/*
 * A plain field object holding one string key and one string value, with no Field attributes or
 * flags on either.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    [GeneratedInterface(ClassBase = typeof(FieldObject))]
    public interface IKeyValuePair : IFieldObject
    {
        #region Properties 
        string Key { get; set; }

        string Value { get; set; }
        #endregion
    }
}
