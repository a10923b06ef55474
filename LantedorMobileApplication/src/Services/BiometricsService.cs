/*
 * Wraps the fingerprint plugin's device prompt. It reports whether the user turned biometrics on
 * in the persistent settings and whether the device offers them, and it runs one authentication.
 * While AuthenticateAsync awaits the prompt, IsPromptingForBiometrics is true, and afterwards
 * FallbackRequested tells whether the user chose the alternative.
 */
using System.Threading.Tasks;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Services;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;

namespace Lantedor.Mobile.Application.Services
{
    /// <summary>
    /// The device's fingerprint or face prompt, used when the user turned biometrics on.
    /// </summary>
    public sealed class BiometricsService : IBiometricsService
    {
        private readonly IPersistentSettingsService _persistentSettingsService;

        public BiometricsService(IPersistentSettingsService persistentSettingsService)
        {
            _persistentSettingsService = persistentSettingsService;
        }

        public bool BiometricsAreEnabled => _persistentSettingsService.UseBiometrics;

        public bool IsPromptingForBiometrics { get; private set; }

        public bool FallbackRequested { get; private set; }

        public Task<bool> IsAvailableAsync() => CrossFingerprint.Current.IsAvailableAsync();

        public async Task<FingerprintAuthenticationResult> AuthenticateAsync(string message = "", string reason = "", bool allowAlternativeAuthentication = true,
            AuthenticationRequestConfiguration overrideAuthenticationRequestConfiguration = null)
        {
            // An override configuration is used as given, so message, reason and
            // allowAlternativeAuthentication are ignored when one is passed.
            var configuration = overrideAuthenticationRequestConfiguration
                ?? new AuthenticationRequestConfiguration(message, reason) { AllowAlternativeAuthentication = allowAlternativeAuthentication };
            IsPromptingForBiometrics = true;
            try
            {
                var result = await CrossFingerprint.Current.AuthenticateAsync(configuration);
                // Recomputed after each completed prompt, so a later successful attempt clears it;
                // if the prompt throws, it keeps its previous value.
                FallbackRequested = result.Status == FingerprintAuthenticationResultStatus.FallbackRequested;
                return result;
            }
            finally
            {
                // The finally block keeps the flag from staying true when the prompt throws.
                IsPromptingForBiometrics = false;
            }
        }
    }
}
