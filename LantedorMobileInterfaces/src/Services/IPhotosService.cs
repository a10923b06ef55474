/*
 * Saves an image to the photos album from an ImageSource or raw bytes, with title, message and
 * share text, returning success.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Lantedor.Mobile.Interfaces.Services
{
    public interface IPhotosService
    {
        Task<bool> SaveToPhotosAlbumAsync(ImageSource image, string contentTitle, string contentMessage, string shareText);
        Task<bool> SaveToPhotosAlbumAsync(byte[] bytes, string contentTitle, string contentMessage, string shareText);
    }
}
