/*
 * Fetches current user information and sends two POST transactions on top of the shared
 * EntityManager request machinery, rooted at "v2/entities/Users". Each call builds a JSON body
 * from a FieldObject and passes ExecuteRequestTransactionAsync an extractor that turns the
 * response into the result. CurrentUserInfo is the keyed field container that receives the user
 * data.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;

using System;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Manager
{
    public class UserManager : EntityManager, IUserManager
    {
        public UserManager() : base("v2/entities/Users")
        {
        }

        /// <summary>Get the current entity information</summary>
        public Task<ICurrentUserInfo> GetCurrentUserInfoAsync()
        {
            // Names the relation "currentuserinfo" and picks CurrentUserInfo as the concrete type
            // behind the interface result.
            return GetDataRelationAsync<CurrentUserInfo, ICurrentUserInfo>("currentuserinfo");
        }

        public Task<ICurrentUserInfo> DelegatedUserInfoAsync(string authentification, CancellationToken? token = default)
        {
            Func<IRestResponse, Task<ICurrentUserInfo>> extractor = response =>
            {
                // Only 201 and 200 count as success; any other status makes the extractor yield
                // null instead of throwing.
                if (response.StatusCode == System.Net.HttpStatusCode.Created || response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    CurrentUserInfo newObject = new CurrentUserInfo();
                    // Fills the new object from the response payload through LoadFields, leaving
                    // any key it doesn't match at its default value.
                    newObject.LoadFields(response.Get());
                    return Task.FromResult((ICurrentUserInfo)newObject);
                }

                return Task.FromResult((ICurrentUserInfo)null);
            };

            FieldObject fields = new FieldObject();
            fields.SetField("Authentification", authentification);
            // The explicit cast throws InvalidCastException if ToJson returns a JToken that isn't
            // a container.
            JContainer transaction = (JContainer)fields.ToJson();

            // Sends to the same "currentuserinfo" relation that GetCurrentUserInfoAsync reads, but
            // as a POST carrying the single field "Authentification".
            return ExecuteRequestTransactionAsync("currentuserinfo", "POST", transaction, extractor, token);
        }

        public Task<IRestResponse> ExecuteHotActionAsync(Guid id, CancellationToken? token = default)
        {
            Func<IRestResponse, Task<IRestResponse>> extractor = response =>
            {
                // Passes the raw response through untouched, so the caller has to check the status
                // itself.
                return Task.FromResult((IRestResponse)response);
            };

            FieldObject fields = new FieldObject();
            fields.SetField("Id", id);
            JContainer transaction = (JContainer)fields.ToJson();

            return ExecuteRequestTransactionAsync("executehotaction", "POST", transaction, extractor, token);
        }

        #region Nested type : CurrentUserInfo

        /// <summary>
        /// Contains information about the current user entity.
        /// </summary>
        public class CurrentUserInfo : FieldObject
            , ICurrentUserInfo
        {
            /// <summary>
            /// The guid of the user.
            /// </summary>
            [Field("UserGuid")]
            public Guid UserGuid
            {
                // The key "UserGuid" matches the Field attribute and InitializeAllFields; renaming
                // one without the others would split them onto different entries.
                get { return GetField<Guid>("UserGuid"); }
                set { SetField(value, "UserGuid"); }
            }

            /// <summary>
            /// If true, the user is an administrator.
            /// </summary>
            [Field("IsAdministrator")]
            public bool IsAdministrator
            {
                get { return GetField<bool>("IsAdministrator"); }
                set { SetField(value, "IsAdministrator"); }
            }

            /// <summary>
            /// User's name.
            /// </summary>
            [Field("UserName")]
            public string UserName
            {
                get { return GetField("UserName"); }
                set { SetField(value, "UserName"); }
            }

            /// <summary>
            /// Gets the guid of the authentication directory.
            /// </summary>
            [Field("DirectoryGuid")]
            public Guid DirectoryGuid
            {
                get { return GetField<Guid>("DirectoryGuid"); }
                set { SetField(value, "DirectoryGuid"); }
            }

            /// <summary>
            /// Sets each of the four keys to an empty default: Guid.Empty for both GUIDs, false for
            /// IsAdministrator and "" for UserName.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("UserGuid", Guid.Empty);
                SetField("IsAdministrator", false);
                SetField("UserName", "");
                SetField("DirectoryGuid", Guid.Empty);
            }
        }

        #endregion
    }
}
