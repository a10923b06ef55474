/*
 * View model for a page that shows one image full screen and allows landscape. After base
 * initialization, it copies the image and title from FullscreenImage.Parameters. Other parameter
 * types leave both unchanged, and exceptions are traced rather than rethrown. GoBackCommand leaves
 * the page through modal navigation.
 */
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using static Lantedor.Mobile.Interfaces.Pages;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Pages.ViewModels
{
    public sealed class FullscreenImagePageViewModel : PageViewModelBase
    {
        public ActionCommand GoBackCommand { get; set; }

        private ImageSource _image;
        public ImageSource Image
        {
            get => _image;
            set => SetProperty(ref _image, value);
        }

        public override bool SupportsLandscape => true;

        public FullscreenImagePageViewModel(INavigationService navigationService)
        : base(navigationService)
        {
            // The task from GoBackAsync is not awaited here; the command only starts the
            // navigation.
            GoBackCommand = new ActionCommand(() => NavigationService.GoBackAsync(useModalNavigation: true), light: true);
        }

        public override async Task InitializeAsync(NavigationParameters parameters)
        {
            await base.InitializeAsync(parameters);

            try
            {
                if (parameters is FullscreenImage.Parameters pageParameters)
                {
                    Image = pageParameters.Image;
                    Title = pageParameters.Title;
                }
            }
            catch (Exception e)
            {
                Application.Current.Trace("Could not navigate to FullscreenImage page", e);
            }
        }
    }
}
