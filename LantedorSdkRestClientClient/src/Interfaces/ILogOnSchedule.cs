/*
 * A field object pairing a schedule Guid with an Allowed flag for that schedule.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    [GeneratedInterface(ClassBase = typeof(FieldObject))]
    public interface ILogOnSchedule : IFieldObject
    {
        #region Properties 
        System.Guid Id { get; set; }

        bool Allowed { get; set; }
        #endregion
    }
}
