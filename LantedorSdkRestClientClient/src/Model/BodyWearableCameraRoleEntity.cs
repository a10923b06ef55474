using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;
namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// A role that let the user associate cameras to a wearable camera devices.
    /// </summary>
    public class BodyWearableCameraRoleEntity: RoleEntity, IBodyWearableCameraRoleEntity
    {
        /// <summary>
        /// *Deprecated in 5.9 - Concept of agent assigned to a specific wearable camera is removed
        /// True if multiple agents can be assigned to a same wearable camera.
        /// </summary>
        [Field] public bool EnableMultiAgents { get => GetField<bool>(); set => SetField(value); }
        /// <summary>
        /// REST Server Port. Only valid if UseRest is set to true.
        /// </summary>
        [Field] public ushort RestServerPort { get => GetField<ushort>(); set => SetField(value); }
        /// <summary>
        /// True if the wearable camera gateway uses encrypted connections to interact with user applications (via REST API).
        /// </summary>
        [Field] public bool UseHttps { get => GetField<bool>(); set => SetField(value); }
        /// <summary>
        /// By default, this option is set to False. In this case, the wearable camera gateway uses the private address to communicate with user applications (via REST). If checked, the wearable camera gateway uses the public address set in the advanced settings.
        /// </summary>
        [Field] public bool UsePublicAddress { get => GetField<bool>(); set => SetField(value); }

        /// <summary>
        /// Creates an empty entity whose fields are filled by setters or by deserialization.
        /// </summary>
        public BodyWearableCameraRoleEntity()
        {
        }

        /// <summary>
        /// Wraps an existing entity so its fields can be read through the wearable camera role
        /// properties.
        /// </summary>
        public BodyWearableCameraRoleEntity(IEntity source):base(source)
        {
        }

        public Task<ObservableCollection<IEntity>> GetAssociatedArchiversAsync(IQueryFilter query = null)
        {
            // The relation is resolved from the role's "AssociatedArchivers" guid list by "Id",
            // and the optional query narrows the entities returned.
            return GetGuidRelationAsync("AssociatedArchivers", "Id", false, query);
        }
        public Task<ObservableCollection<IStation>> GetCameraStationsAsync()
        {
            // Stations come from the "CameraStations" field, matched on each item's "Id".
            return GetFieldObjectRelationAsync<Station, IStation>("CameraStations", "Id", true, false);
        }
        public Task<ObservableCollection<IWearableCamera>> GetWearableCamerasAsync()
        {
            // Items are built as WearableCamera objects from the "WearableCameras" field and
            // returned through the IWearableCamera interface.
            return GetFieldObjectRelationAsync<WearableCamera, IWearableCamera>("WearableCameras", "Id", true, false);
        }

        /// <summary>
        /// Field object describing one wearable camera attached to this role.
        /// </summary>
        public class WearableCamera : FieldObject, IWearableCamera
        {
            /// <summary>
            /// The GUID of the wearable camera.
            /// </summary>
            [Field] public Guid Id { get => GetField<Guid>(); set => this.SetField(value); }
            /// <summary>
            /// Indicates the last pin code that worked, or empty.
            /// </summary>
            [Field] public string LastConfirmedPin { get => GetField<string>(); set => this.SetField(value); }
            /// <summary>
            /// The manufacturer of the wearable camera.
            /// </summary>
            [Field] public string Manufacturer { get => GetField<string>(); set => this.SetField(value); }
            /// <summary>
            /// The model of the wearable camera.
            /// </summary>
            [Field] public string Model { get => GetField<string>(); set => this.SetField(value); }
            /// <summary>
            /// The name of the wearable camera.
            /// </summary>
            [Field] public string Name { get => GetField<string>(); set => this.SetField(value); }
            /// <summary>
            /// A list of pin codes available for the selected camera.
            /// </summary>
            [Field] public IList<string> PinList { get => GetFieldArray<string>(); set => this.SetFieldArray(value); }
            /// <summary>
            /// The serial number of the wearable camera.
            /// </summary>
            [Field] public string SerialNumber { get => GetField<string>(); set => SetField(value); }

            /// <summary>
            /// Sets every field to an empty value, so reads on a new object never see a missing
            /// field.
            /// </summary>
            public override void InitializeAllFields()
            {
                this.SetField("Id", Guid.Empty);
                this.SetField("LastConfirmedPin", "");
                this.SetField("Manufacturer", "");
                this.SetField("Model", "");
                this.SetField("Name", "");
                // PinList starts as an empty list rather than null, so callers can add pins
                // without a null check.
                this.SetFieldArray("PinList", new List<string>());
                this.SetField("SerialNumber", "");
            }
        }

        /// <summary>
        /// Field object describing a station tied to the wearable camera role.
        /// </summary>
        public class Station : FieldObject, IStation
        {
            [Field] public IList<string> CertificateThumbprints { get => GetFieldArray<string>(); set => this.SetFieldArray(value); }
            /// <summary>
            /// Station name.
            /// </summary>
            [Field] public string Name { get => GetField<string>(); set => this.SetField(value); }
            [Field] public int PrincipalId { get => GetField<int>(); set => this.SetField(value); }
            [Field] public string PublicKey { get => GetField<string>(); set => this.SetField(value); }
            /// <summary>
            /// IP addresses of the server station. Only IPV4 is supported.
            /// </summary>
            [Field] public IList<string> ServerIPAddresses { get => GetFieldArray<string>(); set => this.SetFieldArray(value); }
            /// <summary>
            /// Port of the main station.
            /// </summary>
            [Field] public ushort ServerPort { get => GetField<ushort>(); set => this.SetField(value); }

            /// <summary>
            /// Gives each field a default so a new station has the full field set.
            /// </summary>
            public override void InitializeAllFields()
            {
                this.SetFieldArray("CertificateThumbprints", new List<string>());
                this.SetField("Name", "");
                this.SetField("PrincipalId", 0);
                this.SetField("PublicKey", "");
                this.SetFieldArray("ServerIPAddresses", new List<string>());
                // ServerPort is stored as a JSON null rather than zero, so no port value is sent
                // until one is set.
                this.SetField("ServerPort", (JToken)null);
            }
        }
    }
}
