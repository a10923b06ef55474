using Lantedor.Mobile.Core.Commands;

namespace Lantedor.Mobile.Video.Interfaces.ViewModels {
    /// <summary>
    /// SeekCommand takes a nullable time, so a command with no time must be handled.
    /// </summary>
    public interface ICameraTileViewModel {
        /// <summary>
        /// Gets the play command.
        /// </summary>
        ActionCommand PlayCommand { get; }

        /// <summary>
        /// Gets the pause command
        /// </summary>
        ActionCommand PauseCommand { get; }

        /// <summary>
        /// Gets the resume command
        /// </summary>
        ActionCommand ResumeCommand { get; }

        /// <summary>
        /// Gets the seek command
        /// </summary>
        ActionCommand<System.DateTime?> SeekCommand { get; }
    }
}
