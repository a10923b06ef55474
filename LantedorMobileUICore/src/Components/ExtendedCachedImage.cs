/*
 * Subclasses the FFImageLoading cached image with an empty constructor and adds no members.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Components
{
    public class ExtendedCachedImage :CachedImage
    {
        public ExtendedCachedImage()
        {
        }
    }
}
