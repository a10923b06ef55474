/*
 * Exposes a unit's server-side fields as typed properties, each read and written through the
 * inherited GetField and SetField helpers under a key taken from the property name. Properties
 * with only a getter can be read but not assigned through this type. Two relation methods fetch
 * related entity collections through GetGuidRelationAsync. Two action methods post a named request
 * through ExecuteRequestTransactionAsync and return the REST response unchanged.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    public class UnitEntity : LocatableEntity, IUnitEntity
    {

        /// <summary>
        /// Field keys come from nameof, so renaming a property also renames the key it reads and
        /// writes.
        /// </summary>
        [Field(nameof(CanReboot))]
        public bool CanReboot { get { return GetField<bool>(); } }

        [Field(nameof(CertificateId))]
        public Guid CertificateId
        {
            get { return GetField<Guid>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// String fields use the untyped GetField overload, while bool, Guid and int fields use
        /// GetField&lt;T&gt;; the 0x2 flag here is shared by other descriptive string fields such
        /// as FirmwareVersion and SerialNumber.
        /// </summary>
        [Field(nameof(CertificateSigningRequestCommonName)), FieldValidFlags(0x2)]
        public string CertificateSigningRequestCommonName
        {
            get { return GetField(); }
            set { SetField(value); }
        }

        [Field(nameof(ExtensionId))]
        public Guid ExtensionId
        {
            get { return GetField<Guid>(); }
            set { SetField(value); }
        }

        [Field(nameof(FirmwareVersion)), FieldValidFlags(0x2)]
        public string FirmwareVersion
        {
            get { return GetField(); }
            set { SetField(value); }
        }

        [Field(nameof(IPAddress)), FieldValidFlags(0x2)]
        public string IPAddress
        {
            get { return GetField(); }
            set { SetField(value); }
        }

        [Field(nameof(IsUsingCertificate))]
        public bool IsUsingCertificate { get { return GetField<bool>(); } }

        [Field(nameof(LoginPolicy))]
        public string LoginPolicy
        {
            get { return GetField(); }
            set { SetField(value); }
        }

        [Field(nameof(Manufacturer)), FieldValidFlags(0x2)]
        public string Manufacturer
        {
            get { return GetField(); }
            set { SetField(value); }
        }

        [Field(nameof(Model)), FieldValidFlags(0x2)]
        public string Model
        {
            get { return GetField(); }
            set { SetField(value); }
        }

        [Field(nameof(Password))]
        public string Password
        {
            get { return GetField(); }
            set { SetField(value); }
        }

        /// <summary>
        /// PhysicalAddress, like TimeZone, CanReboot and IsUsingCertificate, is getter-only, so its
        /// value can be read from the entity but not changed through this class.
        /// </summary>
        [Field(nameof(PhysicalAddress)), FieldValidFlags(0x2)]
        public string PhysicalAddress { get { return GetField(); } }

        [Field(nameof(PlatformVersion)), FieldValidFlags(0x2)]
        public string PlatformVersion
        {
            get { return GetField(); }
            set { SetField(value); }
        }

        [Field(nameof(SecureCommandPort))]
        public int SecureCommandPort
        {
            get { return GetField<int>(); }
            set { SetField(value); }
        }

        [Field(nameof(SerialNumber)), FieldValidFlags(0x2)]
        public string SerialNumber
        {
            get { return GetField(); }
            set { SetField(value); }
        }

        [Field(nameof(SupportOutputDeviceStates))]
        public bool SupportOutputDeviceStates { get { return GetField<bool>(); } }

        [Field(nameof(SupportsCertificateManagement))]
        public bool SupportsCertificateManagement
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        [Field(nameof(SupportServerControlledFirmwareUpgrade))]
        public bool SupportServerControlledFirmwareUpgrade
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        [Field(nameof(SupportsPasswordChange))]
        public bool SupportsPasswordChange
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        [Field(nameof(TimeZone))]
        public string TimeZone { get { return GetField(); } }

        [Field(nameof(Username))]
        public string Username
        {
            get { return GetField(); }
            set { SetField(value); }
        }


        /// <summary>
        /// Both constructors pass their argument straight to LocatableEntity and add no state of
        /// their own.
        /// </summary>
        public UnitEntity(string entityType) : base(entityType) { }
        public UnitEntity(IEntity source) : base(source) { }

        /// <summary>
        /// Passes the relation name Devices, the key field Id, a true flag and the optional filter
        /// to GetGuidRelationAsync; a null query is forwarded as is.
        /// </summary>
        [FieldValidFlags(0x4)]
        public Task<ObservableCollection<Client.Interfaces.IEntity>> GetDevicesAsync(IQueryFilter query = null)
        {
            return GetGuidRelationAsync("Devices", "Id", true, query);
        }

        /// <summary>
        /// Sends a MoveUnit request for this unit
        /// </summary>
        /// <param name="id">The GUID sent with the request</param>
        /// <returns>The REST response of the operation</returns>
        public Task<IRestResponse> MoveUnitAsync(Guid id, CancellationToken? token = null)
        {
            // The continuation does no processing: it wraps the response in an already completed
            // task, so the caller receives the transaction's response unchanged.
            Func<IRestResponse, Task<IRestResponse>> executeResponse =
                (response) => { return Task.FromResult(response); };

            // The body holds a single field keyed Id whose value is the id argument rather than
            // this unit's own Id, and ToJson(false) serializes it before posting.
            var data = new Helpers.FieldObject();
            data.SetField(nameof(Id), id);

            return ExecuteRequestTransactionAsync("MoveUnit", "POST", data.ToJson(false), executeResponse, token);
        }


        /// <summary>
        /// Reboots a unit
        /// </summary>
        /// <returns>The REST response of the operation</returns>
        public Task<IRestResponse> RebootAsync(CancellationToken? token = null)
        {
            Func<IRestResponse, Task<IRestResponse>> executeResponse =
                (response) => { return Task.FromResult(response); };

            // Reboot passes null as the payload, so the request carries no body; the optional
            // token is forwarded untouched, and omitting it passes null.
            return ExecuteRequestTransactionAsync("Reboot", "POST", null, executeResponse, token);
        }


        /// <summary>
        /// Follows the same pattern as GetDevicesAsync and differs only in the relation name
        /// UnitOnlyDevices; both relation methods carry the 0x4 flag instead of the 0x2 used on
        /// properties.
        /// </summary>
        [FieldValidFlags(0x4)]
        public Task<ObservableCollection<Client.Interfaces.IEntity>> GetUnitOnlyDevicesAsync(IQueryFilter query = null)
        {
            return GetGuidRelationAsync("UnitOnlyDevices", "Id", true, query);
        }

    }
}
