using System.Threading.Tasks;

namespace Lantedor.Mobile.Application.Services
{
    /// <summary>
    /// This service is in charge of initializing notification. See interface for all available functions.
    /// </summary>
    public interface INotificationService
    {
        /// <summary>
        /// Tells if this service has sucessfully initialized.
        /// </summary>
        bool Enabled { get; }

        /// <summary>
        /// Enable or disable notification, it will asynchronously negotiate and register to push notification if needed. The result of the operation can be seen in Enabled Property.
        /// </summary>
        /// <param name="enable">Target state.</param>
        /// <returns>The task of performing the operation.</returns>
        Task<bool> EnableNotificationsAsync(bool enable);
    }
}
