using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Manager
{
    /// <summary>
    /// Manager for unit entities, rooted at the v2/entities/Units path passed to the base class.
    /// </summary>
    public class UnitManager
        : EntityManager, IUnitManager
    {
        public UnitManager()
            : base("v2/entities/Units")
        {
        }

        /// <summary>
        /// Enrolls an Access Control Unit
        /// </summary>
        public Task<IRestResponse> EnrollAccessControlUnitAsync(IEnrollAccessControlUnit value, CancellationToken? token = default(CancellationToken?))
        {
            // The response is passed through unchanged, so callers get the raw IRestResponse and
            // must check the status themselves.
            Func<IRestResponse, Task<IRestResponse>> deserializeResponse = (response) =>
            {
                return Task.FromResult(response);
            };

            // value is dereferenced here, so a null value throws before any request is sent.
            return ExecuteRequestTransactionAsync<IRestResponse>("enrollaccesscontrolunit", "POST", value.ToJson(), deserializeResponse, token);
        }

        /// <summary>
        /// Request body for unit enrollment. Each property maps to the JSON field named in its
        /// Field attribute.
        /// </summary>
        public class EnrollAccessControlUnit
            : FieldObject, IEnrollAccessControlUnit
        {
            /// <summary>
            /// Gets or sets the Access Manager role
            /// </summary>
            [Field("Role")]
            public Guid Role { get => GetField<Guid>(); set => SetField(value); }
            /// <summary>
            /// Gets or sets the Unit extension
            /// </summary>
            [Field("ExtensionId")]
            public Guid ExtensionId { get => GetField<Guid>(); set => SetField(value); }
            /// <summary>
            /// Gets or sets the Unit address
            /// </summary>
            [Field("Address")]
            public string Address { get => GetField(); set => SetField(value); }
            /// <summary>
            /// Gets or sets the authentication username
            /// </summary>
            [Field("Username")]
            public string Username { get => GetField(); set => SetField(value); }
            /// <summary>
            /// Gets or sets the authentication password
            /// </summary>
            [Field("Password")]
            public string Password { get => GetField(); set => SetField(value); }
            /// <summary>
            /// Gets or sets a value indicating whether the communication should be secured using a self-signed certificate
            /// </summary>
            [Field("SecureMode")]
            public bool? SecureMode { get => GetField<bool?>(); set => SetField(value); }
            /// <summary>
            /// Gets or sets the translated host IP
            /// </summary>
            [Field("TranslatedHostIP")]
            public string TranslatedHostIP { get => GetField(); set => SetField(value); }

            /// <summary>
            /// Gives every field a defined value, so an enrollment built without setting everything
            /// still serializes all seven fields: empty GUIDs, empty strings and SecureMode false.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("Role", Guid.Empty);
                SetField("ExtensionId", Guid.Empty);
                SetField("Address", "");
                SetField("Username", "");
                SetField("Password", "");
                // SecureMode is nullable but starts as false rather than null, so the field is
                // sent as false unless it is cleared.
                SetField("SecureMode", false);
                SetField("TranslatedHostIP", "");
            }
        }
    }
}
