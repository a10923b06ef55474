using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.UI.Core.Video;
using Lantedor.Mobile.Windows.Controls.Interfaces;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.Interfaces.Models {
    /// <summary>
    /// The stream, stream info, time and selector sources are set separately; VideoData and state
    /// update only once the matching source is set.
    /// </summary>
    public interface IVideoPlayerModel : IModel, INotifyPropertyChanged, IDisposable {
        /// <summary>
        /// Gets a value indicating whether the stream is currently loading from the server.
        /// </summary>
        bool IsLoading { get; }

        /// <summary>
        /// Gets a boolean indicating which the watermark should be present or not.
        /// </summary>
        bool ShowWatermark { get; }
        
        /// <summary>
        /// The id of the thumbnail.
        /// </summary>
        Guid ThumbnailId { get; set; }

        /// <summary>
        /// The id of the entity used to generate the thumbnail.
        /// </summary>
        Guid ThumbnailSourceId { get; set; }

        /// <summary>
        /// Gets the current video data.
        /// </summary>
        IVideoData VideoData { get; }

        /// <summary>
        /// Gets the collection containing important information about the stream.
        /// </summary>
        IList<IInformationItem> StreamInformations { get; }

        /// <summary>
        /// Gets the watermark image.
        /// </summary>
        SKImageImageSource WatermarkImage { get; }

        /// <summary>
        /// Occurs when the <see cref="IVideoStream"/> provided through <see cref="SetStreamSource"/> loses it's current stream.
        /// </summary>
        event EventHandler StreamChanged;

        /// <summary>
        /// Manage the snapshot received from the lower layer.
        /// </summary>
        Task ProcessSnapshot(byte[] snapshot);

        /// <summary>
        /// Sets the size to request to the camera the transcoded images to.
        /// </summary>
        void SetRenderedSize(Size size);

        /// <summary>
        /// Sets the video stream source.
        /// </summary>
        void SetStreamSource(IVideoStream videoStream);

        /// <summary>
        /// Sets the stream information source.
        /// </summary>
        /// <param name="videoStreamInfo"></param>
        void SetStreamInfoSource(IVideoStreamInfo videoStreamInfo);
        
        /// <summary>
        /// Sets the video time source.
        /// </summary>
        void SetVideoTimeSource(IVideoTimeControl videoTime);

        /// <summary>
        /// Sets the video stream selector.
        /// </summary>
        void SetStreamSelector(IVideoStreamSelector videoStreamSelector);
    }
}
