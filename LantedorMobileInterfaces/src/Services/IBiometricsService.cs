using Plugin.Fingerprint.Abstractions;
using System.Threading.Tasks;

namespace Lantedor.Mobile.Interfaces.Services
{
    /// <summary>
    /// Wraps the OS fingerprint or face prompt through Plugin.Fingerprint, keeping track of prompt
    /// and fallback state.
    /// </summary>
    public interface IBiometricsService
    {
        /// <summary>
        /// True if user has biometric authentication enabled.
        /// </summary>
        bool BiometricsAreEnabled { get; }

        /// <summary>
        /// True if we are currently showing the OS biometric authentication prompt.
        /// </summary>
        bool IsPromptingForBiometrics { get; }

        /// <summary>
        /// True if the user attempted biometric authentication but failed and the user requested a fallback to password.
        /// </summary>
        bool FallbackRequested { get; }

        /// <summary>
        /// Returns true if biometric authentication is available on the device.
        /// </summary>
        Task<bool> IsAvailableAsync();

        /// <summary>
        /// Prompts the user for biometric authentication and returns the result.
        /// </summary>
        /// <param name="message">Message to show in the OS prompt.</param>
        /// <param name="reason">Reason to show in the OS prompt.</param>
        /// <param name="allowAlternativeAuthentication">Allow the user to fallback to password authentication.</param>
        /// <returns>Returns the result of the authentication attempt.</returns>
        Task<FingerprintAuthenticationResult> AuthenticateAsync(string message = "",
            string reason = "", bool allowAlternativeAuthentication = true,
            AuthenticationRequestConfiguration overrideAuthenticationRequestConfiguration = null);
    }
}
