/*
 * Presents a cardholder. Callers can set the name, contact details, access status and level,
 * activation and expiry settings, and antipassback exemption. The picture flag, visitor status and
 * last access details are read-only. Asynchronous calls load the credentials, with an optional
 * filter, and read, add or delete the picture.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The CardholderEntity entity as its callers see it.</summary>
    public interface ICardholderEntity : IEntity
    {
        int AccessPermissionLevel { get; set; }
        string AccessStatus { get; set; }
        DateTime ActivationDate { get; set; }
        bool AntipassbackExemption { get; set; }
        bool AntipassbackExemptionIsInherited { get; set; }
        string EmailAddress { get; set; }
        DateTime ExpirationDate { get; set; }
        int ExpirationDuration { get; set; }
        string ExpirationMode { get; set; }
        string FirstName { get; set; }
        bool HasPicture { get; }
        bool InheritAccessPermissionLevelFromGroup { get; set; }
        bool IsVisitor { get; }
        DateTime LastAccess { get; }
        /// <summary>
        /// Unlike the other last-access fields, this one is nullable, so callers must handle a
        /// missing value.
        /// </summary>
        bool? LastAccessGranted { get; }
        Guid LastAccessLocation { get; }
        string LastName { get; set; }
        string MobilePhoneNumber { get; set; }
        bool UseExtendedGrantTime { get; set; }
        Task<ObservableCollection<IEntity>> GetCredentialsAsync(IQueryFilter query = null);
        Task<IRestResponse> DeletePictureAsync();
        Task<ICardholderPicture> GetPictureAsync();
        Task<ICardholderPicture> AddPictureAsync(ICardholderPicture value);
    }
}
