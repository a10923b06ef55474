/*
 * Models a license-plate manager role as a role entity. It holds an archiver GUID and a set of
 * retention periods counted in days, all stored as named fields of the base. Two async helpers
 * read its relations: GetAssociationAsync loads the Associations relation as plain entities and
 * can take an optional filter, and GetModulesAsync loads the Modules relation as ModuleConfig
 * objects, each holding an Id and an active flag. Instances are either created new or built from
 * an entity that has already been loaded.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    public class LicensePlateManagerRoleEntity : RoleEntity, ILicensePlateManagerRoleEntity
    {
        /// <summary>
        /// Holds the GUID of the archiver that this role uses.
        /// </summary>
        [Field("ArchiverId")]
        public Guid ArchiverId
        {
            get
            {
                return GetField<Guid>();
            }

            set
            {
                SetField(value);
            }
        }

        /// <summary>
        /// This and the other RetentionInDays fields are plain ints with no range check here. For
        /// example, 30 would mean 30 days.
        /// </summary>
        [Field("EventRetentionInDays")]
        public int EventRetentionInDays
        {
            get
            {
                return GetField<int>();
            }

            set
            {
                SetField(value);
            }
        }

        [Field("HitImageRetentionInDays")]
        public int HitImageRetentionInDays
        {
            get
            {
                return GetField<int>();
            }

            set
            {
                SetField(value);
            }
        }

        [Field("HitRetentionInDays")]
        public int HitRetentionInDays
        {
            get
            {
                return GetField<int>();
            }

            set
            {
                SetField(value);
            }
        }

        [Field("OccupancyRetentionInDays")]
        public int OccupancyRetentionInDays
        {
            get
            {
                return GetField<int>();
            }

            set
            {
                SetField(value);
            }
        }

        [Field("ParkingZoneDataRetentionInDays")]
        public int ParkingZoneDataRetentionInDays
        {
            get
            {
                return GetField<int>();
            }

            set
            {
                SetField(value);
            }
        }

        [Field("PositionRetentionInDays")]
        public int PositionRetentionInDays
        {
            get
            {
                return GetField<int>();
            }

            set
            {
                SetField(value);
            }
        }

        [Field("ReadImageRetentionInDays")]
        public int ReadImageRetentionInDays
        {
            get
            {
                return GetField<int>();
            }

            set
            {
                SetField(value);
            }
        }

        [Field("ReadRetentionInDays")]
        public int ReadRetentionInDays
        {
            get
            {
                return GetField<int>();
            }

            set
            {
                SetField(value);
            }
        }

        public LicensePlateManagerRoleEntity() : base()
        {
        }

        public LicensePlateManagerRoleEntity(IEntity source) : base(source)
        {
        }

        /// <summary>
        /// Looks up the GUIDs in the Associations relation keyed by Id and returns them as
        /// entities. The query is passed through unchanged, and when it is null no filter is
        /// applied here.
        /// </summary>
        public Task<ObservableCollection<IEntity>> GetAssociationAsync(IQueryFilter query = null)
        {
            return GetGuidRelationAsync("Associations", "Id", false, query);
        }

        public Task<ObservableCollection<IModuleConfig>> GetModulesAsync()
        {
            // Wraps each Modules item as a ModuleConfig and exposes it through IModuleConfig.
            return GetFieldObjectRelationAsync<ModuleConfig, IModuleConfig>("Modules", "Id", true, true);
        }

        /// <summary>
        /// One entry in the role's module list, identified by a string Id and switched on or off
        /// with IsActive.
        /// </summary>
        public class ModuleConfig : FieldObject, IModuleConfig
        {
            [Field("Id")]
            public string Id
            {
                get
                {
                    return GetField();
                }

                set
                {
                    SetField(value);
                }
            }

            [Field("IsActive")]
            public bool IsActive
            {
                get
                {
                    return GetField<bool>();
                }

                set
                {
                    SetField(value);
                }
            }

            /// <summary>
            /// New modules start with an empty Id and are inactive.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("Id", "");
                SetField("IsActive", false);
            }
        }
    }
}
