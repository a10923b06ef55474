/*
 * Keeps certificate validation data keyed by string and asks, per server URL, for validation,
 * returning a bool; DelayValidation is a settable switch.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Connection;

namespace Lantedor.Mobile.Interfaces.Services
{
    public interface ICertificateValidatorService
    {
        bool DelayValidation { get; set; }
        Dictionary<string, CertificateValidationData> Certificates { get; }
        Task<bool> AskForCertificateValidation(string serverUrl);
    }
}
