/*
 * Sends a privilege GUID in a POST request named "privilegedpartitions" and turns the JSON array
 * in the reply into a list of entities. The reply is checked for success before any of its body is
 * read.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Manager
{
    /// <summary>
    /// Service entry point for <see cref="IPartition"/> entities queries.
    /// </summary>
    public class PartitionManager : EntityManager, IPartitionManager
    {
        public PartitionManager() : base("v2/entities/Partitions") { }

        /// <summary>
        /// Gets the list of partitions the user has a privilege on using one.
        /// </summary>
        public Task<List<IEntity>> GetGrantedPrivilegedPartitionsAsync(Guid privilege, CancellationToken? token = null)
        {
            var request = new FieldObject();
            // The request body has a single field, "Privilege", which holds the GUID passed in.
            request.SetField("Privilege", privilege);
            return ExecuteRequestTransactionAsync("privilegedpartitions", "POST", request.ToJson(), response =>
            {
                // Only 200 OK and 201 Created are accepted. Any other status throws
                // RestResponseException carrying that status code, and the body is never read.
                if (response.StatusCode != HttpStatusCode.Created && response.StatusCode != HttpStatusCode.OK)
                    throw new RestResponseException(new RestResponse(response.StatusCode, false), null);

                // An empty array in the reply gives an empty list, not null.
                var result = new List<IEntity>();
                var fields = response.GetArray();
                foreach (var field in fields)
                {
                    var temp = new Entity();
                    // Each array element is cast to JObject, so the reply must be an array of JSON
                    // objects.
                    temp.LoadFields((JObject)field);
                    result.Add(temp);
                }
                return Task.FromResult(result);
            }, token);
        }
    }
}
