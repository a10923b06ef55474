/*
 * A value type that identifies a media player by camera, stream usage, video quality and frame
 * rate. Two PlayerIds are equal only when all four of these match.
 */
using System;
using Lantedor.Media.Gateway.Client.Common;
using Lantedor.Mobile.Interfaces.Data;

namespace Lantedor.Mobile.Video.Data
{
    /// <summary>
    /// Represents the identification of a media player.
    /// </summary>
    public struct PlayerId : IEquatable<PlayerId?>
    {
        #region Properties

        public Guid      Camera      { get; set; }
        /// <summary>
        /// Nullable, so a PlayerId created with default(PlayerId) has no stream usage. That value
        /// only matches another PlayerId whose stream usage is also null.
        /// </summary>
        public StreamUsage? StreamUsage { get; set; }
        public VideoQuality Quality     { get; set; }
        public double    FrameRate   { get; set; }

        #endregion Properties

        #region Constructors

        public PlayerId(Guid camera, StreamUsage usage, VideoQuality quality, double frameRate)
        {
            Camera      = camera;
            StreamUsage = usage;             
            Quality     = quality;
            FrameRate   = frameRate;
        }

        #endregion Constructors

        #region Implementation of IEquatable<PlayerId?>

        /// <summary>
        /// A null other returns false, because Camera is compared with a null Guid?. The frame rate
        /// is compared exactly, so 25.0 and 25.0001 count as different players.
        /// </summary>
        public bool Equals(PlayerId? other)
        {
            return Camera.Equals(other?.Camera)
                && (StreamUsage == other?.StreamUsage)
                && Quality == other?.Quality
                && FrameRate.Equals(other?.FrameRate);
        }

        #endregion Implementation of IEquatable<PlayerId?>
    }
}
