using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// Represents an InterfaceModuleEntity
    /// </summary>
    [EntityType("InterfaceModules", typeof(IInterfaceModuleEntity), typeof(InterfaceModuleEntity))]
    public class InterfaceModuleEntity : Entity, IInterfaceModuleEntity
    {
        /// <summary>
        /// Initialize a new instance of the <see cref="InterfaceModuleEntity" /> object.
        /// </summary>
        public InterfaceModuleEntity() : base("InterfaceModules")
        {
        }

        /// <summary>
        /// Initialize a new instance of the <see cref="InterfaceModuleEntity" /> object.
        /// </summary>        
        public InterfaceModuleEntity(IEntity source) : base(source)
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether an AC Fail is present on the controller board.
        /// </summary>
        [Field("AcFail")]
        public bool AcFail
        {
            // Value-typed getters return whatever GetField yields for the field name taken from
            // the Field attribute; the attribute string, not the property name, is what the
            // service sees.
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the status of the battery backup on the controller board.
        /// </summary>
        [Field("BatteryFail")]
        public bool BatteryFail
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Gets or sets the firmware version that the interface module currently runs.
        /// </summary>
        [Field("FirmwareVersion")]
        public String FirmwareVersion
        {
            // String fields go through the untyped GetField, so a missing value reaches the caller
            // as whatever that method returns; check for null before parsing.
            get { return GetField(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Gets or sets the kind of hardware that is connected to the expansion port of the interface module.
        /// </summary>
        [Field("InterfaceType")]
        public String InterfaceType
        {
            get { return GetField(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Gets or sets the IP address of the interface module.
        /// Same as host part of <see cref="IDevice.Uri"/> (value available at connection time).
        /// </summary>
        [Field("IPAddress")]
        public String IPAddress
        {
            // Kept as a plain string with no address validation, so any text assigned here is sent
            // unchanged.
            get { return GetField(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Gets or sets the manufacturer of the interface module.
        /// </summary>
        [Field("Manufacturer")]
        public String Manufacturer
        {
            get { return GetField(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Gets or sets the model of the interface module.
        /// </summary>
        [Field("Model")]
        public String Model
        {
            get { return GetField(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Gets or sets the parent interface module of the device.
        /// </summary>
        [Field("ParentInterfaceModule")]
        public Guid ParentInterfaceModule
        {
            // Guid.Empty is what a value-typed getter would most plausibly yield when the field is
            // unset, so callers should treat an empty Guid as "no parent" rather than a real
            // identifier.
            get { return GetField<Guid>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Gets or sets the name of the interface module.
        /// </summary>
        [Field("PhysicalName")]
        public String PhysicalName
        {
            get { return GetField(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Gets or sets the security protocol used by the controller.
        /// </summary>
        [Field("SecurityProtocol")]
        public String SecurityProtocol
        {
            get { return GetField(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Gets or sets the status of the interface module.
        /// </summary>
        [Field("Status")]
        public String Status
        {
            get { return GetField(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Gets or sets the status of the enclosure tamper sensor.
        /// </summary>
        [Field("Tamper")]
        public bool Tamper
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Gets or sets the unique identifier of the interface module. This value can be a MAC address.
        /// This value is set at connection time and cannot be modified.
        /// </summary>
        [Field("UniqueId")]
        public String UniqueId
        {
            // A public setter exists even though the service treats this value as fixed after
            // connection; writes here may be refused or ignored by the service.
            get { return GetField(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Gets or sets the access control unit that the device is connected to.
        /// </summary>
        [Field("Unit")]
        public Guid Unit
        {
            // Same rule as ParentInterfaceModule: an empty Guid here means the unit reference is
            // not set.
            get { return GetField<Guid>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Gets or sets additional hardware information (encoded in XML).
        /// </summary>
        [Field("XmlInfo")]
        public String XmlInfo
        {
            // Stored as raw text; callers parse the XML themselves.
            get { return GetField(); }
            set { SetField(value); }
        }

        #region Special Properties To Guess Child Entity Ids

        #endregion

        #region Get All Relations
		/// <summary>
		/// Executes a request to retrieve all Devices.
		/// </summary>
		/// <param name="query">Optional query parameters</param>
		/// <returns>Returns an observable collection of IEntity</returns>
		public async Task<ObservableCollection<IEntity>> GetDevicesAsync(IQueryFilter query = null)
		{
			// The relation name "Devices" and key "Id" are passed as literals, so they must match
			// the service's relation and field names exactly; the third argument is true here,
			// unlike the visitor's group and credential lookups.
			var sResult = await GetGuidRelationAsync("Devices", "Id", true, query);
			return sResult;
		}

		#endregion

        #region Add New Relation
        #endregion

        #region Add New Data Relation
        #endregion

        #region Update Data Relation
        #endregion

        #region Remove Guid Relation
        #endregion

        #region Remove Data Relation
        #endregion

        #region Get Data Relation
        #endregion
        
        #region Delete
        #endregion
    }
}
