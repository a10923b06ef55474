namespace Lantedor.Mobile.Interfaces.Envelopes
{
    /// <summary>
    /// Interface for a notification envelope with video capabilities.
    /// </summary>
    public interface IVideoNotificationEnvelope : INotificationEnvelope
    {
        /// <summary>
        /// Pops up the video viewer with the video ready to play.
        /// </summary>
        void PlayVideo();
    }
}
