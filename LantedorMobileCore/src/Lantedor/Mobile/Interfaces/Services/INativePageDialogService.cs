/*
 * Asynchronous input dialog that returns the text entered.
 */
using System.Threading.Tasks;

namespace Lantedor.Mobile.Interfaces.Services
{
    public interface INativePageDialogService
    {
        Task<string> ShowInputDialog(string title, string text, string ok, string cancel);
    }
}
