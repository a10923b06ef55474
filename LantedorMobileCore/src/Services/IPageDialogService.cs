using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Commands;

namespace Lantedor.Mobile.Core.Services
{
    /// <summary>
    /// Defines methods for displaying message boxes.
    /// </summary>
    public interface IPageDialogService : Prism.Services.IPageDialogService
    {
        /// <summary>
        /// Returns the entered text; a cancel can end the task as cancelled, which AppCenterHelper
        /// reads as DontSend.
        /// </summary>
        Task<string> ShowInputDialog(string title, string text, string ok, string cancel);

        /// <summary>
        /// To show an action sheet
        /// </summary>
        /// <param name="title">Title of the action sheet</param>
        /// <param name="cancelButton">The text on the cancel button. Sending null will use the system default</param>
        /// <param name="destroyButton">The text on the destroy button. Sending null will use the system default</param>
        /// <param name="commands">Contains the buttons to add to the action sheet</param>
        Task DisplayActionSheetAsync(string title, string cancelButton, string destroyButton,
            IList<ExtendedCommand> commands);
    }
}
