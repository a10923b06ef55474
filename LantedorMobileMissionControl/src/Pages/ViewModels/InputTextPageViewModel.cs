/*
 * Shows a prompt page that collects text and returns it to the page that opened it. The opener
 * passes an InputTextPageParameters.Parameters, whose TaskCompletionSource OnNavigatedTo stores;
 * OK completes it with Text and Cancel with an empty string, and each then navigates back. OK is
 * enabled only for non-empty Text, so an empty result marks a cancel.
 */
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.MissionControl.Pages.Views;

namespace Lantedor.Mobile.MissionControl.Pages.ViewModels
{
    public sealed class InputTextPageViewModel : PageViewModelBase
    {
        private string                    _description;
        private string                    _text;
        private string                    _okText;
        /// <summary>
        /// The opener supplies this, and both commands complete it, so OnNavigatedTo must set it
        /// before either command runs.
        /// </summary>
        private TaskCompletionSource<string> _taskCompletionSource;

        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        public string Text
        {
            get => _text;
            set => SetProperty(ref _text, value);
        }

        public string OkText
        {
            get => _okText;
            set => SetProperty(ref _okText, value);
        }

        public ActionCommand OkCommand { get; }
        public ActionCommand CancelCommand { get; }


        public InputTextPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            OkCommand = new ActionCommand(async () =>
            {
                // TrySetResult ignores a second completion, so a repeated tap does not throw.
                _taskCompletionSource.TrySetResult(Text);
                await navigationService.GoBackAsync();
            },
            () => !string.IsNullOrEmpty(Text))
            .ObservesProperty(() => Text);


            CancelCommand = new ActionCommand(async () =>
            {
                _taskCompletionSource.TrySetResult(string.Empty);
                await navigationService.GoBackAsync();
            });
        }


        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);

            // Any other parameter type leaves the texts and completion source unchanged.
            if (!(parameters is InputTextPageParameters.Parameters param))
                return;

            OkText = param.OkText;
            Description = param.Description;
            _taskCompletionSource = param.TaskCompletion;
        }
    }
}
