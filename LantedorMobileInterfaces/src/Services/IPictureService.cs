using System.Threading.Tasks;

namespace Lantedor.Mobile.Interfaces.Services
{
    /// <summary>
    ///     Service used to get a Picture.
    /// </summary>
    public interface IPictureService
    {
        /// <summary>
        /// Default capture method when none is given.
        /// </summary>
        CaptureMethod Method { get; set; }

        /// <summary>
        ///     Opens the device's default camera app to take a picture, or opens the device's default photo gallery
        ///     to select a picture.
        ///     The results will be post processed to 4:3 aspect ratio, 960x540 Resolution, 75% JPEG
        ///     compression with metadata such as exif and gps removed.
        /// </summary>
        /// <param name="method">The image source to use to capture an image.</param>
        /// <returns>A Task containing the image retrieved as a byte array.</returns>
        Task<byte[]> GetPictureAsync(CaptureMethod method);
    }
}
