/*
 * Extends Prism's page dialog service with a text-input dialog handed to a native platform service
 * and with an action sheet built from command objects; the alert and action-sheet overrides defer
 * to the Prism base.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Interfaces.Services;
using Prism.Navigation;
using Prism.Services;

namespace Lantedor.Mobile.Core.Services
{
    public class PageDialogService : Prism.Services.PageDialogService, IPageDialogService
    {
        readonly INativePageDialogService _nativeService;

        public PageDialogService(IApplicationProvider applicationProvider, INativePageDialogService nativeService) : base(applicationProvider)
        {
            _nativeService = nativeService;
        }

        public Task<string> ShowInputDialog(string title, string text, string ok, string cancel)
        {
            // When no native service was injected this returns null instead of a task.
            return _nativeService?.ShowInputDialog(title, text, ok, cancel);
        }
        
        public override Task DisplayAlertAsync(string title, string message, string cancelButton) =>
            base.DisplayAlertAsync(title, message, cancelButton);

        public override Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons)
        {
            return base.DisplayActionSheetAsync(title, cancelButton, destroyButton, otherButtons);
        }

        /// <summary>
        /// Only commands whose CanExecute is true are listed, labelled by DisplayName. The tapped
        /// label runs the first command with that DisplayName, so with Save executable and Delete
        /// not, only Save is shown and tapping it executes Save. Cancel, destroy or dismissal
        /// normally match no command and run nothing.
        /// </summary>
        public async Task DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, IList<ExtendedCommand> commands)
        {
            string result = await base.DisplayActionSheetAsync(title, cancelButton, destroyButton, commands.Where(c => c.CanExecute()).Select(c => c.DisplayName).ToArray());
            commands.FirstOrDefault(c => c.DisplayName == result)?.Execute();
        }

        public override Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton) =>
            base.DisplayAlertAsync(title, message, acceptButton, cancelButton);
    }
}
