/*
 * Single method, DocumentService, taking a file string and a title string.
 */
namespace Lantedor.Mobile.Interfaces.Services
{
    public interface IDocumentService
    {
        void DocumentService(string file, string title);
    }
}
