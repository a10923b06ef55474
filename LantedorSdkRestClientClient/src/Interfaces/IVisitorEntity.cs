namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;
    using Lantedor.Sdk.Rest.Client.Attributes;

    /// <summary>
    /// An abstraction of a visitor entity.
    /// </summary>
    public interface IVisitorEntity : IEntity
    {
        /// <summary>
        /// Gets or sets the access permission level.
        /// </summary>
        [Field("AccessPermissionLevel")]
        int AccessPermissionLevel { get; set; }

        /// <summary>
        /// Gets or sets the access status.
        /// </summary>
        [Field("AccessStatus")]
        string AccessStatus { get; set; }

        /// <summary>
        /// Gets or sets the activation date.
        /// </summary>
        [Field("ActivationDate")]
        DateTime ActivationDate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the visitor is exempt from anti-passback rules.
        /// </summary>
        [Field("AntipassbackExemption")]
        bool AntipassbackExemption { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if the visitor anti-passback exemption is inherited from the group.
        /// </summary>
        [Field("AntipassbackExemptionIsInherited")]
        bool AntipassbackExemptionIsInherited { get; set; }

        /// <summary>
        /// Gets the checkin date.
        /// </summary>
        [Field("CheckinDate")]
        DateTime CheckinDate { get; }

        /// <summary>
        /// Gets the checkout date.
        /// </summary>
        [Field("CheckoutDate")]
        DateTime CheckoutDate { get; }

        /// <summary>
        /// Gets or sets the email address.
        /// </summary>
        [Field("EmailAddress")]
        string EmailAddress { get; set; }

        /// <summary>
        /// Gets or sets the GUID of the unit containing the escort role.
        /// </summary>
        [Field("Escort")]
        Guid Escort { get; set; }

        /// <summary>
        /// Gets or sets the GUID of the second unit containing the escort role.
        /// </summary>
        [Field("Escort2")]
        Guid Escort2 { get; set; }

        /// <summary>
        /// Gets or sets the expiration date.
        /// </summary>
        [Field("ExpirationDate")]
        DateTime ExpirationDate { get; set; }

        /// <summary>
        /// Gets or sets the number of days the visitor will be allowed to visit, counting from the check in date.
        /// </summary>
        [Field("ExpirationDuration")]
        int ExpirationDuration { get; set; }

        /// <summary>
        /// Gets or sets the way the visitor expiration date is calculated.
        /// </summary>
        [Field("ExpirationMode")]
        string ExpirationMode { get; set; }

        /// <summary>
        /// Gets or sets the first name.
        /// </summary>
        [Field("FirstName")]
        string FirstName { get; set; }

        /// <summary>
        /// Indicates if the visitor has a picture.
        /// </summary>
        [Field("HasPicture")]
        bool HasPicture { get; }

        /// <summary>
        /// Gets or sets a value indicating whether to inherit the access permission level from the entity's group.
        /// </summary>
        [Field("InheritAccessPermissionLevelFromGroup")]
        bool InheritAccessPermissionLevelFromGroup { get; set; }

        /// <summary>
        /// Gets a value indicating if the entity is archived.
        /// </summary>
        [Field("IsArchived")]
        bool IsArchived { get; }

        /// <summary>
        /// Gets a value indicating if the entity is a visitor.
        /// </summary>
        [Field("IsVisitor")]
        bool IsVisitor { get; }

        /// <summary>
        /// Gets the last access time.
        /// </summary>
        [Field("LastAccess")]
        DateTime LastAccess { get; }

        /// <summary>
        /// Gets a value indicating if the last access was granted.
        /// </summary>
        /// <returns>Null for never-used credentials.</returns>
        [Field("LastAccessGranted")]
        bool? LastAccessGranted { get; }

        /// <summary>
        /// Gets the GUID of the last access location.
        /// </summary>
        [Field("LastAccessLocation")]
        Guid LastAccessLocation { get; }

        /// <summary>
        /// Gets or sets the last name.
        /// </summary>
        [Field("LastName")]
        string LastName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the visitor requires an escort.
        /// </summary>
        [Field("MandatoryEscort")]
        bool MandatoryEscort { get; set; }

        /// <summary>
        /// Gets or sets the mobile phone number.
        /// </summary>
        [Field("MobilePhoneNumber")]
        string MobilePhoneNumber { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to use extended grant time for strike-operation.
        /// </summary>
        [Field("UseExtendedGrantTime")]
        bool UseExtendedGrantTime { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to validate escort rules for the entity.
        /// </summary>
        [Field("ValidateEscortRules")]
        bool ValidateEscortRules { set; }

        /// <summary>
        /// Gets or sets the visit date.
        /// </summary>
        [Field("VisitDate")]
        DateTime VisitDate { get; set; }
        
        /// <summary>
        /// Retrieves the access control rules of the Access Points on the path from the exit to the required Entry Access Point (including it).
        /// </summary>
        /// <param name="query">The query to add to the returned list.</param>
        /// <returns>The Access Control Rules of the desired Entry Access Point.</returns>
        Task<ObservableCollection<IEntity>> GetAccessPointRulesAsync(IQueryFilter query = null);

        /// <summary>
        /// Retrieves the User groups of the visitor.
        /// </summary>
        /// <param name="query">The query to add to the returned list.</param>
        /// <returns>The collection of all user groups.</returns>
        Task<ObservableCollection<IEntity>> GetUsergroupsAsync(IQueryFilter query = null);

        /// <summary>
        /// Retrieves the credentials of a visitor.
        /// </summary>
        /// <param name="query">The query to add to the returned list.</param>
        /// <returns>The collection of credentials associated to the visitor.</returns>
        Task<ObservableCollection<IEntity>> GetCredentialsAsync(IQueryFilter query = null);

        /// <summary>
        /// Deletes the visitor's picture.
        /// </summary>
        /// <returns>A rest response.</returns>
        Task<IRestResponse> DeletePictureAsync();

        /// <summary>
        /// Retrieves the visitor picture.
        /// </summary>
        /// <returns>The base64 representation of the visitor picture.</returns>
        Task<IVisitorImage> GetPictureAsync();

        /// <summary>
        /// Adds a picture to the visitor.
        /// </summary>
        /// <param name="value">The Visitor Image to add.</param>
        /// <returns>The URI to the new instance of the image.</returns>
        Task<IVisitorImage> AddPictureAsync(IVisitorImage value);
    }
}
