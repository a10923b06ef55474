using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// Directory failover role.
    /// </summary>
    public class DirectoryFailoverRoleEntity : RoleEntity, IDirectoryFailoverRoleEntity
    {
        /// <summary>
        /// Force the directory to a server. Required to use role repair.
        /// </summary>
        [Field] public bool ForceDirectoryOnMaster { get => GetField<bool>(); set => SetField(value); }

        /// <summary>
        /// Creates an empty failover role entity.
        /// </summary>
        public DirectoryFailoverRoleEntity()
        {
        }

        /// <summary>
        /// Wraps an existing entity so its fields can be read as a directory failover role.
        /// </summary>
        public DirectoryFailoverRoleEntity(IEntity source):base(source)
        {
        }

        /// <summary>
        /// Servers of directory failover.
        /// </summary>
        public Task<ObservableCollection<IDirectoryFailoverRoleServer>> GetServersAsync()
        {
            // The two boolean arguments are the reverse of those passed in the wearable camera
            // role relations.
            return GetFieldObjectRelationAsync<DirectoryFailoverRoleServer, IDirectoryFailoverRoleServer>("Servers", "Id",  false, true);
        }

        /// <summary>
        /// Asks the server for a validation key that covers the given servers, and returns the
        /// response body.
        /// </summary>
        public Task<string> GetValidationKeyAsync(IList<Guid> servers, CancellationToken? token = null)
        {
            // Only 200 OK and 201 Created produce the body. Any other status gives null rather
            // than an exception, so callers must check for null.
            Func<IRestResponse, Task<string>> taskResult = response => response.StatusCode == HttpStatusCode.Created || response.StatusCode == HttpStatusCode.OK
                        ? Task.FromResult(response.Body)
                        : Task.FromResult((string) null);

            // The request body is a field object whose only content is the "Servers" array.
            var fod = new FieldObject();
            fod.SetFieldArray("Servers", servers);

            return ExecuteRequestTransactionAsync("ValidationKey", "POST", fod.ToJson(),
                taskResult, token);
        }

        /// <summary>
        /// One server taking part in directory failover.
        /// </summary>
        public class DirectoryFailoverRoleServer: FieldObject, IDirectoryFailoverRoleServer
        {
            /// <summary>
            /// The id of the server.
            /// </summary>
            [Field] public Guid Id { get => GetField<Guid>(); set => SetField(value); }
            /// <summary>
            /// Indicates if the server is a failover that can only temporarily take over the directory (it cannot hold the main directory).
            /// </summary>
            [Field] public bool IsGatewayOnly { get => GetField<bool>(); set => SetField(value); }
            /// <summary>
            /// Indicates if the server can get the database from the master server if the master database is corrupted.
            /// </summary>
            [Field] public bool? IsDisasterRecovery { get => GetField<bool?>(); set => SetField(value); }

            /// <summary>
            /// Base defaults are applied first, and the role-specific defaults are set after them.
            /// </summary>
            public override void InitializeAllFields()
            {
                base.InitializeAllFields();
                SetField("Id", Guid.Empty);
                SetField("IsGatewayOnly", false);
                // IsDisasterRecovery is nullable but starts as false, so a new server reads as not
                // disaster recovery rather than unknown.
                SetField("IsDisasterRecovery", false);
            }
        }

    }
}
