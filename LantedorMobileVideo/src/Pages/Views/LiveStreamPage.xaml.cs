/*
 * Lays out a modal live-stream page whose video view spans one grid row in portrait and two in
 * landscape. A display-info service is fetched through DependencyService, and its change event
 * drives the relayout. Destroy detaches that handler and marks the page destroyed.
 */
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Video.Pages.ViewModels;
using Lantedor.Mobile.Windows.Controls.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.Pages.Views
{
    [AttachedViewModel(typeof(LiveStreamPageViewModel))]
    public partial class LiveStreamPage : ModalContentPage, IDestructible, Prism.Navigation.IDestructible
    {
        private readonly IDeviceDisplayInfoService _deviceDisplayInfoService;

        public bool IsDestroyed { get; private set; }

        public LiveStreamPage()
        {
            InitializeComponent();

            _deviceDisplayInfoService = Xamarin.Forms.DependencyService.Get<IDeviceDisplayInfoService>();
            // The service's event keeps a reference to this page until Destroy removes the
            // handler.
            _deviceDisplayInfoService.DisplayInfoChanged += OnDeviceDisplayInfoChanged;
        }

        private void RefreshLayout(DisplayInfo displayInfo)
        {
            // Any orientation other than portrait or landscape leaves the current row span
            // unchanged.
            if (displayInfo.Orientation == DisplayOrientation.Portrait)
            {
                _videoView.SetValue(Grid.RowSpanProperty, 1);
            }
            else if (displayInfo.Orientation == DisplayOrientation.Landscape)
            {
                _videoView.SetValue(Grid.RowSpanProperty, 2);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        private void OnDeviceDisplayInfoChanged(object sender, DisplayInfo displayInfo)
        {
            RefreshLayout(displayInfo);
        }

        public void Destroy()
        {
            _deviceDisplayInfoService.DisplayInfoChanged -= OnDeviceDisplayInfoChanged;
            // Callers can read this flag to tell that the handler is already detached.
            IsDestroyed = true;
        }
    }
}
