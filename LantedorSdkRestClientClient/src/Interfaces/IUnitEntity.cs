/*
 * A locatable unit entity with settable connection, identity and certificate properties and some
 * read-only capability properties. It has two async calls: one lists its devices, optionally
 * narrowed by a query filter, and one takes a target Guid and an optional cancellation token and
 * returns an IRestResponse.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The UnitEntity entity as its callers see it.</summary>
    public interface IUnitEntity : ILocatableEntity
    {
        /// <summary>
        /// CanReboot, IsUsingCertificate, PhysicalAddress, SupportOutputDeviceStates and TimeZone
        /// have only getters, so callers cannot set them through this interface.
        /// </summary>
        bool CanReboot { get; }
        Guid CertificateId { get; set; }
        string CertificateSigningRequestCommonName { get; set; }
        Guid ExtensionId { get; set; }
        string FirmwareVersion { get; set; }
        string IPAddress { get; set; }
        bool IsUsingCertificate { get; }
        string LoginPolicy { get; set; }
        string Manufacturer { get; set; }
        string Model { get; set; }
        string Password { get; set; }
        string PhysicalAddress { get; }
        string PlatformVersion { get; set; }
        int SecureCommandPort { get; set; }
        string SerialNumber { get; set; }
        bool SupportOutputDeviceStates { get; }
        bool SupportsCertificateManagement { get; set; }
        bool SupportServerControlledFirmwareUpgrade { get; set; }
        bool SupportsPasswordChange { get; set; }
        string TimeZone { get; }
        string Username { get; set; }
        Task<ObservableCollection<Client.Interfaces.IEntity>> GetDevicesAsync(IQueryFilter query = null);
        Task<IRestResponse> MoveUnitAsync(Guid id, CancellationToken? token = null);
    }
}
