namespace Lantedor.Mobile.Interfaces.Services
{
    /// <summary>
    ///     The image source to use to capture an image with the PictureService.
    /// </summary>
    /// <seealso cref="IPictureService.GetPictureAsync"/>
    public enum CaptureMethod
    {
        /// <summary>
        /// Pick an existing image from the device photo library.
        /// </summary>
        LIBRARY,
        /// <summary>
        /// Take a new photo with the device camera.
        /// </summary>
        CAMERA,
        /// <summary>
        /// Let the user choose between library and camera.
        /// </summary>
        CHOICE
    }
}
