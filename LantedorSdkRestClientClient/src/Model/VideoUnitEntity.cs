/*
 * Models a video unit resource of the REST API as typed properties over named fields, and adds
 * calls for the unit's camera relation, its specific configuration and three POST actions
 * (Identify, Ping, Reconnect). Every property reads and writes through the inherited
 * GetField/SetField pair, and the string in each Field attribute names the key it maps to.
 * PingAsync is the only action that turns its response into a model. It fills a PingResult, whose
 * Results field holds PingSubResult items. Both nested classes reset every field to a default in
 * InitializeAllFields.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// Pairs the resource name "VideoUnits" with the interface and the concrete class. The
    /// parameterless constructor passes the same string to the base, so the two must stay equal.
    /// </summary>
    [EntityType("VideoUnits", typeof(IVideoUnitEntity), typeof(VideoUnitEntity))]
    public class VideoUnitEntity : UnitEntity, IVideoUnitEntity
    {
        /// <summary>
        /// Read-write properties all follow one pattern: the getter reads the field named in the
        /// attribute, converted to the property type, and the setter stores the value under that
        /// name. A new property therefore needs a matching Field attribute string.
        /// </summary>
        [Field("AuthenticationScheme")]
        [FieldValidFlags(2u)]
        public int AuthenticationScheme
        {
            get => GetField<int>();
            set => SetField(value);
        }

        [Field("CertificateValidationInfo")]
        [FieldValidFlags(2u)]
        public string CertificateValidationInfo
        {
            get => GetField();
            set => SetField(value);
        }

        [Field("CommandPort")]
        [FieldValidFlags(2u)]
        public int CommandPort
        {
            get => GetField<int>();
            set => SetField(value);
        }

        [Field("ConnectionAddress")]
        [FieldValidFlags(2u)]
        public string ConnectionAddress
        {
            get => GetField();
            set => SetField(value);
        }

        [Field("Dhcp")]
        [FieldValidFlags(2u)]
        public bool Dhcp
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        [Field("DiscoveryPort")]
        [FieldValidFlags(2u)]
        public int DiscoveryPort
        {
            get => GetField<int>();
            set => SetField(value);
        }

        [Field("FirmwareUpgradePort")]
        [FieldValidFlags(2u)]
        public int FirmwareUpgradePort
        {
            get => GetField<int>();
            set => SetField(value);
        }

        [Field("FirstAddFeatureSet")]
        [FieldValidFlags(2u)]
        public string FirstAddFeatureSet
        {
            get => GetField();
            set => SetField(value);
        }

        [Field("Gateway")]
        [FieldValidFlags(2u)]
        public string Gateway
        {
            get => GetField();
            set => SetField(value);
        }

        [Field("HardwareVersion")]
        [FieldValidFlags(2u)]
        public string HardwareVersion
        {
            get => GetField();
            set => SetField(value);
        }

        [Field("HostName")]
        [FieldValidFlags(2u)]
        public string HostName
        {
            get => GetField();
            set => SetField(value);
        }

        /// <summary>
        /// This property and the other Supports*, PasswordStrength and LastPasswordChange
        /// properties have getters only, so callers can read the value but this class offers no way
        /// to assign it.
        /// </summary>
        [Field("IsRestrictedUnit")]
        [FieldValidFlags(2u)]
        public bool IsRestrictedUnit => GetField<bool>();

        [Field("LastPasswordChange")]
        [FieldValidFlags(2u)]
        public DateTime LastPasswordChange => GetField<DateTime>();

        [Field("LegacyConfigurations")]
        [FieldValidFlags(2u)]
        public string LegacyConfigurations
        {
            get => GetField();
            set => SetField(value);
        }

        [Field("PasswordStrength")]
        [FieldValidFlags(2u)]
        public string PasswordStrength => GetField();

        [Field("PrefixLength")]
        [FieldValidFlags(2u)]
        public int PrefixLength
        {
            get => GetField<int>();
            set => SetField(value);
        }

        [Field("ProxyIdentifier")]
        [FieldValidFlags(2u)]
        public string ProxyIdentifier
        {
            get => GetField();
            set => SetField(value);
        }

        [Field("SecureConnection")]
        [FieldValidFlags(2u)]
        public bool SecureConnection
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        [Field("SubnetMask")]
        [FieldValidFlags(2u)]
        public string SubnetMask
        {
            get => GetField();
            set => SetField(value);
        }

        [Field("SupportsAudio")]
        [FieldValidFlags(2u)]
        public bool SupportsAudio => GetField<bool>();

        [Field("SupportsChangeCommandPort")]
        [FieldValidFlags(2u)]
        public bool SupportsChangeCommandPort => GetField<bool>();

        [Field("SupportsChangeDiscoveryPort")]
        [FieldValidFlags(2u)]
        public bool SupportsChangeDiscoveryPort => GetField<bool>();

        [Field("SupportsChangeIP")]
        [FieldValidFlags(2u)]
        public bool SupportsChangeIP => GetField<bool>();

        [Field("SupportsFirmwareUpgrade")]
        [FieldValidFlags(2u)]
        public bool SupportsFirmwareUpgrade => GetField<bool>();

        [Field("SupportsIdentify")]
        [FieldValidFlags(2u)]
        public bool SupportsIdentify => GetField<bool>();

        [Field("SupportsReboot")]
        [FieldValidFlags(2u)]
        public bool SupportsReboot => GetField<bool>();

        [Field("SupportsSSL")]
        [FieldValidFlags(2u)]
        public bool SupportsSSL => GetField<bool>();

        [Field("UseDefaultCredentials")]
        [FieldValidFlags(2u)]
        public bool UseDefaultCredentials
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        [Field("WebPage")]
        [FieldValidFlags(2u)]
        public string WebPage
        {
            get => GetField();
            set => SetField(value);
        }

        /// <summary>
        /// Use this constructor for a new unit; it is tagged with the same resource name as the
        /// EntityType attribute.
        /// </summary>
        public VideoUnitEntity() : base("VideoUnits")
        {

        }

        /// <summary>
        /// Builds the typed view from an existing IEntity by handing it to the base constructor,
        /// which keeps the typed properties over the source's fields.
        /// </summary>
        public VideoUnitEntity(IEntity source) : base(source)
        {

        }

        #region Relations

        /// <summary>
        /// Fetches the cameras related to this unit through the "Cameras" relation keyed by "Id".
        /// The optional filter is forwarded unchanged, and the result is typed as plain IEntity
        /// items, not camera models.
        /// </summary>
        public Task<ObservableCollection<IEntity>> GetCamerasAsync(IQueryFilter query = null)
            => GetGuidRelationAsync("Cameras", "Id", true, query);

        #endregion

        #region Methods

        /// <summary>
        /// Sends a POST "Identify" request and passes the raw response back unchanged, so callers
        /// must check the status code themselves.
        /// </summary>
        public Task<IRestResponse> IdentifyAsync(CancellationToken? token = null)
            => ExecuteRequestTransactionAsync("Identify", "POST", null, response => Task.FromResult(response), token);

        /// <summary>
        /// Sends a POST "Ping" request and turns only a successful response into a PingResult.
        /// Callers must therefore handle a null result rather than expect an exception.
        /// </summary>
        public Task<IPingResult> PingAsync(CancellationToken? token = null)
            => ExecuteRequestTransactionAsync("Ping", "POST", null, response =>
            {
                // Both 200 OK and 201 Created count as success. For example, a 404 or a 500 skips
                // this branch and falls through to the null result below.
                if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
                {
                    var result = new PingResult();
                    // The response body is loaded field by field into a fresh PingResult. Its
                    // nested Results array is typed through the Results property.
                    result.LoadFields(response.Get());
                    return Task.FromResult<IPingResult>(result);
                }
                // A failed status yields a completed task whose value is null, so the response's
                // status and body are discarded here.
                return Task.FromResult<IPingResult>(null);
            }, token);

        /// <summary>
        /// Reconnect works like Identify: a POST with no body whose raw response is returned
        /// unmodified.
        /// </summary>
        public Task<IRestResponse> ReconnectAsync(CancellationToken? token = null)
            => ExecuteRequestTransactionAsync("Reconnect", "POST", null, response => Task.FromResult(response), token);

        #endregion

        #region Calculated Fields

        /// <summary>
        /// Reads the "SpecificConfig" data relation as a generic FieldObject exposed through
        /// IFieldObject, because this class declares no typed model for its contents.
        /// </summary>
        public Task<IFieldObject> GetSpecificConfigAsync()
            => GetDataRelationAsync<FieldObject, IFieldObject>("SpecificConfig", false);

        #endregion

        #region Structures

        /// <summary>
        /// One entry of a ping's Results array, describing one connection attempt with its TCP,
        /// HTTP and authentication outcomes, delay and failure reason.
        /// </summary>
        public class PingSubResult : FieldObject, IPingSubResult
        {
            [Field("AuthenticationScheme")]
            public string AuthenticationScheme
            {
                get => GetField();
                set => SetField(value);
            }

            [Field("AuthenticationSuccesful")]
            public bool AuthenticationSuccesful
            {
                get => GetField<bool>();
                set => SetField(value);
            }

            [Field("HttpConnectionSuccessful")]
            public bool HttpConnectionSuccessful
            {
                get => GetField<bool>();
                set => SetField(value);
            }

            [Field("HttpSupported")]
            public bool HttpSupported
            {
                get => GetField<bool>();
                set => SetField(value);
            }

            [Field("PingDelay")]
            public int PingDelay
            {
                get => GetField<int>();
                set => SetField(value);
            }

            [Field("PingFailureReason")]
            public string PingFailureReason
            {
                get => GetField();
                set => SetField(value);
            }

            [Field("PingSuccessful")]
            public bool PingSuccessful
            {
                get => GetField<bool>();
                set => SetField(value);
            }

            [Field("ServerId")]
            public Guid ServerId
            {
                get => GetField<Guid>();
                set => SetField(value);
            }

            [Field("TcpConnectionEndPoint")]
            public string TcpConnectionEndPoint
            {
                get => GetField();
                set => SetField(value);
            }

            [Field("TcpConnectionSuccessful")]
            public bool TcpConnectionSuccessful
            {
                get => GetField<bool>();
                set => SetField(value);
            }

            [Field("TcpSupported")]
            public bool TcpSupported
            {
                get => GetField<bool>();
                set => SetField(value);
            }

            /// <summary>
            /// Sets every field to an empty or zero default: "" for strings, false for flags, 0 for
            /// PingDelay and Guid.Empty for ServerId. The keys come from nameof, so they match the
            /// Field attribute strings only while each property name equals its attribute string;
            /// renaming a property without its attribute would split them.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField(nameof(AuthenticationScheme), "");
                SetField(nameof(AuthenticationSuccesful), false);
                SetField(nameof(HttpConnectionSuccessful), false);
                SetField(nameof(HttpSupported), false);
                SetField(nameof(PingDelay), 0);
                SetField(nameof(PingFailureReason), "");
                SetField(nameof(PingSuccessful), false);
                SetField(nameof(ServerId), Guid.Empty);
                SetField(nameof(TcpConnectionEndPoint), "");
                SetField(nameof(TcpConnectionSuccessful), false);
                SetField(nameof(TcpSupported), false);
            }
        }

        /// <summary>
        /// Top-level payload of a ping response: whether the ping was executed, an overall failure
        /// reason, and the per-attempt sub-results.
        /// </summary>
        public class PingResult : FieldObject, IPingResult
        {
            [Field("Executed")]
            public bool Executed
            {
                get => GetField<bool>();
                set => SetField(value);
            }

            [Field("PingFailureReason")]
            public string PingFailureReason
            {
                get => GetField();
                set => SetField(value);
            }

            /// <summary>
            /// The getter names PingSubResult as the concrete element type and IPingSubResult as
            /// the exposed type. The setter stores the list as an array field under this name.
            /// </summary>
            [Field("Results")]
            public IList<IPingSubResult> Results
            {
                get => GetFieldObjectArray<PingSubResult, IPingSubResult>();
                set => SetFieldArray(value);
            }

            /// <summary>
            /// Resets the result to "not executed", with no failure reason and an empty list.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField(nameof(Executed), false);
                SetField(nameof(PingFailureReason), "");
                // An empty list rather than null gives Results a defined empty value after
                // initialization.
                SetFieldArray(nameof(Results), new List<IPingSubResult>());
            }
        }

        #endregion
    }
}
