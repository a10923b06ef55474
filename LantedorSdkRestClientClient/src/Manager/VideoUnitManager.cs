using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;

using System;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Manager
{
    /// <summary>
    /// Manages video units under "v2/entities/VideoUnits". Delete and enroll are both sent as POST
    /// transactions, and both return the raw response without checking its status.
    /// </summary>
    public class VideoUnitManager : EntityManager, IVideoUnitManager
    {
        public VideoUnitManager() : base("v2/entities/VideoUnits")
        {
        }

        /// <summary>
        /// Deletion is a POST with a body, not an HTTP DELETE. deleteVideoArchives is always sent,
        /// so false is an explicit request to keep the archives rather than an omitted field.
        /// </summary>
        public Task<IRestResponse> DeleteVideoUnitAsync(Guid videoUnitId, bool deleteVideoArchives, CancellationToken? token = default)
        {
            Func<IRestResponse, Task<IRestResponse>> extractor = response =>
            {
                return Task.FromResult((IRestResponse)response);
            };

            FieldObject fields = new FieldObject();
            fields.SetField("VideoUnitId", videoUnitId);
            fields.SetField("DeleteVideoArchives", deleteVideoArchives);
            JContainer transaction = (JContainer)fields.ToJson();

            return ExecuteRequestTransactionAsync("deletevideounit", "POST", transaction, extractor, token);
        }

        /// <summary>
        /// The enrollment body is whatever fields the passed object holds. Nothing is validated or
        /// defaulted here before sending.
        /// </summary>
        public Task<IRestResponse> EnrollVideoUnitAsync(IEnrollVideoUnit value, CancellationToken? token = default)
        {
            Func<IRestResponse, Task<IRestResponse>> extractor = response =>
            {
                return Task.FromResult((IRestResponse)response);
            };

            // value must also implement IFieldObject, or this cast throws InvalidCastException. A
            // null value makes the ToJson call throw NullReferenceException. If ToJson returns
            // something other than a JContainer, the outer cast throws as well.
            return ExecuteRequestTransactionAsync("enrollvideounit", "POST", (JContainer)((IFieldObject)value).ToJson(), extractor, token);
        }

        #region Nested type : EnrollVideoUnit

        /// <summary>
        /// Contains information needed to enroll a video unit.
        /// </summary>
        public class EnrollVideoUnit : FieldObject
            , IEnrollVideoUnit
        {
            /// <summary>
            /// Gets or sets the extension id.
            /// </summary>
            [Field("ExtensionId")]
            public Guid? ExtensionId
            {
                get { return GetField<Guid?>("ExtensionId"); }
                set { SetField(value, "ExtensionId"); }
            }

            /// <summary>
            /// Gets or sets the role.
            /// </summary>
            [Field("Role")]
            public Guid Role
            {
                get { return GetField<Guid>("Role"); }
                set { SetField(value, "Role"); }
            }

            [Field("UseDefaultConnection")]
            public bool UseDefaultConnection
            {
                get { return GetField<bool>("UseDefaultConnection"); }
                set { SetField(value, "UseDefaultConnection"); }
            }

            /// <summary>
            /// Gets or sets the address.
            /// </summary>
            [Field("Address")]
            public string Address
            {
                get { return GetField("Address"); }
                set { SetField(value, "Address"); }
            }

            /// <summary>
            /// Gets or sets the port.
            /// </summary>
            [Field("Port")]
            public int? Port
            {
                get { return GetField<int?>("Port"); }
                set { SetField(value, "Port"); }
            }

            /// <summary>
            /// Gets or sets the username.
            /// </summary>
            [Field("Username")]
            public string Username
            {
                get { return GetField("Username"); }
                set { SetField(value, "Username"); }
            }

            /// <summary>
            /// Gets or sets the password.
            /// </summary>
            [Field("Password")]
            public string Password
            {
                get { return GetField("Password"); }
                set { SetField(value, "Password"); }
            }

            /// <summary>
            /// Gets or sets the port discovery.
            /// </summary>
            [Field("DiscoveryPort")]
            public int? DiscoveryPort
            {
                get { return GetField<int?>("DiscoveryPort"); }
                set { SetField(value, "DiscoveryPort"); }
            }

            /// <summary>
            /// Gets or sets a value indicating whether to use ssl or not.
            /// </summary>
            [Field("UseSsl")]
            public bool? UseSsl
            {
                get { return GetField<bool?>("UseSsl"); }
                set { SetField(value, "UseSsl"); }
            }

            /// <summary>
            /// Gets or sets the optional secure http port to communicate with the unit.
            /// </summary>
            [Field("SecureHttpPort")]
            public int? SecureHttpPort {
                get {
                    return GetField<int?>("SecureHttpPort");
                }
                set {
                    SetField(value, "SecureHttpPort");
                }
            }

            /// <summary>
            /// Gets or sets the area where the unit is located on.
            /// </summary>
            [Field("Area")]
            public Guid? Area
            {
                get { return GetField<Guid?>("Area"); }
                set { SetField(value, "Area"); }
            }

            /// <summary>
            /// The specific configuration.
            /// </summary>
            [Field("SpecificConfiguration")]
            public string SpecificConfiguration
            {
                get { return GetField("SpecificConfiguration"); }
                set { SetField(value, "SpecificConfiguration"); }
            }

            /// <summary>
            /// The unit assistant.
            /// </summary>
            [Field("UnitAssistantId")]
            public Guid? UnitAssistantId
            {
                get { return GetField<Guid?>("UnitAssistantId"); }
                set { SetField(value, "UnitAssistantId"); }
            }

            /// <summary>
            /// Gets the manufacturer of this unit.
            /// </summary>
            [Field("Manufacturer")]
            public string Manufacturer
            {
                get { return GetField("Manufacturer"); }
                set { SetField(value, "Manufacturer"); }
            }

            /// <summary>
            /// Gets the product type of this unit.
            /// </summary>
            [Field("ProductType")]
            public string ProductType
            {
                get { return GetField("ProductType"); }
                set { SetField(value, "ProductType"); }
            }

            /// <summary>
            /// Gets the special features of this unit.
            /// </summary>
            [Field("SpecialFeatures")]
            public string SpecialFeatures
            {
                get { return GetField("SpecialFeatures"); }
                set { SetField(value, "SpecialFeatures"); }
            }

            /// <summary>
            /// Several properties are nullable: ExtensionId, Port, DiscoveryPort, UseSsl,
            /// SecureHttpPort, Area and UnitAssistantId. Here they are seeded with concrete values,
            /// so after initialization they read as Guid.Empty, 0 or false rather than null. A
            /// value that was never set therefore cannot be told apart from an explicit 0, false or
            /// empty GUID.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("ExtensionId", Guid.Empty); // GUID type, default Guid.Empty
                SetField("Role", Guid.Empty); // GUID type, default Guid.Empty
                SetField("UseDefaultConnection", false); // BOOL type, default false
                SetField("Address", ""); // STRING type, default ""
                SetField("Port", 0); // INT type, default 0
                SetField("Username", ""); // STRING type, default ""
                SetField("Password", ""); // STRING type, default ""
                SetField("DiscoveryPort", 0); // INT type, default 0
                SetField("UseSsl", false); // BOOL type, default false
                SetField("SecureHttpPort", 0); // INT type, default 0
                SetField("Area", Guid.Empty); // GUID type, default Guid.Empty
                SetField("SpecificConfiguration", ""); // STRING type, default ""
                SetField("UnitAssistantId", Guid.Empty); // GUID type, default Guid.Empty
                SetField("Manufacturer", ""); // STRING type, default ""
                SetField("ProductType", ""); // STRING type, default ""
                SetField("SpecialFeatures", ""); // STRING type, default ""
            }
        }

        #endregion
    }
}
