namespace Lantedor.Mobile.UI.Core.Video
{
    /// <summary>
    /// Defines common methods or properties for native video rendering.
    /// </summary>
    /// <remarks>
    /// This interface should be implemented to ensure code uniformity among all platforms (iOS, Android, UWP, etc.).
    /// </remarks>
    internal interface INativeVideoRenderer
    {
        /// <summary>
        /// Returns the current frame as image bytes.
        /// </summary>
        byte[] GetImageByteArray();

        void SetAspectRatio(double aspectRatio);
    }
}
