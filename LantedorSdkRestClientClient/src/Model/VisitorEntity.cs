using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// Represents an VisitorEntity
    /// </summary>
    [EntityType("Visitors", typeof(IVisitorEntity), typeof(VisitorEntity))]
    public class VisitorEntity : Entity, IVisitorEntity
    {
        /// <summary>
        /// Initialize a new instance of the <see cref="VisitorEntity" /> object.
        /// </summary>
        public VisitorEntity() : base("Visitors")
        {
        }

        /// <summary>
        /// Initialize a new instance of the <see cref="VisitorEntity" /> object.
        /// </summary>        
        public VisitorEntity(IEntity source) : base(source)
        {
        }

        public class VisitorImage : FieldObject, IVisitorImage
        {
            /// <summary>
            /// Gets or sets the unique identifier of the picture.
            /// </summary>
            [Field("Guid")]
            public Guid GuidValue
            {
                get { return GetField<Guid>("Guid"); }
                set { SetField(value, "Guid"); }
            }

            /// <summary>
            /// Gets or sets the base 64 string representation of the visitor picture.
            /// </summary>
            [Field("Data")]
            public String Data
            {
                get { return GetField(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Seeds both fields so a freshly built image serialises with a Guid and a Data key
            /// present rather than omitting them; call the base first so its defaults do not
            /// overwrite these.
            /// </summary>
            public override void InitializeAllFields()
            {
                base.InitializeAllFields();
                // Guid.Empty marks a picture with no identifier yet.
                SetField("Guid", Guid.Empty);
                // Data holds base 64 text, so an empty string means no image bytes.
                SetField("Data", "");
            }
        }

        /// <summary>
        /// Gets or sets the ID of the access rule (one out of the list of access rules the visitor can have).
        /// </summary>
        [Field("AccessPermissionLevel")]
        public Int32 AccessPermissionLevel
        {
            // An Int32 identifier, not a Guid, unlike the other references on this entity.
            get { return GetField<int>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Gets or sets the current permission level of the visitor.
        /// </summary>
        [Field("AccessStatus")]
        public String AccessStatus
        {
            get { return GetField(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Gets or sets the earliest moment the visitor can gain access to the property.
        /// </summary>
        [Field("ActivationDate")]
        public DateTime ActivationDate
        {
            get { return GetField<DateTime>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Gets or sets whether the cardholder benefits from an antipassback exemption for specific access points.
        /// </summary>
        [Field("AntipassbackExemption")]
        public bool AntipassbackExemption
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Gets or sets whether the antipassback exemption is inherited from the cardholder group.
        /// </summary>
        [Field("AntipassbackExemptionIsInherited")]
        public bool AntipassbackExemptionIsInherited
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// [Readonly] Gets the date in which the visitor access was granted for the first time.
        /// </summary>
        [Field("CheckinDate")]
        public DateTime CheckinDate
        {
            // No setter: check-in is assigned by the service, so the value is only meaningful
            // after the entity has been loaded.
            get { return GetField<DateTime>(); }
        }

        /// <summary>
        /// [Readonly] Gets the expiry date (grant exit) of the visitor.
        /// </summary>
        [Field("CheckoutDate")]
        public DateTime CheckoutDate
        {
            // Read-only like CheckinDate; compare with ExpirationDate, which the client may set.
            get { return GetField<DateTime>(); }
        }

        /// <summary>
        /// Gets or sets the email address of the visitor.
        /// </summary>
        [Field("EmailAddress")]
        public String EmailAddress
        {
            get { return GetField(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Gets or sets the escort of the visitor (cardholder name).
        /// </summary>
        [Field("Escort")]
        public Guid Escort
        {
            // A Guid referring to a cardholder, despite the summary mentioning a name; an empty
            // Guid means no escort.
            get { return GetField<Guid>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Gets or sets the second escort of the visitor (cardholder name).
        /// </summary>
        [Field("Escort2")]
        public Guid Escort2
        {
            get { return GetField<Guid>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Gets or sets the date on which the visitor will exit the property (force exit).
        /// </summary>
        [Field("ExpirationDate")]
        public DateTime ExpirationDate
        {
            get { return GetField<DateTime>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Gets or sets extra time to give the visitor to exit.
        /// This value is specified in seconds.
        /// </summary>
        [Field("ExpirationDuration")]
        public Int32 ExpirationDuration
        {
            // Measured in seconds, so 300 gives five extra minutes after ExpirationDate.
            get { return GetField<int>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Gets or sets how the visitor will exit the property.
        /// </summary>
        [Field("ExpirationMode")]
        public String ExpirationMode
        {
            get { return GetField(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Gets or sets the first name of the visitor.
        /// </summary>
        [Field("FirstName")]
        public String FirstName
        {
            get { return GetField(); }
            set { SetField(value); }
        }

        /// <summary>
        /// [ReadOnly] Gets a value indicating whether the visitor has a picture associated with.
        /// </summary>
        [Field("HasPicture")]
        public bool HasPicture
        {
            get { return GetField<bool>(); }
        }

        /// <summary>
        /// Gets or sets whether the cardholder group assigned to the visitor has a priority over the cardholder
        /// when determining an access permission level. False is the default value.
        /// </summary>
        [Field("InheritAccessPermissionLevelFromGroup")]
        public bool InheritAccessPermissionLevelFromGroup
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// [ReadOnly] Gets a value indicating whether the visitor is archived as well as the visit.
        /// </summary>
        [Field("IsArchived")]
        public bool IsArchived
        {
            get { return GetField<bool>(); }
        }

        /// <summary>
        /// [ReadOnly] Gets a value indicating whether the cardholder is a visitor or not.
        /// </summary>
        [Field("IsVisitor")]
        public bool IsVisitor
        {
            get { return GetField<bool>(); }
        }

        /// <summary>
        /// [ReadOnly] Gets the most recent time that a visitor gained access from a door managed by Security Center.
        /// </summary>
        [Field("LastAccess")]
        public DateTime LastAccess
        {
            get { return GetField<DateTime>(); }
        }

        /// <summary>
        /// [ReadOnly] Gets the status of the last time a visitor gained access from a door managed by Security Center.
        /// </summary>
        [Field("LastAccessGranted")]
        public bool? LastAccessGranted
        {
            // Nullable because a visitor may never have presented at a door; null means no
            // attempt, not a denial.
            get { return GetField<bool?>(); }
        }

        /// <summary>
        /// [ReadOnly] Gets the ID of the last time the visitor gained access from a door managed by Security Center.
        /// </summary>
        [Field("LastAccessLocation")]
        public Guid LastAccessLocation
        {
            // An empty Guid here goes with a null LastAccessGranted when no access has occurred.
            get { return GetField<Guid>(); }
        }

        /// <summary>
        /// Gets or sets the last name of the visitor.
        /// </summary>
        [Field("LastName")]
        public String LastName
        {
            get { return GetField(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Gets or sets whether the escort of the visitor is mandatory.
        /// </summary>
        [Field("MandatoryEscort")]
        public bool MandatoryEscort
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Gets or sets the phone number of the visitor.
        /// </summary>
        [Field("MobilePhoneNumber")]
        public String MobilePhoneNumber
        {
            get { return GetField(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Gets or sets whether the number of times the cardholder is granted access to a location is incremented.
        /// This value is set to True by default.
        /// </summary>
        [Field("UseExtendedGrantTime")]
        public bool UseExtendedGrantTime
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Gets or sets whether the cardholder should be validated by escort rules.
        /// </summary>
        [Field("ValidateEscortRules")]
        public bool ValidateEscortRules
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Gets or sets the date of the visit .
        /// </summary>
        [Field("VisitDate")]
        public DateTime VisitDate
        {
            get { return GetField<DateTime>(); }
            set { SetField(value); }
        }

        #region Special Properties To Guess Child Entity Ids

        #endregion

        #region Get All Relations
        /// <summary>
        /// Executes a request to retrieve all AccessPointRules.
        /// </summary>
        /// <param name="query">Optional query parameters</param>
        /// <returns>Returns an observable collection of IEntity</returns>
        public async Task<ObservableCollection<IEntity>> GetAccessPointRulesAsync(IQueryFilter query = null)
        {
            // Passes true as the third argument, as the interface module's device lookup does.
            var sResult = await GetGuidRelationAsync("AccessPointRules", "Id", true, query);
            return sResult;
        }

        /// <summary>
        /// Executes a request to retrieve all Usergroups.
        /// </summary>
        /// <param name="query">Optional query parameters</param>
        /// <returns>Returns an observable collection of IEntity</returns>
        public async Task<ObservableCollection<IEntity>> GetUsergroupsAsync(IQueryFilter query = null)
        {
            // The relation is named "Cardholdergroups" though the method says Usergroups; the
            // literal is what the service must recognise, so keep it when renaming the method.
            var sResult = await GetGuidRelationAsync("Cardholdergroups", "Id", false, query);
            return sResult;
        }

        /// <summary>
        /// Executes a request to retrieve all Credentials.
        /// </summary>
        /// <param name="query">Optional query parameters</param>
        /// <returns>Returns an observable collection of IEntity</returns>
        public async Task<ObservableCollection<IEntity>> GetCredentialsAsync(IQueryFilter query = null)
        {
            // Passes false as the third argument, as the group lookup does, unlike the access
            // point rule lookup.
            var sResult = await GetGuidRelationAsync("Credentials", "Id", false, query);
            return sResult;
        }

        #endregion

        #region Add New Relation
        #endregion

        #region Add New Data Relation
        #endregion

        #region Update Data Relation
        #endregion

        #region Remove Guid Relation
        #endregion

        #region Remove Data Relation

        /// <summary>
        /// Deletes the picture of the visitor.
        /// </summary>
        public async Task<IRestResponse> DeletePictureAsync()
        {
            // The response from the DELETE call is discarded and an OK response is built locally,
            // so the returned status never reflects what the service replied; failures surface
            // only if the awaited call throws.
            await UpdateDataRelation2Async<VisitorImage, IVisitorImage>("Picture", "DELETE");
            return new RestResponse(HttpStatusCode.OK);
        }
        #endregion

        #region Get Data Relation
        #endregion

        /// <summary>
        /// Gets the picture of the visitor.
        /// </summary>
        public Task<IVisitorImage> GetPictureAsync()
        {
            // Returns the task directly without awaiting, so exceptions surface to the caller when
            // it awaits rather than inside this method.
            return GetDataRelationAsync<VisitorImage, IVisitorImage>("Picture");
        }
        
        /// <summary>
        /// Sets the picture of the visitor.
        /// </summary>
        public Task<IVisitorImage> AddPictureAsync(IVisitorImage value)
        {
            // Sends the picture with POST; the false argument differs from the delete path, which
            // relies on the defaults, so keep both in step with UpdateDataRelation2Async's
            // parameter meaning when changing either.
            return UpdateDataRelation2Async<VisitorImage, IVisitorImage>("Picture", "POST", false, value);
        }
        #region Delete
        #endregion
    }
}
