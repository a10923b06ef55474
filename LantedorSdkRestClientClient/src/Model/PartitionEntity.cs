using System;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Attributes;
using Newtonsoft.Json.Linq;
using Lantedor.Sdk.Rest.Client.Connection;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// Partition Entity
    /// </summary>
    [EntityType(KnownEntityFolderNames.Partitions, typeof(IPartitionEntity), typeof(PartitionEntity))]
    public class PartitionEntity : Entity, IPartitionEntity
    {
        /// <summary>
        /// Gets or sets the Python language syntax name corresponding to the CanBeShared property
        /// </summary>
        [Field("CanBeShared")]
        public bool CanBeShared
        {
            get { return GetField<bool>(nameof(CanBeShared)); }

            set { SetField(value, nameof(CanBeShared)); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PartitionEntity" /> class.
        /// </summary>
        public PartitionEntity() : base(KnownEntityFolderNames.Partitions)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PartitionEntity" /> class.
        /// </summary>
        /// <param name="source">The source.</param>
        public PartitionEntity(IEntity source) : base(source)
        {
        }

        /// <summary>
        /// Gets the administrators asynchronous.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns>Task&lt;ObservableCollection&lt;IEntity&gt;&gt;.</returns>
        [FieldValidFlags(FieldControlFlags.SubObject)]
        public Task<ObservableCollection<IEntity>> GetAdministratorsAsync(IQueryFilter query = null)
        {
            return GetGuidRelationAsync("Administrators", "Id", true, query);
        }

        /// <summary>
        /// Gets the child partitions asynchronous.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns>Task&lt;ObservableCollection&lt;IEntity&gt;&gt;.</returns>
        [FieldValidFlags(FieldControlFlags.RelationOnDemand)]
        public Task<ObservableCollection<IEntity>> GetChildPartitionsAsync(IQueryFilter query = null)
        {
            return GetGuidRelationAsync("ChildPartitions", "Id", true, query);
        }

        /// <summary>
        /// Gets the members asynchronous.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns>Task&lt;ObservableCollection&lt;IEntity&gt;&gt;.</returns>
        [FieldValidFlags(FieldControlFlags.SubObjectIds)]
        public Task<ObservableCollection<IEntity>> GetMembersAsync(IQueryFilter query = null)
        {
            return GetGuidRelationAsync("Members", "Id", false, query);
        }

        /// <summary>
        /// Gets the user privileges asynchronous.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>Task&lt;ObservableCollection&lt;IPrivilege&gt;&gt;.</returns>
        [FieldValidFlags(FieldControlFlags.SubObject)]
        public Task<ObservableCollection<IPrivilege>> GetUserPrivilegesAsync(Guid id)
        {
            return GetFieldObjectRelationAsync<PrivilegedEntity.Privilege, IPrivilege>($"UserPrivileges/{id}", "Id");
        }

        /// <summary>
        /// Gets the users asynchronous.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns>Task&lt;ObservableCollection&lt;IEntity&gt;&gt;.</returns>
        [FieldValidFlags(FieldControlFlags.SubObject)]
        public Task<ObservableCollection<IEntity>> GetUsersAsync(IQueryFilter query = null)
        {
            return GetGuidRelationAsync("Users", "Id", true, query);
        }

        /// <summary>
        /// Sets the user privileges asynchronous.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="privileges">The privileges.</param>
        /// <param name="state">The state.</param>
        /// <returns>Task&lt;IRestResponse&gt;.</returns>
        public async Task<IRestResponse> SetUserPrivilegesAsync(Guid user, IEnumerable<Guid> privileges, string state)
        {
            if (TransactionContext == null)
            {
                var transaction = Client.Rest.CreateTransaction();

                foreach (var priv in privileges)
                {
                    // Every privilege gets its own body, all carrying the same state string, so
                    // one call can only grant or only revoke.
                    var  body              = new JObject();
                    body.Add("Id", priv);
                    body.Add("State", state);

                    // All operations target the same user URL; only the body's Id tells the
                    // privileges apart.
                    transaction.AddTransactionOperation(
                        $"v2/Entities/{Id}/userprivileges/{user}",
                        "PUT",
                        body);

                }

                return await transaction.ExecuteTransactionAsync().ConfigureAwait(false);
            }
            else
            {
                // Returned right away with OK; the handler may later lower it to
                // InternalServerError, so the value is final only once the outer transaction has
                // run.
                var commandResponse = new RestResponse(HttpStatusCode.OK);

                Func<IRestResponse, Task<IRestResponse>> responseHandler = response =>
                {
                    // Any status other than OK, including other 2xx codes, marks the whole command
                    // as failed; a later success never sets it back to OK.
                    if (response.StatusCode != HttpStatusCode.OK)
                        commandResponse.StatusCode = HttpStatusCode.InternalServerError;
                    
                    // Hands the original response back unchanged, so the outer transaction still
                    // sees each operation's own result.
                    return Task.FromResult(response);
                };

                foreach (var priv in privileges)
                {
                    var body = new JObject();
                    body.Add("Id", priv);
                    body.Add("State", state);

                    TransactionContext.AddTransactionOperation(
                        $"v2/Entities/{Id}/userprivileges/{user}",
                        "PUT",
                        body, responseHandler);
                }

                return commandResponse;
            }
        }
    }
}
