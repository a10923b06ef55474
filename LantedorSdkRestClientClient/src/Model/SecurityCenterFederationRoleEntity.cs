#pragma warning disable 1591

using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System.Collections.ObjectModel;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// Class SecurityCenterFederationRoleEntity. Represents a Federation role (SecurityCenterFederationRoleEntity) in the Lantedor.Sdk.Rest.Client.Client.Model namespace.
    /// </summary>
    /// <seealso cref="Lantedor.Sdk.Rest.Client.Client.Interfaces.ISecurityCenterFederationRoleEntity" />
    /// <seealso cref="Lantedor.Sdk.Rest.Client.Client.Interfaces.IRoleEntity" />
    public class SecurityCenterFederationRoleEntity : FederationBaseRoleEntity, ISecurityCenterFederationRoleEntity
    {
        /// <summary>
        /// Gets or sets the Default Stream Usage.
        /// </summary>
        [Field("DefaultStreamUsage")]
        public string DefaultStreamUsage
        {
            // The string passed to GetField and SetField must match the Field attribute name
            // exactly, because it is the key used for the server's field data.
            get { return GetField("DefaultStreamUsage"); }
            set { this.SetField(value, "DefaultStreamUsage"); }
        }

        /// <summary>
        /// Gets or sets the value stating whether Alarms are forwarded from the host system or not.
        /// </summary>
        [Field("FederateAlarms")]
        public bool FederateAlarms
        {
            // GetField<bool> converts the stored value to bool; the same key is used on read and
            // write so a set value is read back unchanged.
            get { return GetField<bool>("FederateAlarms"); }
            set { this.SetField(value, "FederateAlarms"); }
        }

        /// <summary>
        /// Gets or sets the value indicating if the roles forwards directory reports.
        /// </summary>
        [Field("ForwardDirectoryReports")]
        public bool ForwardDirectoryReports
        {
            get { return GetField<bool>("ForwardDirectoryReports"); }
            set { this.SetField(value, "ForwardDirectoryReports"); }
        }

        /// <summary>
        /// Gets or sets the period of time to attempt resiliency when connection to the host is lost.
        /// </summary>
        [Field("ResiliencyTimeoutInMilliseconds")]
        public int ResiliencyTimeoutInMilliseconds
        {
            // The value is a duration in milliseconds, so 30 seconds is stored as 30000.
            get { return GetField<int>("ResiliencyTimeoutInMilliseconds"); }
            set { this.SetField(value, "ResiliencyTimeoutInMilliseconds"); }
        }

        /// <summary>
        /// Gets the guid of the root area of the remote system.
        /// </summary>
        [Field("RootAreaId")]
        public Guid RootAreaId
        {
            // There is no setter, so this value can only come from data loaded from the server.
            get { return GetField<Guid>("RootAreaId"); }
        }

        /// <summary>
        /// Gets or sets the flag to define if we want to use a resilient connection.
        /// </summary>
        [Field("UseResilientConnection")]
        public bool UseResilientConnection
        {
            get { return GetField<bool>("UseResilientConnection"); }
            set { this.SetField(value, "UseResilientConnection"); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SecurityCenterFederationRoleEntity"/> class.
        /// </summary>
        public SecurityCenterFederationRoleEntity()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SecurityCenterFederationRoleEntity"/> class.
        /// </summary>
        /// <param name="source">The source.</param>
        public SecurityCenterFederationRoleEntity(IEntity source) : base(source)
        {
        }

        /// <summary>
        /// Gets the events async.
        /// </summary>
        /// <returns>Task&lt;ObservableCollection&lt;IFederationEvent&gt;&gt;.</returns>
        public Task<ObservableCollection<IFederationEvent>> GetEventsAsync()
        {
            // Events are loaded as FederationEvent field objects and exposed through
            // IFederationEvent, keyed by their "Id" field.
            return GetFieldObjectRelationAsync<FederationEvent, IFederationEvent>("Events", "Id", true, true);
        }

        /// <summary>
        /// Class FederationEvent. Represents a Federation Event (FederationEvent) in the Lantedor.Sdk.Rest.Client.Client.Model namespace.
        /// </summary>
        /// <seealso cref="Lantedor.Sdk.Rest.Client.Helpers.FieldObject" />
        /// <seealso cref="Lantedor.Sdk.Rest.Client.Client.Interfaces.IFederationEvent" />
        public class FederationEvent : FieldObject, IFederationEvent
        {
            /// <summary>
            /// Gets the id field for the 'FederationEvent'. The guid of the event at the host.
            /// </summary>
            [Field("Id")]
            public string Id
            {
                get { return GetField("Id"); }
                set { this.SetField(value, "Id"); }
            }

            /// <summary>
            /// Gets or sets the flag to define whether the event is enabled or not.
            /// </summary>
            [Field("Enabled")]
            public bool Enabled
            {
                get { return GetField<bool>("Enabled"); }
                set { this.SetField(value, "Enabled"); }
            }

            /// <summary>
            /// Initializes all fields of the FieldObject.
            /// Used to make sure we can keep track which fields have been loaded from the server and which have not.
            /// </summary>
            public override void InitializeAllFields()
            {
                // The base fields are initialized first so these defaults are added on top of
                // them.
                base.InitializeAllFields();
                // Every field gets a default here so that fields loaded from the server can be
                // told apart from ones that were not.
                this.SetField("Id", "");
                this.SetField("Enabled", false);
            }
        }
    }
}
