// A stand-in for Prism.Forms on this machine: alerts and action sheets shown over the main page.
using System.Linq;
using System.Threading.Tasks;
using Prism.Common;

namespace Prism.Services
{
    public interface IPageDialogService
    {
        Task DisplayAlertAsync(string title, string message, string cancelButton);

        Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton);

        Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons);

        Task DisplayActionSheetAsync(string title, params IActionSheetButton[] buttons);
    }

    public class PageDialogService : IPageDialogService
    {
        private readonly IApplicationProvider _applicationProvider;

        public PageDialogService(IApplicationProvider applicationProvider)
        {
            _applicationProvider = applicationProvider;
        }

        public virtual Task DisplayAlertAsync(string title, string message, string cancelButton)
            => _applicationProvider.MainPage.DisplayAlert(title, message, cancelButton);

        public virtual Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton)
            => _applicationProvider.MainPage.DisplayAlert(title, message, acceptButton, cancelButton);

        public virtual Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons)
            => _applicationProvider.MainPage.DisplayActionSheet(title, cancelButton, destroyButton, otherButtons);

        /// <summary>
        /// Shows the buttons' texts and presses the button that was chosen.
        /// </summary>
        public virtual async Task DisplayActionSheetAsync(string title, params IActionSheetButton[] buttons)
        {
            // Prism throws an ArgumentException when buttons is null or holds only nulls; this
            // stub does not check, so a null array fails here and an all-null array shows a sheet
            // without buttons.
            var cancelButton = buttons.FirstOrDefault(b => b != null && b.IsCancel);
            var destroyButton = buttons.FirstOrDefault(b => b != null && b.IsDestroy);
            var otherButtons = buttons.Where(b => b != null && !b.IsCancel && !b.IsDestroy).ToList();

            var pressed = await DisplayActionSheetAsync(title, cancelButton?.Text, destroyButton?.Text, otherButtons.Select(b => b.Text).ToArray());
            buttons.FirstOrDefault(b => b != null && b.Text == pressed)?.PressButton();
        }
    }
}
