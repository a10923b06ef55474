/*
 * Decides whether a server's TLS certificate is accepted, remembering the last certificate
 * reported for each normalized URL and pinning accepted thumbprints in persistent settings. The
 * security center client raises CertificateValidationRequested during a connection. The handler
 * stores the certificate and either accepts it for now, when DelayValidation is set, or validates
 * it at once and logs off on failure. AskForCertificateValidation later takes the stored
 * certificate for a URL and shows alerts or the untrusted-server page depending on the outcome. On
 * acceptance it saves the thumbprint, which later validations compare against.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Security;
using System.Threading.Tasks;
using Lantedor.Mobile.Application.Pages.Login.ViewModels;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Args;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Workspace.SecurityCenterClient;
using Lantedor.Mobile.Windows.Controls.Services;
using System.Text;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Mobile.Application.Services
{
    public sealed class CertificateValidatorService : ICertificateValidatorService
    {
        private readonly IPageDialogService _pageDialogService;
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        private readonly INavigationService _navigationService;
        private readonly IPersistentSettingsService _persistentSettingsService;

        /// <summary>
        /// When true, the client's validation callback accepts every certificate and the real
        /// decision waits until AskForCertificateValidation is called.
        /// </summary>
        public bool DelayValidation { get; set; }

        /// <summary>
        /// Latest certificate data per normalized server URL; a newer report for the same URL
        /// replaces the older one.
        /// </summary>
        public Dictionary<string, CertificateValidationData> Certificates { get; } =
            new Dictionary<string, CertificateValidationData>();

        public CertificateValidatorService(IWorkspaceSecurityCenterClient scClient,
                                           IPageDialogService pageDialogService,
                                           INavigationService navigationService,
                                           IPersistentSettingsService persistentSettingsService)
        {
            _workspaceSecurityCenterClient = scClient;
            _pageDialogService = pageDialogService;
            _navigationService = navigationService;
            _persistentSettingsService = persistentSettingsService;
            _workspaceSecurityCenterClient.CertificateValidationRequested += OnScClientOnCertificateValidationRequested;
        }

        /// <summary>
        /// Check if the certificate corresponding to cert data is valid.
        /// </summary>
        private ValidationOutcome ValidateCertificate(string serverUrl, CertificateValidationData certificateData)
        {
            // Checks run in order: validity period, then platform SSL errors, then the
            // trusted-root-only setting, then the pinned thumbprint; the first check that settles
            // the case decides the outcome.
            var storedInfo = _persistentSettingsService.ServerConnectionInfo;

            //Check the certificate expiry dates
            if (certificateData.EffectiveDate > DateTime.Now)
            {
                Xamarin.Forms.Application.Current.Trace("Debug", "Certificate validation callback details:", certificateData.ToString());
                // A certificate that is not yet valid and an expired one both give TimeNotValid;
                // the dialog later shows both dates.
                return ValidationOutcome.TimeNotValid;
            }

            if (certificateData.ExpirationDate <= DateTime.Now)
            {
                Xamarin.Forms.Application.Current.Trace("Debug", "Certificate validation callback details:", certificateData.ToString());
                return ValidationOutcome.TimeNotValid;
            }

            // A certificate without SSL policy errors is accepted regardless of any pinned
            // thumbprint for the server.
            if (certificateData.Errors == SslPolicyErrors.None)
                return ValidationOutcome.Ok;

            if (_persistentSettingsService.AllowTrustedRootCertificatesOnly && certificateData.Errors != SslPolicyErrors.None)
            {
                Xamarin.Forms.Application.Current.Trace("Debug", "Certificate validation callback details:", certificateData.ToString());
                return ValidationOutcome.NotRooted;
            }

            // A URL with no entry, or a null entry, counts as a new server and is accepted. A
            // stored thumbprint that differs, compared case-insensitively, needs the user's
            // permission.
            var isNewServer = !storedInfo.ContainsKey(serverUrl) || storedInfo[serverUrl] == null;

            if (isNewServer || !storedInfo[serverUrl].CertificateThumbprint.Equals(certificateData.Thumbprint, StringComparison.OrdinalIgnoreCase))
            {
                // If it's not the same certificate or a new server.
                if (!isNewServer)
                {
                    Xamarin.Forms.Application.Current.Trace("Debug", "Certificate validation callback details:", certificateData.ToString());
                    return ValidationOutcome.CertificateNeedsPermission;
                }

                Xamarin.Forms.Application.Current.Trace("Debug", "New server " + serverUrl + ", no saved certificate yet");
            }

            // Reached for a matching pinned thumbprint and for new servers.
            return ValidationOutcome.Ok;
        }

        private string GetHostFromUrl(string url)
        {
            // Throws UriFormatException for an invalid URL; DnsSafeHost gives just the host name
            // for display in dialogs.
            var validUri = new Uri(url);
            return validUri.DnsSafeHost;
        }

        private string NormalizeUrl(string url)
        {
            return url.ToLowerInvariant().Replace(":443/", "/");
        }

        /// <summary>
        /// Checks if the certificate received earlier is valid.
        /// </summary>
        public async Task<bool> AskForCertificateValidation(string serverUrl)
        {
            string readableUrl = GetHostFromUrl(serverUrl);
            string serverUrlInvariant = NormalizeUrl(serverUrl);

            // No certificate was reported for this URL, so it cannot be checked and the login is
            // refused.
            if (!Certificates.TryGetValue(serverUrlInvariant, out var certificateData))
            {
                var message =
                    string.Format(
                        ResourcesProvider.GetString("STR_NO_CERTIFICATE_RECEIVED"), readableUrl);
                var details = ResourcesProvider.GetString("STR_CERTIFICATE_NOT_TRUSTED");
                await _pageDialogService
                    .DisplayAlertAsync(message, details, ResourcesProvider.GetString("STR_CANCEL_LOGIN"));
                Xamarin.Forms.Application.Current.Trace("Information", "Could not connect: " + message, details + " - " + serverUrlInvariant);
                return false;
            }

            // Unlike the callback path, each failing outcome here is explained to the user in a
            // dialog before returning false.
            var outcome = ValidateCertificate(serverUrlInvariant, certificateData);

            if (outcome == ValidationOutcome.NotRooted)
            {
                string message = string.Format(ResourcesProvider.GetString("STR_CERTIFICATE_IDENTITY_NOT_TRUSTED"), readableUrl);
                string details = string.Format(ResourcesProvider.GetString("STR_CERTIFICATE_NOT_ISSUED_BY_TRUSTED"), Environment.NewLine, Environment.NewLine);
                await _pageDialogService.DisplayAlertAsync(message, details, ResourcesProvider.GetString("STR_CANCEL_LOGIN"));
                Xamarin.Forms.Application.Current.Trace("Information", "Could not connect: " + message, details);
                return false;
            }

            if (outcome == ValidationOutcome.TimeNotValid)
            {
                string message = string.Format(ResourcesProvider.GetString("STR_CERTIFICATE_IDENTITY_NOT_TRUSTED"), readableUrl);
                string details = string.Format(ResourcesProvider.GetString("STR_CERTIFICATE_EXPIRED"), Environment.NewLine, Environment.NewLine, certificateData.EffectiveDate, certificateData.ExpirationDate);
                await _pageDialogService.DisplayAlertAsync(message, details, ResourcesProvider.GetString("STR_CANCEL_LOGIN"));
                Xamarin.Forms.Application.Current.Trace("Information", "Could not connect: " + message, details);
                return false;
            }

            if (outcome == ValidationOutcome.CertificateNeedsPermission)
            {
                var untrustedServer = string.Format(ResourcesProvider.GetString("STR_CERTIFICATE_PROBLEM"), readableUrl);
                var param = new UntrustedServerPageParameters
                {
                    CertificateDetails = string.Format(ResourcesProvider.GetString("STR_CERTIFICATE_ISSUER_DETAILS"), certificateData.IssuerName, Environment.NewLine, Environment.NewLine, certificateData.EffectiveDate, certificateData.ExpirationDate, Environment.NewLine),
                    Title = string.Format(ResourcesProvider.GetString("STR_CERTIFICATE_CAUSED_BY_ATTACKER"), untrustedServer)
                };

                // Waits for the untrusted-server page to close and reads the user's choice from
                // its result; refusing ends the login without saving anything.
                var proceed = (await _navigationService.NavigateAsyncWithResult<bool>(Pages.Pages.UntrustedServer.Id, param)).Result;
                Xamarin.Forms.Application.Current.Trace("Information", $"{untrustedServer} Proceed = {proceed}");
                if (!proceed)
                {
                    return false;
                }
            }

            // Ok outcomes and approved certificates both reach here, so the thumbprint of the
            // certificate just used becomes the pinned one for this URL.
            var data = _persistentSettingsService.ServerConnectionInfo;
            // Removing before Add avoids the duplicate-key exception, and assigning the dictionary
            // back lets the settings setter store it.
            if (data.ContainsKey(serverUrlInvariant)) data.Remove(serverUrlInvariant);
            data.Add(serverUrlInvariant, new ServerConnectionInfo
            {
                CertificateThumbprint = certificateData.Thumbprint
            });

            _persistentSettingsService.ServerConnectionInfo = data;
            Xamarin.Forms.Application.Current.Trace("Debug", "Updated server certificate", serverUrlInvariant);
            return true;
        }

        /// <summary>
        /// Generic callback called when the the client receives a certificateValidation request from SC.
        /// </summary>
        private void OnScClientOnCertificateValidationRequested(object sender, ValidateCertificateEventArgs validateCertificateEventArgs)
        {
            // Normalized the same way as in AskForCertificateValidation so both paths use the same
            // dictionary key.
            var originalUrl = NormalizeUrl(validateCertificateEventArgs.ServerUrl);
            var certIssuer = validateCertificateEventArgs?.CertificateValidatationData?.Certificate?.IssuerName?.Name ?? "Unknown";
            Xamarin.Forms.Application.Current.TraceLocal("Information", $"Certificate validation requested for {originalUrl}", $" Certificate = {certIssuer}");
            if (!Certificates.ContainsKey(originalUrl))
            {
                Certificates.Add(originalUrl, validateCertificateEventArgs.CertificateValidatationData);
            }
            else
            {
                Certificates[originalUrl] = validateCertificateEventArgs.CertificateValidatationData;
            }

            // If delay, the certificate will be validated upon asking
            // for connection to the server.
            if (DelayValidation)
            {
            	// Accepting here lets the connection continue; AskForCertificateValidation must
            	// then be called to make the real decision.
            	validateCertificateEventArgs.IsValid = true;
            }
            else
            {
                // Helper method that validates the certificate.
                var validationOutcome = ValidateCertificate(originalUrl, validateCertificateEventArgs.CertificateValidatationData);

                // Any outcome other than Ok, including CertificateNeedsPermission, rejects the
                // certificate here because no dialog is shown on this path.
                validateCertificateEventArgs.IsValid = validationOutcome == ValidationOutcome.Ok;

                // If invalid, disconnect the rest client.
                if (validationOutcome != ValidationOutcome.Ok)
                {
                    if (_workspaceSecurityCenterClient.IsLoggedOn)
                    {
                        // The logoff is started without awaiting, since this event handler returns
                        // void and cannot await it.
                        _workspaceSecurityCenterClient.ManualLogoffAsync().FireAndForget();
                    }
                }
            }
        }
    }
}
