// A stand-in for Xamarin.Essentials' Email on this machine: the composed message is written as
// a mail file (.eml) in the program's "Outbox" folder, for a mail program to send.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class EmailAttachment
    {
        public EmailAttachment(string fullPath)
        {
            FullPath = fullPath ?? throw new ArgumentNullException(nameof(fullPath));
        }

        public string FullPath { get; }
    }

    public class EmailMessage
    {
        public string Subject { get; set; }

        public string Body { get; set; }

        public List<string> To { get; set; } = new List<string>();

        public List<EmailAttachment> Attachments { get; set; } = new List<EmailAttachment>();
    }

    public static class Email
    {
        public static async Task ComposeAsync(EmailMessage message)
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));

            const string boundary = "----=part";
            var mail = new StringBuilder()
                .Append("To: ").Append(string.Join(", ", message.To ?? new List<string>())).Append("\r\n")
                .Append("Subject: ").Append(message.Subject).Append("\r\n")
                .Append("MIME-Version: 1.0\r\n")
                .Append($"Content-Type: multipart/mixed; boundary=\"{boundary}\"\r\n\r\n")
                .Append($"--{boundary}\r\nContent-Type: text/plain; charset=utf-8\r\n\r\n")
                .Append(message.Body).Append("\r\n");

            foreach (var attachment in message.Attachments ?? new List<EmailAttachment>())
            {
                // A missing file fails here, as the composer fails on it.
                var content = await File.ReadAllBytesAsync(attachment.FullPath);
                mail.Append($"--{boundary}\r\nContent-Type: application/octet-stream\r\n")
                    .Append($"Content-Disposition: attachment; filename=\"{Path.GetFileName(attachment.FullPath)}\"\r\n")
                    .Append("Content-Transfer-Encoding: base64\r\n\r\n")
                    .Append(Convert.ToBase64String(content, Base64FormattingOptions.InsertLineBreaks)).Append("\r\n");
            }
            mail.Append($"--{boundary}--\r\n");

            var folder = Directory.CreateDirectory(Path.Combine(FileSystem.AppDataDirectory, "Outbox")).FullName;
            // ComposeAsync ends once the file is written and shows nothing to the user, whereas
            // Xamarin.Essentials opens the platform's mail composer for the user to edit and send.
            await File.WriteAllTextAsync(Path.Combine(folder, $"{DateTime.Now:yyyyMMdd-HHmmss-fff}.eml"), mail.ToString());
        }
    }
}
