namespace Lantedor.Mobile.Video.Interfaces.ViewModels
{
    using System;
    using Lantedor.Mobile.Core.Navigation;
    using Lantedor.Mobile.Core.Mvvm;

    /// <summary>
    /// An interface for the video player view loader view model.
    /// </summary>
    public interface IVideoPlayerViewModel : IViewModel
    {
        /// <summary>
        /// The ID of the video panel thumbnail.
        /// </summary>
        Guid ThumbnailId { get; set; }

        /// <summary>
        /// The ID of the video panel source.
        /// </summary>
        Guid ThumbnailSourceId { get; set; }

        /// <summary>
        /// Renders a video feed.
        /// </summary>
        /// <param name="videoFeed">The new video feed to render.</param>
        void RenderVideoFeed(IVideoFeed videoFeed);

        /// <summary>
        /// Sets the stream info visibility.
        /// </summary>
        /// <param name="showStreamInfo">Show the stram details or not.</param>
        void SetStreamInfoVisibility(bool showStreamInfo);

        /// <summary>
        /// Save the vide feed snapshot.
        /// </summary>
        void SaveSnapshot();

        /// <summary>
        /// Toggles the stream info.
        /// </summary>
        void ToggleStreamInfoVisibility();

        /// <summary>
        /// Value indicating whether a panel is zoomable or not.
        /// </summary>
        bool IsZoomable { get; set; }
    }
}
