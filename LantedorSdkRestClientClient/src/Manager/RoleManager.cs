using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Manager
{
    /// <summary>
    /// Service entry point for <see cref="IRole"/> entities queries.
    /// </summary>
    public class RoleManager : EntityManager, IRoleManager
    {
        public RoleManager() : base("v2/entities/Roles") { }

        #region Requests

        /// <summary>
        /// Emulates an API request on a role.
        /// </summary>
        /// <param name="value">Execute request.</param>
        public Task<IRestResponse> ExecuteApiRequestAsync(IExecuteRequest value, CancellationToken? token = null)
        {
            // Relays the request to the role and returns the response untouched; the status and
            // the content come from the relayed call.
            return ExecuteRequestTransactionAsync("executeapirequest", "POST", value.ToJson(), response => Task.FromResult(response), token);
        }

        #endregion

        #region Models

        /// <summary>
        /// Fields for the request message used to provide information about a request to execute on a Role
        /// </summary>
        public class ExecuteRequest : FieldObject, IExecuteRequest
        {
            /// <summary>
            /// The guid of the role
            /// </summary>
            [Field("RoleId")]
            public Guid? RoleId
            {
                // The field name is given explicitly as "RoleId", which matches the property name,
                // so the serialized key is the same either way.
                get => GetField<Guid?>();
                set => SetField(value);
            }

            /// <summary>
            /// The guid of the role type. 
            /// </summary>
            [Field]
            public Guid? RoleType
            {
                get => GetField<Guid?>();
                set => SetField(value);
            }

            /// <summary>
            /// Http Method (POST, GET, PATCH, etc.).
            /// </summary>
            [Field]
            public string Method
            {
                get => GetField<string>();
                set => SetField(value);
            }
            
            /// <summary>
            /// The relative url of the entity on the Api
            /// </summary>
            [Field]
            public string Url
            {
                get => GetField<string>();
                set => SetField(value);
            }

            /// <summary>
            /// The content of the request
            /// </summary>
            [Field]
            public string Content
            {
                get => GetField<string>();
                set => SetField(value);
            }

            /// <summary>
            /// ContentType of the Request
            /// </summary>
            [Field]
            public string ContentType
            {
                get => GetField<string>();
                set => SetField(value);
            }

            /// <summary>
            /// The headers of the request
            /// </summary>
            [Field]
            public IDictionary<string, string> Headers
            {
                // The headers are kept as a dictionary field rather than a scalar, so they go
                // through the dictionary accessors and serialize as a JSON object.
                get => GetFieldDictionary<string, string>();
                set => SetFieldDictionary(value);
            }


            /// <summary>
            /// Sets defaults so that every field is serialized; both role ids default to
            /// Guid.Empty, not null, even though they are nullable.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField(nameof(RoleId), Guid.Empty);
                SetField(nameof(RoleType), Guid.Empty);
                SetField(nameof(Method), "");
                SetField(nameof(Url), "");
                SetField(nameof(Content), "");
                SetField(nameof(ContentType), "");
                // Starts with an empty header map, so the request sends an empty object instead of
                // leaving the headers out.
                SetFieldDictionary(nameof(Headers), new Dictionary<string, string>());
            }
        }

        #endregion
    }
}
