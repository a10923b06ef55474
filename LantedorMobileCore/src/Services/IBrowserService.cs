/*
 * Opens a URI asynchronously through a browser.
 */
using System;
using System.Threading.Tasks;

namespace Lantedor.Mobile.Core.Services
{
    public interface IBrowserService
    {
        Task OpenUriAsync(Uri uri);
    }
}
