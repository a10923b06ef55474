using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// Entity that represents a Synergis role
    /// </summary>
    public class AccessManagerRoleEntity : RoleEntity, IAccessManagerRoleEntity
    {
        /// <summary>
        /// If true, the global anti passback feature is activated. If false, anti-passback rules apply to each units individually.
        /// 
        /// </summary>
        [Field("ActivateGlobalAntiPassback")]
        public bool ActivateGlobalAntiPassback
        {
            get { return GetField<bool>("ActivateGlobalAntiPassback"); }
            set { SetField(value, "ActivateGlobalAntiPassback"); }
        }

        /// <summary>
        /// If true, the peer-to-peer feature is activated.
        /// 
        /// </summary>
        [Field("ActivatePeerToPeer")]
        public bool ActivatePeerToPeer
        {
            get { return GetField<bool>("ActivatePeerToPeer"); }
            set { SetField(value, "ActivatePeerToPeer"); }
        }

        /// <summary>
        /// If enabled, the role will keep a history of all actions performed by the role.
        /// 
        /// </summary>
        [Field("KeepHistory")]
        public bool KeepHistory
        {
            get { return GetField<bool>("KeepHistory"); }
            set { SetField(value, "KeepHistory"); }
        }

        /// <summary>
        /// Number of days to keep instances, the log entries from the instances kept, and log entries associted with the role.
        /// </summary>
        [Field("LogRetentionDays")]
        public int LogRetentionDays
        {
            get { return GetField<int>("LogRetentionDays"); }
            set { SetField(value, "LogRetentionDays"); }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public AccessManagerRoleEntity() : base()
        {
           
        }


        /// <summary>
        /// Builds the role from an existing source entity, as the base class does.
        /// </summary>
        public AccessManagerRoleEntity(IEntity source) : base(source)
        {
        }

        public Task<ObservableCollection<IAccessControlExtension>> GetExtensionsAsync()
        {
            // Extensions come back as field objects, not entities, and are typed as
            // IAccessControlExtension.
            return this.GetFieldObjectRelationAsync<AccessControlExtension,IAccessControlExtension>("Extensions", "Id", true, false);
        }

        /// <summary>
        /// One entry of the role's Extensions relation.
        /// </summary>
        public class AccessControlExtension : FieldObject, IAccessControlExtension
        {
            /// <summary>
            /// The GUID of the extension device.
            /// 
            /// </summary>

            [Field("ExtensionType")]
            public Guid ExtensionType
            {
                get { return GetField<Guid>("ExtensionType"); }
                set { SetField(value, "ExtensionType"); }
            }

            /// <summary>
            /// ExtensionType starts as Guid.Empty, so an extension with no type set stays
            /// distinguishable.
            /// </summary>
            public override void InitializeAllFields()
            {
                // The arguments here are in the order (name, value), the opposite of the property
                // setter, which uses (value, name).
                SetField("ExtensionType", Guid.Empty);
            }
        }
        
    }
}
