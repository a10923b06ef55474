/*
 * Builds an Essentials EmailMessage from subject, body, recipients and optional attachment paths,
 * then opens the platform composer with it. Failures are never thrown to the caller. They are
 * reported through the EmailError event and a false result, so learning why a send failed needs
 * both the return value and a handler.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Lantedor.Mobile.Core.Services
{
    /// <summary>
    /// Composes e-mails with the device's mail client.
    /// </summary>
    /// <remarks>https://docs.microsoft.com/en-us/xamarin/essentials/email?tabs=android</remarks>
    class EmailService: IEmailService
    {
        #region Event Handling

        /// <summary>
        /// Raised synchronously inside SendEmail before it returns false; with no subscribers the
        /// exception is lost and only false remains.
        /// </summary>
        public event EventHandler<EmailErrorEventArgs> EmailError;
        #endregion

        #region Private Methods

        /// <summary>
        /// Helper method for handling the firing of EmailError events.
        /// </summary>
        /// <param name="e">The <see cref="EmailErrorEventArgs"/> instance containing the event data.</param>
        protected void OnEmailError(EmailErrorEventArgs e)
        {
            EmailError?.Invoke(this, e);
        }
        #endregion

        public async Task<bool> SendEmail(string subject, string body, List<string> recipients)
        {
            // Passing null attachments makes the overload below skip its attachment loop.
            return await SendEmail(subject, body, recipients, null);
        }
        public async Task<bool> SendEmail(string subject, string body, List<string> recipients, List<string> attachementFiles)
        { 
            try
            {
                var message = new EmailMessage
                {
                    Subject = subject,
                    Body = body,
                    To = recipients,                    
                };

                if (attachementFiles != null)
                {
                    foreach (string file in attachementFiles)
                    {
                        message.Attachments.Add(new EmailAttachment(file));
                    }
                }

                await Email.ComposeAsync(message);
                // True only means ComposeAsync finished without throwing, not that the user sent
                // the message.
                return true;
            }
            catch (FeatureNotSupportedException fbsEx)
            {
                // This catch must stay ahead of the general one, which reports every other
                // exception type as Unknown.
                OnEmailError(new EmailErrorEventArgs() { Error = EmailErrorType.FeatureNotSupported, Exception = fbsEx });
                return false;
            }
            catch (Exception ex)
            {
                OnEmailError(new EmailErrorEventArgs() { Error = EmailErrorType.Unknown, Exception = ex });
                return false;
            }
        }
    }

    /// <summary>
    /// Payload of EmailError: the error category and the exception that caused it.
    /// </summary>
    public class EmailErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Email error kind.
        /// </summary>
        public EmailErrorType Error { get; set; }
        
        /// <summary>
        /// Exception.
        /// </summary>
        public Exception Exception { get; set; }
    } 
}
