/*
 * Pairs a Xamarin.Forms image source with a buffered image of the same datum visual, so each UI
 * consumer can pick the form it needs.
 */
using Lantedor.Resources;
using Xamarin.Forms;

namespace Lantedor.Mobile.Correlation.Common
{
    public sealed class DatumImageWrapper
    {
        public DatumImageWrapper(ImageSource imageSource, BufferedImage bufferedImage)
        {
            ImageSource = imageSource;
            BufferedImage = bufferedImage;
        }

        public ImageSource ImageSource { get; }

        public BufferedImage BufferedImage { get; }
    }
}
