/*
 * Models an Active Directory role as a typed view over the field store it inherits from
 * RoleEntity. Each property reads and writes one field keyed by its own name through GetField and
 * SetField, so renaming a property changes the field key it maps to. Two members go beyond local
 * fields: GetImportedGroupsAsync loads the ImportedGroups relation as ImportedGroup objects, and
 * TriggerSynchronizationAsync sends a POST action for the role. ImportedGroup is a nested field
 * object for one imported group and the kinds of synchronization that apply to it.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    public class ActiveDirectoryRoleEntity : RoleEntity, IActiveDirectoryRoleEntity
    {
        /// <summary>
        /// There is no setter, so client code cannot change this value; it can only come from data
        /// already in the field store.
        /// </summary>
        [Field]
        public string ConnectionStatus => GetField(nameof(ConnectionStatus));

        [Field]
        public string DC { get => GetField(nameof(DC)); set => SetField(value, nameof(DC)); }

        [Field]
        public Guid DefaultBadgeTemplate { get => GetField<Guid>(nameof(DefaultBadgeTemplate)); set => SetField(value, nameof(DefaultBadgeTemplate)); }

        [Field]
        public Guid DefaultCardFormat { get => GetField<Guid>(nameof(DefaultCardFormat)); set => SetField(value, nameof(DefaultCardFormat)); }

        [Field]
        public string Domain { get => GetField(nameof(Domain)); set => SetField(value, nameof(Domain)); }

        [Field]
        public string ExternalAddress { get => GetField(nameof(ExternalAddress)); set => SetField(value, nameof(ExternalAddress)); }

        [Field]
        public int MaxPictureSize { get => GetField<int>(nameof(MaxPictureSize)); set => SetField(value, nameof(MaxPictureSize)); }

        [Field]
        public int MaxPictureSizeLimit { get => GetField<int>(nameof(MaxPictureSizeLimit)); set => SetField(value, nameof(MaxPictureSizeLimit)); }

        [Field]
        public string NetBiosName { get => GetField(nameof(NetBiosName)); set => SetField(value, nameof(NetBiosName)); }

        [Field]
        public Guid PartitionGuid { get => GetField<Guid>(nameof(PartitionGuid)); set => SetField(value, nameof(PartitionGuid)); }

        [Field]
        public string Password { get => GetField(nameof(Password)); set => SetField(value, nameof(Password)); }

        /// <summary>
        /// Like ConnectionStatus, this is exposed without a setter.
        /// </summary>
        [Field]
        public string Status => GetField(nameof(Status));

        [Field]
        public bool UploadPicturesToActiveDirectory { get => GetField<bool>(nameof(UploadPicturesToActiveDirectory)); set => SetField(value, nameof(UploadPicturesToActiveDirectory)); }

        [Field]
        public bool UseApplicationCredentials { get => GetField<bool>(nameof(UseApplicationCredentials)); set => SetField(value, nameof(UseApplicationCredentials)); }

        [Field]
        public bool UseDC { get => GetField<bool>(nameof(UseDC)); set => SetField(value, nameof(UseDC)); }

        [Field]
        public bool UseGlobalCatalog { get => GetField<bool>(nameof(UseGlobalCatalog)); set => SetField(value, nameof(UseGlobalCatalog)); }

        [Field]
        public string Username { get => GetField(nameof(Username)); set => SetField(value, nameof(Username)); }

        [Field]
        public bool UseSSLConnection { get => GetField<bool>(nameof(UseSSLConnection)); set => SetField(value, nameof(UseSSLConnection)); }

        public ActiveDirectoryRoleEntity() : base()
        {
        }

        /// <summary>
        /// Passes source to the RoleEntity constructor, which decides how that entity's fields are
        /// carried over.
        /// </summary>
        public ActiveDirectoryRoleEntity(IEntity source) : base(source)
        {
        }

        public Task<ObservableCollection<IImportedGroup>> GetImportedGroupsAsync()
        {
            // The relation name and key field are fixed strings, and the two flags are passed
            // unchanged to the base helper. Results come back as ImportedGroup instances exposed
            // through IImportedGroup.
            return GetFieldObjectRelationAsync<ImportedGroup, IImportedGroup>("ImportedGroups", "Id", false, true);
        }

        public Task<IRestResponse> TriggerSynchronizationAsync(CancellationToken? token = null)
        {
            // Sends the TriggerSynchronization action as a POST with no body. The handler only
            // wraps the response in a completed task, so the caller gets the raw IRestResponse
            // unparsed. A null token is passed on as is.
            return ExecuteRequestTransactionAsync<IRestResponse>("TriggerSynchronization", "POST", null, response => Task.FromResult(response), token);
        }

        /// <summary>
        /// One imported group entry: the group account's Guid and name, plus four nullable flags
        /// that choose what is synchronized for it.
        /// </summary>
        public class ImportedGroup : FieldObject, IImportedGroup
        {
            [Field]
            public Guid GroupAccountGuid { get => GetField<Guid>(nameof(GroupAccountGuid)); set => SetField(value, nameof(GroupAccountGuid)); }

            [Field]
            public string GroupAccountName { get => GetField(nameof(GroupAccountName)); set => SetField(value, nameof(GroupAccountName)); }

            /// <summary>
            /// The type is nullable, so the getter can report a field with no value.
            /// InitializeAllFields stores false here, so a freshly initialized group reads false
            /// rather than null.
            /// </summary>
            [Field]
            public bool? SynchronizeCardholders { get => GetField<bool?>(nameof(SynchronizeCardholders)); set => SetField(value, nameof(SynchronizeCardholders)); }

            [Field]
            public bool? SynchronizeCredentials { get => GetField<bool?>(nameof(SynchronizeCredentials)); set => SetField(value, nameof(SynchronizeCredentials)); }

            [Field]
            public bool? SynchronizeUserGroup { get => GetField<bool?>(nameof(SynchronizeUserGroup)); set => SetField(value, nameof(SynchronizeUserGroup)); }

            [Field]
            public bool? SynchronizeUsers { get => GetField<bool?>(nameof(SynchronizeUsers)); set => SetField(value, nameof(SynchronizeUsers)); }

            public override void InitializeAllFields()
            {
                // Base initialization runs first, so the defaults below are set on top of whatever
                // FieldObject prepares.
                base.InitializeAllFields();

                // The defaults are Guid.Empty, an empty name and all four synchronization flags
                // false.
                SetField(nameof(GroupAccountGuid), Guid.Empty);
                SetField(nameof(GroupAccountName), "");
                SetField(nameof(SynchronizeCardholders), false);
                SetField(nameof(SynchronizeCredentials), false);
                SetField(nameof(SynchronizeUserGroup), false);
                SetField(nameof(SynchronizeUsers), false);
            }
        }
    }
}
