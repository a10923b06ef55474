using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// Registers this model under the "Cardholders" type name so query results of that type are
    /// built as this class.
    /// </summary>
    [EntityType(Type, typeof(ICardholderEntity), typeof(CardholderEntity))]
    public class CardholderEntity : Entity, ICardholderEntity
    {
        /// <summary>
        /// The Field name used with the Query to get only entities of that type.
        /// </summary>
        public const string Type = "Cardholders";

        /// <inheritdoc />
        [Field("AccessPermissionLevel")]
        [FieldValidFlags(2)]
        public int AccessPermissionLevel { get => GetField<int>(); set => SetField(value); }

        /// <inheritdoc />
        [Field("AccessStatus")]
        [FieldValidFlags(2)]
        public string AccessStatus { get => GetField(); set => SetField(value); }

        /// <inheritdoc />
        [Field("ActivationDate")]
        [FieldValidFlags(2)]
        public DateTime ActivationDate { get => GetField<DateTime>(); set => SetField(value); }

        /// <inheritdoc />
        [Field("AntipassbackExemption")]
        [FieldValidFlags(2)]
        public bool AntipassbackExemption { get => GetField<bool>(); set => SetField(value); }

        /// <inheritdoc />
        [Field("AntipassbackExemptionIsInherited")]
        [FieldValidFlags(2)]
        public bool AntipassbackExemptionIsInherited { get => GetField<bool>(); set => SetField(value); }

        /// <inheritdoc />
        [Field("CanEscort")]
        [FieldValidFlags(2)]
        public bool CanEscort { get => GetField<bool>(); set => SetField(value); }

        /// <inheritdoc />
        [Field("EmailAddress")]
        [FieldValidFlags(262144)]
        public string EmailAddress { get => GetField(); set => SetField(value); }

        /// <inheritdoc />
        [Field("ExpirationDate")]
        [FieldValidFlags(2)]
        public DateTime ExpirationDate { get => GetField<DateTime>(); set => SetField(value); }

        /// <inheritdoc />
        [Field("ExpirationDuration")]
        [FieldValidFlags(2)]
        public int ExpirationDuration { get => GetField<int>(); set => SetField(value); }

        /// <inheritdoc />
        [Field("ExpirationMode")]
        [FieldValidFlags(2)]
        public string ExpirationMode { get => GetField(); set => SetField(value); }

        /// <inheritdoc />
        [Field("FirstName")]
        [FieldValidFlags(262144)]
        public string FirstName { get => GetField(); set => SetField(value); }

        /// <inheritdoc />
        [Field("HasPicture")]
        [FieldValidFlags(262144)]
        public bool HasPicture { get => GetField<bool>(); }

        /// <inheritdoc />
        [Field("InheritAccessPermissionLevelFromGroup")]
        [FieldValidFlags(2)]
        public bool InheritAccessPermissionLevelFromGroup { get => GetField<bool>(); set => SetField(value); }

        /// <inheritdoc />
        [Field("IsVisitor")]
        public bool IsVisitor { get => GetField<bool>(); }

        /// <inheritdoc />
        [Field("LastAccess")]
        [FieldValidFlags(1024)]
        public DateTime LastAccess { get => GetField<DateTime>(); }

        /// <inheritdoc />
        [Field("LastAccessGranted")]
        [FieldValidFlags(1024)]
        public bool? LastAccessGranted { get => GetField<bool?>(); }

        /// <inheritdoc />
        [Field("LastAccessLocation")]
        [FieldValidFlags(1024)]
        public Guid LastAccessLocation { get => GetField<Guid>(); }

        /// <inheritdoc />
        [Field("LastName")]
        [FieldValidFlags(262144)]
        public string LastName { get => GetField(); set => SetField(value); }

        /// <inheritdoc />
        [Field("MobilePhoneNumber")]
        [FieldValidFlags(262144)]
        public string MobilePhoneNumber { get => GetField(); set => SetField(value); }

        /// <inheritdoc />
        [Field("PictureId")]
        [FieldValidFlags(262144)]
        public Guid PictureId { get => GetField<Guid>(); }

        /// <inheritdoc />
        [Field("UseExtendedGrantTime")]
        [FieldValidFlags(2)]
        public bool UseExtendedGrantTime { get => GetField<bool>(); set => SetField(value); }

        /// <summary>
        /// Creates a new, empty cardholder tagged with the "Cardholders" type so the service
        /// creates the right kind of entity.
        /// </summary>
        public CardholderEntity() : base(Type) { }

        /// <summary>
        /// Wraps an existing entity, keeping its fields and identity, so it can be used through the
        /// cardholder members.
        /// </summary>
        public CardholderEntity(IEntity source) : base(source) { }

        #region ICardholderEntity

        /// <summary>
        /// Get the <see cref="AccessPointRuleEntity"/> list that contains the access point
        /// </summary>
        /// <param name="query">Query to match the relation</param>
        /// <exception cref="RestErrorException"></exception>
        /// <returns>A list of <see cref="AccessPointRuleEntity"/></returns>
        [FieldValidFlags(256)]
        public async Task<ObservableCollection<IEntity>> GetAccessPointRulesAsync(IQueryFilter query = null)
        {
            // Only this cardholder lookup passes true, like the rule lookups; the group and
            // credential lookups pass false.
            return await base.GetGuidRelationAsync("AccessPointRules", "Id", true, query);
        }

        /// <summary>
        /// Get the <see cref="CardholdergroupEntity"/> list that contains the access point
        /// </summary>
        /// <param name="query">Query to match the relation</param>
        /// <exception cref="RestErrorException"></exception>
        /// <returns>A list of <see cref="CardholdergroupEntity"/></returns>
        [FieldValidFlags(8)]
        public async Task<ObservableCollection<IEntity>> GetCardholdergroupsAsync(IQueryFilter query = null)
        {
            // The relation name uses a lower-case "g" in "Cardholdergroups" and has to match the
            // service name exactly.
            return await base.GetGuidRelationAsync("Cardholdergroups", "Id", false, query);
        }

        /// <summary>
        /// Get the <see cref="CredentialEntity"/> list that contains the access point
        /// </summary>
        /// <param name="query">Query to match the relation</param>
        /// <exception cref="RestErrorException"></exception>
        /// <returns>A list of <see cref="CredentialEntity"/></returns>
        [FieldValidFlags(16)]
        public async Task<ObservableCollection<IEntity>> GetCredentialsAsync(IQueryFilter query = null)
        {
            // Reads the credentials through the "Credentials" relation with the false flag,
            // matched on "Id".
            return await base.GetGuidRelationAsync("Credentials", "Id", false, query);
        }

        /// <summary>
        /// Forgive Antipassback for this cardholder
        /// </summary>
        /// <param name="token">The <see cref="CancellationToken"/> used to cancel the call</param>
        /// <returns>The <see cref="IRestResponse"/> of the call</returns>
        public async Task<IRestResponse> ForgiveAntipassbackAsync(CancellationToken? token = null)
        {
            // Sends a POST with no body to "ForgiveAntipassback". The callback returns the
            // response as it is, so the caller gets the raw result. A null token is passed through
            // unchanged.
            return await ExecuteRequestTransactionAsync<IRestResponse>("ForgiveAntipassback", "POST", null, x => { return Task.FromResult(x); }, token);
        }

        /// <summary>
        /// Get the <see cref="ICardholderEntity"/> list that contains the access point
        /// </summary>
        /// <param name="query">Query to match the relation</param>
        /// <exception cref="RestErrorException"></exception>
        /// <returns>A list of <see cref="ICardholderEntity"/></returns>
        public async Task<ObservableCollection<IEntity>> GetHostedVisitorsAsync(IQueryFilter query = null)
        {
            // Looks up the visitors this cardholder hosts; it uses the true flag, like the access
            // rule lookup.
            return await base.GetGuidRelationAsync("HostedVisitors", "Id", true, query);
        }

        /// <summary>
        /// Delete cardholder picture
        /// </summary>
        /// <returns>The <see cref="IRestResponse"/> of the call</returns>
        public async Task<IRestResponse> DeletePictureAsync()
        {
            // The picture is removed with a DELETE on the "Picture" relation, with no body. Any
            // result it returns is dropped.
            await UpdateDataRelation2Async<CardholderPicture, ICardholderPicture>("Picture", "DELETE", false, null);
            // This reply is built locally and always reports OK. It is not taken from the server,
            // so a failure shows only as an exception from the call above.
            return new RestResponse(System.Net.HttpStatusCode.OK, false, null);
        }

        /// <summary>
        /// Get <see cref="ICardholderPicture"/> of the cardholder
        /// </summary>
        /// <exception cref="RestErrorException"></exception>
        /// <returns>Return the <see cref="ICardholderPicture"/> that contains Guid and Data (Base64 encoded picture)</returns>
        [FieldValidFlags(262144)]
        public async Task<ICardholderPicture> GetPictureAsync()
        {
            // Reads the "Picture" relation into a CardholderPicture, with the Guid and the Data as
            // a Base64 string.
            var data = await GetDataRelationAsync<CardholderPicture, ICardholderPicture>("Picture", false);
            return data;
        }

        /// <summary>
        /// Add a picture to the cardholder
        /// </summary>
        /// <param name="value">Instance of <see cref="ICardholderPicture"/> that need to contain Guid and Data</param>
        /// <exception cref="RestErrorException"></exception>
        /// <returns>Returns the <see cref="ICardholderPicture"/> from the server with an updated GUID</returns>
        public async Task<ICardholderPicture> AddPictureAsync(ICardholderPicture value)
        {
            // Posts the given picture to the "Picture" relation and returns what the server sends
            // back, which may carry a new Guid instead of the one sent.
            var data = await UpdateDataRelation2Async<CardholderPicture, ICardholderPicture>("Picture", "POST", false, value);
            return data;
        }
        #endregion ICardholderEntity

        /// <summary>
        /// Holds one picture as two fields: a Guid and Data, which is a Base64 string.
        /// </summary>
        public class CardholderPicture: FieldObject, ICardholderPicture
        {
            /// <inheritdoc />
            [Field("Guid")]
            public Guid GuidValue { get => GetField<Guid>("Guid"); set => SetField(value, "Guid"); }

            /// <inheritdoc />
            [Field("Data")]
            public string Data { get => GetField(); set => SetField(value); }
            /// <summary>
            /// Initialize all the property with the default values
            /// </summary>
            public override void InitializeAllFields()
            {
                // Lets the base initialize its own fields first, so the two values set below are
                // applied last and are not overwritten.
                base.InitializeAllFields();
                // Guid.Empty is the default, meaning no picture id has been set yet.
                SetField("Guid", Guid.Empty);
                // An empty string is the default so that Data starts as a string rather than null.
                SetField("Data", "");
            }
        }
    }
}
