using System.Threading.Tasks;

namespace Lantedor.Mobile.Video.Interfaces {
    /// <summary>
    /// Generic interface to control Pan-Tilt-Zoom
    /// </summary>
    public interface IPTZControl {
        /// <summary>
        /// Handles the PTZ command.
        /// </summary>
        /// <param name="ptzCommand">The PTZ command.</param>
        /// <returns></returns>
        Task HandlePTZCommand(PTZCommand ptzCommand);

        /// <summary>
        /// Orders to move to preset.
        /// </summary>
        /// <param name="number">The number.</param>
        /// <returns></returns>
        Task GoToPreset(int number);
    }
}
