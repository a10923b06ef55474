#pragma warning disable 1591

using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System.Collections.ObjectModel;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// Class WebClientRoleEntity. Represents a Web Client role (WebClientRoleEntity) in the Lantedor.Sdk.Rest.Client.Client.Model namespace.
    /// </summary>
    /// <seealso cref="Lantedor.Sdk.Rest.Client.Client.Interfaces.IWebClientRoleEntity" />
    /// <seealso cref="Lantedor.Sdk.Rest.Client.Client.Interfaces.IRoleEntity" />
    public class WebClientRoleEntity : PluginRoleEntity, IWebClientRoleEntity
    {
        /// <summary>
        /// Gets the export folder field for the 'WebClient'. if not defined, the web client uses the same value as the security center export folder.
        /// </summary>
        [Field("ExportFolder")]
        public string ExportFolder
        {
            // The value is kept as a string and stored under the same key as the Field attribute.
            get { return GetField("ExportFolder"); }
            set { this.SetField(value, "ExportFolder"); }
        }

        /// <summary>
        /// Gets or sets the HTTP Port used to access the web client role.
        /// </summary>
        [Field("HttpPort")]
        public int HttpPort
        {
            // The HTTP and HTTPS ports are separate fields, so changing one leaves the other
            // unchanged.
            get { return GetField<int>("HttpPort"); }
            set { this.SetField(value, "HttpPort"); }
        }

        /// <summary>
        /// Gets or sets the HTTPS Port used to access the web client role.
        /// </summary>
        [Field("HttpsPort")]
        public int HttpsPort
        {
            get { return GetField<int>("HttpsPort"); }
            set { this.SetField(value, "HttpsPort"); }
        }

        /// <summary>
        /// Gets or sets a flag indicating whether to use the default web server port for the security desk.
        /// </summary>
        [Field("UseDefaultWebServerPort")]
        public bool UseDefaultWebServerPort
        {
            // This flag is stored apart from HttpPort and HttpsPort, which keep their own values
            // whatever it holds.
            get { return GetField<bool>("UseDefaultWebServerPort"); }
            set { this.SetField(value, "UseDefaultWebServerPort"); }
        }

        /// <summary>
        /// Gets or sets a flag to indicate whether web clients never expire.
        /// </summary>
        [Field("UseInfiniteSessions")]
        public bool UseInfiniteSessions
        {
            // Stored as a plain bool under "UseInfiniteSessions"; no session length is kept with
            // it.
            get { return GetField<bool>("UseInfiniteSessions"); }
            set { this.SetField(value, "UseInfiniteSessions"); }
        }

        /// <summary>
        /// The attribute sits above the XML doc comment, which therefore is not attached to this
        /// property; keep the name in step with the key used below.
        /// </summary>
        [Field("WebAddress")]
        /// <summary>
        /// The public web address to use to access the role (if different from server machine name). The full URL is generated.
        /// </summary>
        public string WebAddress
        {
            get { return GetField("WebAddress"); }
            set { this.SetField(value, "WebAddress"); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WebClientRoleEntity"/> class.
        /// </summary>
        public WebClientRoleEntity()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WebClientRoleEntity"/> class.
        /// </summary>
        /// <param name="source">The source.</param>
        public WebClientRoleEntity(IEntity source) : base(source)
        {
        }

        /// <summary>
        /// Gets the settings async.
        /// Gets the xml settings of the setting section of a specific plugin instance
        /// </summary>
        /// <returns>List of settings</returns>
        public Task<ObservableCollection<ISetting>> GetSettingsAsync()
        {
            // Settings are loaded as Setting field objects keyed by "Id"; the third argument here
            // is false, unlike the events relation of the federation role.
            return GetFieldObjectRelationAsync<Setting, ISetting>("Settings", "Id", false, true);
        }

        /// <summary>
        /// Class Setting. Represents a Setting (Setting) in the Lantedor.Sdk.Rest.Client.Client.Model namespace.
        /// </summary>
        /// <seealso cref="Lantedor.Sdk.Rest.Client.Helpers.FieldObject" />
        /// <seealso cref="Lantedor.Sdk.Rest.Client.Client.Interfaces.ISetting" />
        public class Setting : FieldObject, ISetting
        {
            /// <summary>
            /// Gets or sets the key field for the 'Setting'.
            /// Setting Name
            /// </summary>
            [Field("Key")]
            public string Key
            {
                get { return GetField("Key"); }
                set { this.SetField(value, "Key"); }
            }

            /// <summary>
            /// Gets or sets the value field for the 'Setting'.
            /// Setting Value
            /// </summary>
            [Field("Value")]
            public string Value
            {
                get { return GetField("Value"); }
                set { this.SetField(value, "Value"); }
            }

            /// <summary>
            /// Initializes all fields of the FieldObject.
            /// Used to make sure we can keep track which fields have been loaded from the server and which have not.
            /// </summary>
            public override void InitializeAllFields()
            {
                // The base fields are initialized first, then Key and Value default to empty
                // strings so unloaded fields are tracked.
                base.InitializeAllFields();
                this.SetField("Key", "");
                this.SetField("Value", "");
            }
        }
    }
}
