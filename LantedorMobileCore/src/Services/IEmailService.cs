using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Lantedor.Mobile.Core.Services
{
    /// <summary>
    /// FeatureNotSupported is reported when the device cannot send email.
    /// </summary>
    public enum EmailErrorType
    {
        FeatureNotSupported,
        Unknown
    }

    /// <summary>
    /// Failures are raised through EmailError and also show in the Boolean result.
    /// </summary>
    public interface IEmailService
    {
        event EventHandler<EmailErrorEventArgs> EmailError;

        /// <summary>
        /// Send an email
        /// </summary>
        /// <param name="subject">Email subject</param>
        /// <param name="body">Email body (can be html)</param>
        /// <param name="recipients">Recipients</param>
        Task<bool> SendEmail(string subject, string body, List<string> recipients);

        /// <summary>
        /// Send an email with attachments
        /// </summary>
        /// <param name="subject">Email subject</param>
        /// <param name="body">Email body (can be html)</param>
        /// <param name="recipients">Recipients</param>
        /// <param name="attachementFiles">Attachment files (files passed need to be on the accessible file system)</param>
        Task<bool> SendEmail(string subject, string body, List<string> recipients, List<string> attachementFiles);
    }
}
