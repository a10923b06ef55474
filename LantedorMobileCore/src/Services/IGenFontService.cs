/*
 * Opens a stream over a font resource for the caller to read.
 */
using System.IO;

namespace Lantedor.Mobile.Core.Services
{
    public interface IGenFontService
    {
        Stream LoadFontResourceStream();
    }
}
