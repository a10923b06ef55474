using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Newtonsoft.Json.Linq;
using System.Threading;
using Lantedor.Sdk.Rest.Client.Attributes;
using static Lantedor.Sdk.Rest.Client.Client.Model.Entity;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// Client-side model of a plugin role. It adds configuration, database, license-slot and OpenID
    /// commands to the base role entity.
    /// </summary>
    public class PluginRoleEntity : Client.Model.RoleEntity, Interfaces.IPluginRoleEntity
    {

        /// <summary>
        /// Creates an empty entity. Fields come from the base class constructor.
        /// </summary>
        public PluginRoleEntity() : base() {}
        /// <summary>
        /// Wraps an existing entity so its data can be used through the plugin role members.
        /// </summary>
        public PluginRoleEntity(IEntity source) : base(source) {}

        /// <summary>
        /// Gets the DatabaseConnectionInfo object associated with this object.<see cref="IPluginRoleEntity.GetDatabaseConfigurationAsync"/>
        /// </summary>
        /// <value>A task returning the DatabaseConnectionInfo associated with this object.</value>
        [FieldValidFlagsAttribute(0x00000002)]
        public System.Threading.Tasks.Task<IDatabaseConnectionInfo> GetDatabaseConfigurationAsync()
        {
            // Reads the role's database connection details from the "DatabaseConnectionInfo"
            // relation.
            return GetDataRelationAsync<DatabaseConnectionInfo, IDatabaseConnectionInfo>("DatabaseConnectionInfo", false);
        }

        /// <summary>
        /// Uploads the database creation and upgrade scripts as one POST to the "DatabaseScripts"
        /// relation. The value is sent as JSON through the IFieldObject cast, so the
        /// IDatabaseScript passed in must also implement IFieldObject (DatabaseScript below does).
        /// Any other implementation throws InvalidCastException before a request is made. A null
        /// value passes the cast but throws NullReferenceException when ToJson is called.
        /// </summary>
        public Task<IRestResponse> SetDatabaseScriptsAsync(IDatabaseScript value, CancellationToken? token = null)
        {
            // ToJson(false) is cast to JContainer, so the serialized form must be a JSON object or
            // array. A bare value would throw InvalidCastException here rather than reach the
            // server.
            return ExecuteRequestTransactionAsync("DatabaseScripts", "POST",
                (JContainer)((IFieldObject)value).ToJson(false),
                (response) =>
                {
                    // The continuation hands back the server response unchanged, so callers get
                    // the raw IRestResponse and must inspect it themselves for success or failure.
                    return Task.FromResult(response);
                }, token);
        }

        /// <summary>
        /// Gets a list of Diagnostic associated with this object.<see cref="IPluginRoleEntity.GetDiagnosticsAsync"/>
        /// </summary>
        /// <value>A task returning a collection of Diagnostic associated with this object.</value>
        public override Task<ObservableCollection<IDiagnostic>> GetDiagnosticsAsync()
        {
            // Overrides the base role's diagnostics read so that items are materialized as this
            // class's Diagnostic type, keyed on "Id".
            return GetFieldObjectRelationAsync<Entity.Diagnostic, IDiagnostic>("Diagnostics", "Id", false, false);
        }

        /// <summary>
        /// Releases a license slot previously held under the given group and slot ids. The two ids
        /// are sent as the "GroupId" and "SlotId" fields of one POST command.
        /// </summary>
        public Task<IRestResponse> FreeSlotAsync(string groupId, string slotId, CancellationToken? token = null)
        {
            // Each command is built in a fresh FieldObject, so no fields carry over from one call
            // to the next.
            FieldObject command = new FieldObject();
            command.SetField("GroupId", (JToken)groupId);
            command.SetField("SlotId", (JToken)slotId);

            // As with the other commands, the response is returned untouched and the optional
            // token is passed through to the request.
            return ExecuteRequestTransactionAsync("FreeSlot", "POST",
                (JContainer)command.ToJson(false),
                (response) =>
                {
                    return Task.FromResult(response);
                }, token);
        }

        /// <summary>
        /// Changes the count of one license item. Count is sent as a plain integer, and the sign
        /// and range of values are left to the server.
        /// </summary>
        public Task<IRestResponse> ModifyLicenseItemAsync(string item, int count, string tag, CancellationToken? token = null)
        {
            FieldObject command = new FieldObject();
            command.SetField("Item", (JToken)item);
            // Count is stored as a number, while Item and Tag are stored as JSON strings.
            command.SetField("Count", count);
            command.SetField("Tag", (JToken)tag);

            return ExecuteRequestTransactionAsync("LicenseItem", "POST",
                (JContainer)command.ToJson(false),
                (response) =>
                {
                    return Task.FromResult(response);
                }, token);
        }

        /// <summary>
        /// Reads the plugin's role configuration, including its version, agent URLs, config-tool
        /// data and database support flag.
        /// </summary>
        public Task<IPluginRoleConfig> GetPluginRoleConfigAsync()
        {
            // PluginRoleConfig passes true as the second argument, while the database connection
            // and slot reads pass false. Keep this flag as it is per relation when editing these
            // calls.
            return GetDataRelationAsync<PluginRoleConfig, IPluginRoleConfig>("PluginRoleConfig", true);
        }

        /// <summary>
        /// Asks the server to reserve a slot in a group. MaxCountAllowed is sent alongside the ids
        /// so the server has the cap to apply to that group. The ids use the same field names as
        /// FreeSlotAsync, so a reserve and its free must pass the same pair.
        /// </summary>
        public Task<IRestResponse> ReserveSlotAsync(int maxCountAllowed, string groupId, string slotId, CancellationToken? token = null)
        {
            FieldObject command = new FieldObject();
            // Integers are set directly. The string arguments below are converted explicitly to
            // JToken.
            command.SetField("MaxCountAllowed", maxCountAllowed);
            command.SetField("GroupId", (JToken)groupId);
            command.SetField("SlotId", (JToken)slotId);

            return ExecuteRequestTransactionAsync("ReserveSlot", "POST",
                (JContainer)command.ToJson(false),
                (response) =>
                {
                    return Task.FromResult(response);
                }, token);
        }

        /// <summary>
        /// Lists the applications tied to this role's agents, each holding an application id and a
        /// server id.
        /// </summary>
        public Task<ObservableCollection<IRoleAgentApplication>> GetRoleAgentApplicationsAsync()
        {
            // Unlike the diagnostics read, this passes true as the first flag. The relation name
            // "RoleAgentApplication" is singular and must match the server's relation name
            // exactly.
            return GetFieldObjectRelationAsync<RoleAgentApplication, IRoleAgentApplication>("RoleAgentApplication", "Id", true, false);
        }

        /// <summary>
        /// Reads the slot count kept under one id. This call takes no cancellation token, unlike
        /// the POST commands in this class.
        /// </summary>
        public Task<ISlotInfo> GetFreeSlotAsync(string id)
        {
            // The id is appended to the relation path as given, without escaping. For example, id
            // "abc" requests "SlotCount/abc". A null id concatenates as an empty string and
            // requests "SlotCount/".
            return GetDataRelationAsync<SlotInfo, ISlotInfo>("SlotCount/" + id, false);
        }

        /// <summary>
        /// Asks the server to start the OpenID sign-in service for an application path, a callback
        /// URI and a port. All three are sent in a single POST to "StartOpenIdServer".
        /// </summary>
        public Task<IRestResponse> StartOpenIdServerAsync(string applicationPath, string authCallbackUri, int port, CancellationToken? token = null)
        {
            FieldObject command = new FieldObject();
            command.SetField("ApplicationPath", (JToken)applicationPath);
            command.SetField("AuthCallbackUri", (JToken)authCallbackUri);
            // The port is sent as an int without a range check on this side.
            command.SetField("Port", port);

            return ExecuteRequestTransactionAsync("StartOpenIdServer", "POST",
                (JContainer)command.ToJson(false),
                (response) =>
                {
                    return Task.FromResult(response);
                }, token);
        }

        #region Sub-classes

        /// <summary>
        /// Class SlotInfo.
        /// </summary>
        /// <seealso cref="Helpers.FieldObject" />
        /// <seealso cref="ISlotInfo" />
        public class SlotInfo : Helpers.FieldObject, ISlotInfo
        {
            /// <summary>
            /// Gets or sets the count.<see cref="ISlotInfo.Count"/>
            /// </summary>
            /// <value>The count.</value>
            [Attributes.Field("Count")]
            public int Count
            {
                // The JSON key read here is "Count", the same key that InitializeAllFields seeds.
                // The attribute name and the seeded key must stay equal, or the default lands
                // under a different key.
                get { return GetField<int>(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Initialize all fields based on the initialization from the constructor
            /// </summary>
            public override void InitializeAllFields()
            {
                // A fresh SlotInfo reads a count of 0 until the server fills it.
                SetField("Count", 0);
            }
        }

        /// <summary>
        /// Class RoleAgentApplication.
        /// </summary>
        /// <seealso cref="Helpers.FieldObject" />
        /// <seealso cref="IRoleAgentApplication" />
        public class RoleAgentApplication : Helpers.FieldObject, IRoleAgentApplication
        {
            /// <summary>
            /// Gets or sets the application identifier.<see cref="IRoleAgentApplication.AppId"/>
            /// </summary>
            /// <value>The application identifier.</value>
            [Attributes.Field("AppId")]
            public Guid AppId
            {
                get { return GetField<Guid>(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Gets or sets the server identifier.<see cref="IRoleAgentApplication.ServerId"/>
            /// </summary>
            /// <value>The server identifier.</value>
            [Attributes.Field("ServerId")]
            public Guid ServerId
            {
                get { return GetField<Guid>(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Initialize all fields based on the initialization from the constructor
            /// </summary>
            public override void InitializeAllFields()
            {
                // Both ids start as Guid.Empty, which stands for "not set" until data arrives.
                SetField("AppId", Guid.Empty);
                SetField("ServerId", Guid.Empty);
            }
        }

        /// <summary>
        /// Class AgentUrl.
        /// </summary>
        /// <seealso cref="Helpers.FieldObject" />
        /// <seealso cref="IAgentUrl" />
        public class AgentUrl : Helpers.FieldObject, IAgentUrl
        {
            /// <summary>
            /// Gets or sets the server identifier.<see cref="IAgentUrl.ServerId"/>
            /// </summary>
            /// <value>The server identifier.</value>
            [Attributes.Field("ServerId")]
            public Guid ServerId
            {
                get { return GetField<Guid>(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Gets or sets the application path.<see cref="IAgentUrl.ApplicationPath"/>
            /// </summary>
            /// <value>The application path.</value>
            [Attributes.Field("ApplicationPath")]
            public string ApplicationPath
            {
                get { return GetField(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Gets or sets the rest URL.<see cref="IAgentUrl.RestUrl"/>
            /// </summary>
            /// <value>The rest URL.</value>
            [Attributes.Field("RestUrl")]
            public string RestUrl
            {
                get { return GetField(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Initialize all fields based on the initialization from the constructor
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("ServerId", Guid.Empty);
                // The string fields default to empty strings rather than null, so readers of a
                // fresh object get "" back.
                SetField("ApplicationPath", (JToken)"" );
                SetField("RestUrl", (JToken)"" );
            }
        }

        /// <summary>
        /// Class RestVersion.
        /// </summary>
        /// <seealso cref="Helpers.FieldObject" />
        /// <seealso cref="IRestVersion" />
        public class RestVersion : Helpers.FieldObject, IRestVersion
        {
            /// <summary>
            /// Gets or sets the minor.<see cref="IRestVersion.Minor"/>
            /// </summary>
            /// <value>The minor.</value>
            [Attributes.Field("Minor")]
            public int Minor
            {
                get { return GetField<int>(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Gets or sets the major.<see cref="IRestVersion.Major"/>
            /// </summary>
            /// <value>The major.</value>
            [Attributes.Field("Major")]
            public int Major
            {
                get { return GetField<int>(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Gets or sets the build.<see cref="IRestVersion.Build"/>
            /// </summary>
            /// <value>The build.</value>
            [Attributes.Field("Build")]
            public int Build
            {
                get { return GetField<int>(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Gets or sets the revision.<see cref="IRestVersion.Revision"/>
            /// </summary>
            /// <value>The revision.</value>
            [Attributes.Field("Revision")]
            public int Revision
            {
                get { return GetField<int>(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Initialize all fields based on the initialization from the constructor
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("Minor", 0);
                SetField("Major", 0);
                SetField("Build", 0);
                SetField("Revision", 0);
            }
        }
         
        /// <summary>
        /// Class PluginRoleConfig.
        /// </summary>
        /// <seealso cref="Helpers.FieldObject" />
        /// <seealso cref="IPluginRoleConfig" />
        public class PluginRoleConfig : Helpers.FieldObject, IPluginRoleConfig
        {
            /// <summary>
            /// Gets or sets the version.<see cref="IPluginRoleConfig.Version"/>
            /// </summary>
            /// <value>The version.</value>
            [Attributes.Field("Version")]
            public IRestVersion Version
            {
                  get { return GetFieldObject<RestVersion, IRestVersion>(); }
                  set { SetFieldObject(value);}
            }
            
            /// <summary>
            /// Gets or sets the urls.<see cref="IPluginRoleConfig.Urls"/>
            /// </summary>
            /// <value>The urls.</value>
            [Attributes.Field("Urls")]
            public IList<IAgentUrl> Urls
            {
                  get { return GetFieldObjectArray<AgentUrl, IAgentUrl>(); }
                  set { SetFieldArray(value);}
            }
            
            /// <summary>
            /// Gets or sets a value indicating whether [external plugin].<see cref="IPluginRoleConfig.ExternalPlugin"/>
            /// </summary>
            /// <value><c>true</c> if [external plugin]; otherwise, <c>false</c>.</value>
            [Attributes.Field("ExternalPlugin")]
            public bool ExternalPlugin
            {
                get { return GetField<bool>(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Gets or sets the configuration tool data.<see cref="IPluginRoleConfig.ConfigToolData"/>
            /// </summary>
            /// <value>The configuration tool data.</value>
            [Attributes.Field("ConfigToolData")]
            public string ConfigToolData
            {
                get { return GetField(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Gets or sets the configuration tool HTML.<see cref="IPluginRoleConfig.ConfigToolHtml"/>
            /// </summary>
            /// <value>The configuration tool HTML.</value>
            [Attributes.Field("ConfigToolHtml")]
            public string ConfigToolHtml
            {
                get { return GetField(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Gets or sets the configuration tool HTML zip.<see cref="IPluginRoleConfig.ConfigToolHtmlZip"/>
            /// </summary>
            /// <value>The configuration tool HTML zip.</value>
            [Attributes.Field("ConfigToolHtmlZip")]
            public System.Guid ConfigToolHtmlZip
            {
                get { return GetField<System.Guid>(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Gets or sets the configuration tool HTML zip MD5.<see cref="IPluginRoleConfig.ConfigToolHtmlZipMd5"/>
            /// </summary>
            /// <value>The configuration tool HTML zip MD5.</value>
            [Attributes.Field("ConfigToolHtmlZipMd5")]
            public string ConfigToolHtmlZipMd5
            {
                get { return GetField(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Gets or sets the role custom data.<see cref="IPluginRoleConfig.RoleCustomData"/>
            /// </summary>
            /// <value>The role custom data.</value>
            [Attributes.Field("RoleCustomData")]
            public string RoleCustomData
            {
                get { return GetField(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Gets or sets a value indicating whether [support database].<see cref="IPluginRoleConfig.SupportDatabase"/>
            /// </summary>
            /// <value><c>true</c> if [support database]; otherwise, <c>false</c>.</value>
            [Attributes.Field("SupportDatabase")]
            public bool SupportDatabase
            {
                get { return GetField<bool>(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Gets or sets the name space.<see cref="IPluginRoleConfig.NameSpace"/>
            /// </summary>
            /// <value>The name space.</value>
            [Attributes.Field("NameSpace")]
            public string NameSpace
            {
                get { return GetField(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Initialize all fields based on the initialization from the constructor
            /// </summary>
            public override void InitializeAllFields()
            {
                var fieldValueVersion = new RestVersion();
                fieldValueVersion.InitializeAllFields();
                SetFieldObject("Version", fieldValueVersion);
                // Urls starts as an empty list, not null, so callers can enumerate it without a
                // null check on a fresh config.
                SetFieldArray("Urls", new List<IAgentUrl>());

                SetField("ExternalPlugin", false);
                SetField("ConfigToolData", (JToken)"" );
                SetField("ConfigToolHtml", (JToken)"" );
                // The zip reference defaults to Guid.Empty, and its MD5 string below defaults to
                // empty, so a fresh config refers to no zip.
                SetField("ConfigToolHtmlZip", Guid.Empty );
                SetField("ConfigToolHtmlZipMd5", (JToken)"" );
                SetField("RoleCustomData", (JToken)"" );
                SetField("SupportDatabase", false);
                SetField("NameSpace", (JToken)"" );
            }
        }

        /// <summary>
        /// Class DbUpgradeItem.
        /// </summary>
        /// <seealso cref="Helpers.FieldObject" />
        /// <seealso cref="IDbUpgradeItem" />
        public class DbUpgradeItem : Helpers.FieldObject, IDbUpgradeItem
        {
            /// <summary>
            /// Gets or sets the source version.<see cref="IDbUpgradeItem.SourceVersion"/>
            /// </summary>
            /// <value>The source version.</value>
            [Attributes.Field("SourceVersion")]
            public int SourceVersion
            {
                get { return GetField<int>(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Gets or sets the target version.<see cref="IDbUpgradeItem.TargetVersion"/>
            /// </summary>
            /// <value>The target version.</value>
            [Attributes.Field("TargetVersion")]
            public int TargetVersion
            {
                get { return GetField<int>(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Gets or sets the upgrade script.<see cref="IDbUpgradeItem.UpgradeScript"/>
            /// </summary>
            /// <value>The upgrade script.</value>
            [Attributes.Field("UpgradeScript")]
            public string UpgradeScript
            {
                get { return GetField(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Initialize all fields based on the initialization from the constructor
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("SourceVersion", 0);
                SetField("TargetVersion", 0);
                SetField("UpgradeScript", (JToken)"" );
            }
        }

        /// <summary>
        /// Class DatabaseScript.
        /// </summary>
        /// <seealso cref="Helpers.FieldObject" />
        /// <seealso cref="IDatabaseScript" />
        public class DatabaseScript : Helpers.FieldObject, IDatabaseScript
        {
            /// <summary>
            /// Gets or sets the expected version.<see cref="IDatabaseScript.ExpectedVersion"/>
            /// </summary>
            /// <value>The expected version.</value>
            [Attributes.Field("ExpectedVersion")]
            public int ExpectedVersion
            {
                get { return GetField<int>(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Gets or sets the creation script.<see cref="IDatabaseScript.CreationScript"/>
            /// </summary>
            /// <value>The creation script.</value>
            [Attributes.Field("CreationScript")]
            public string CreationScript
            {
                get { return GetField(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Gets or sets the upgrade items.<see cref="IDatabaseScript.UpgradeItems"/>
            /// </summary>
            /// <value>The upgrade items.</value>
            [Attributes.Field("UpgradeItems")]
            public IList<IDbUpgradeItem> UpgradeItems
            {
                  get { return GetFieldObjectArray<DbUpgradeItem, IDbUpgradeItem>(); }
                  set { SetFieldArray(value);}
            }
            
            /// <summary>
            /// Initialize all fields based on the initialization from the constructor
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("ExpectedVersion", 0);
                SetField("CreationScript", (JToken)"" );
                // UpgradeItems starts empty, so a fresh script carries no upgrade steps.
                SetFieldArray("UpgradeItems", new List<IDbUpgradeItem>());

            }
        }

        /// <summary>
        /// Class DatabaseConnectionInfo.
        /// </summary>
        /// <seealso cref="Helpers.FieldObject" />
        /// <seealso cref="IDatabaseConnectionInfo" />
        public class DatabaseConnectionInfo : Helpers.FieldObject, IDatabaseConnectionInfo
        {
            /// <summary>
            /// Gets or sets the database instance.<see cref="IDatabaseConnectionInfo.DatabaseInstance"/>
            /// </summary>
            /// <value>The database instance.</value>
            [Attributes.Field("DatabaseInstance")]
            public string DatabaseInstance
            {
                get { return GetField(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Gets or sets the name of the database.<see cref="IDatabaseConnectionInfo.DatabaseName"/>
            /// </summary>
            /// <value>The name of the database.</value>
            [Attributes.Field("DatabaseName")]
            public string DatabaseName
            {
                get { return GetField(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Gets or sets the connection string.<see cref="IDatabaseConnectionInfo.ConnectionString"/>
            /// </summary>
            /// <value>The connection string.</value>
            [Attributes.Field("ConnectionString")]
            public string ConnectionString
            {
                get { return GetField(); }
                set { SetField(value); }
            }
            
            /// <summary>
            /// Initialize all fields based on the initialization from the constructor
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("DatabaseInstance", (JToken)"" );
                SetField("DatabaseName", (JToken)"" );
                SetField("ConnectionString", (JToken)"" );

            }
        }

        #endregion
    }
}
