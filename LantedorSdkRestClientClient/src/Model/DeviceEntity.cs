/*
 * Models an entity in the "Devices" collection, with read-only identity fields, a writable
 * IsDisabled flag and two relation lookups built on GetGuidRelationAsync. InputDeviceEntity and
 * OutputDeviceEntity derive from it and reuse its parameterless constructor, so they also pass
 * "Devices" to the base.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    [EntityType("Devices", typeof(IDeviceEntity), typeof(DeviceEntity))]
    public class DeviceEntity : Entity, IDeviceEntity
    {
        [Field("DeviceType")]
        public string DeviceType => GetField();

        [Field("IsDisabled")]
        public bool IsDisabled
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        [Field("PhysicalName")]
        public string PhysicalName => GetField();

        [Field("UniqueId")]
        public string UniqueId => GetField();

        /// <summary>
        /// Read-only like DeviceType, PhysicalName and UniqueId: there is no setter, so callers
        /// cannot assign Unit through this class.
        /// </summary>
        [Field("Unit")]
        public System.Guid Unit => GetField<System.Guid>();

        public DeviceEntity() : base("Devices")
        {
        }

        public DeviceEntity(IEntity source) : base(source)
        {
        }

        public Task<ObservableCollection<IEntity>> GetAccessPointAsync(IQueryFilter query = null)
        {
            // Passes true where GetMembersAsync passes false; both key the relation on the "Id"
            // name and forward the optional filter, which may be null.
            return GetGuidRelationAsync("AccessPoint", nameof(Id), true, query);
        }

        public Task<ObservableCollection<IEntity>> GetMembersAsync(IQueryFilter query = null)
        {
            return GetGuidRelationAsync("Members", nameof(Id), false, query);
        }
    }
}
