using System;
using System.Threading.Tasks;

namespace Lantedor.Mobile.Video.Interfaces {
    public interface IVideoRecorder {
        /// <summary>
        /// Gets a boolean indicating if the user can manually record through a user command.
        /// </summary>
        /// <remarks>On some camera, the user cannot manually trigger a recording.
        /// The recording of the camera could only be set in SC Config or by another mechanism.
        /// This is why this method exists.
        /// </remarks>
        bool CanManuallyRecord { get; }

        /// <summary>
        /// Gets a boolean indicating if the entity is recording.
        /// </summary>
        bool IsRecording { get; }

        /// <summary>
        /// Raised with the new value of IsRecording.
        /// </summary>
        event EventHandler<bool> IsRecordingChanged;      

        /// <summary>
        /// Raised when <see cref="CanManuallyRecord"/> is changed.
        /// </summary>
        event EventHandler<bool> CanManuallyRecordChanged;


        /// <summary>
        /// Starts recording of the entity.
        /// </summary>
        Task StartRecordingAsync();

        /// <summary>
        /// Stops the recording of the entity.
        /// </summary>
        Task StopRecordingAsync();
    }
}
