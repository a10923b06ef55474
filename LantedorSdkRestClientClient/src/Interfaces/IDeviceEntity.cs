/*
 * A device entity with field-mapped type, physical name, unique id and unit, plus async queries
 * for its access points and members.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface IDeviceEntity : IEntity
    {
        #region Properties
        /// <summary>
        /// DeviceType, PhysicalName, UniqueId and Unit are get-only; IsDisabled is the one property
        /// callers can set.
        /// </summary>
        [Field("DeviceType")]
        string DeviceType { get; }

        [Field("IsDisabled")]
        bool IsDisabled { get; set; }

        [Field("PhysicalName")]
        string PhysicalName { get; }

        [Field("UniqueId")]
        string UniqueId { get; }

        [Field("Unit")]
        Guid Unit { get; }
        #endregion

        #region Methods
        /// <summary>
        /// Both queries take an optional filter that defaults to null.
        /// </summary>
        Task<ObservableCollection<IEntity>> GetAccessPointAsync(IQueryFilter query = null);

        Task<ObservableCollection<IEntity>> GetMembersAsync(IQueryFilter query = null);
        #endregion
    }
}
