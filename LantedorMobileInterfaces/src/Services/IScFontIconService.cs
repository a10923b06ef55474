/*
 * Renders an Icons value into a BufferedImage; font size defaults to 96.
 */
using Lantedor.Enums;
using Lantedor.Resources;

namespace Lantedor.Mobile.Interfaces.Services
{
    public interface IScFontIconService
    {
        BufferedImage GetBufferedImage(Icons icon, int fontSize = 96);
    }
}
