// A stand-in for the phone's document viewer on this machine: the file it is asked to show and
// its title are a line on the screen.
using Lantedor.Mobile.Interfaces.Services;

namespace AndroidHost
{
    public sealed class DocumentViewer : IDocumentService
    {
        public void DocumentService(string file, string title) => MainActivity.Current?.Screen.WriteLine($"document: {file} | {title}");
    }
}
