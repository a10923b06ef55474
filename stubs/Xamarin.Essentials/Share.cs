// A stand-in for Xamarin.Essentials' Share on this machine: shared text is written to a file
// in the program's "Shared" folder, where another program can take it.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class ShareTextRequest
    {
        public string Title { get; set; }

        public string Subject { get; set; }

        public string Text { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));

            var folder = Directory.CreateDirectory(Path.Combine(FileSystem.AppDataDirectory, "Shared")).FullName;
            var path = Path.Combine(folder, $"{DateTime.Now:yyyyMMdd-HHmmss-fff}.txt");
            var header = string.IsNullOrEmpty(request.Subject) ? string.Empty : request.Subject + Environment.NewLine + Environment.NewLine;
            return File.WriteAllTextAsync(path, header + request.Text);
        }
    }
}
