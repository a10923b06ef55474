/*
 * Hosts a master-detail frame whose side menu is built only after the view model reports its
 * modules as loaded. Menu selections then run the view model's navigate command, and navigating
 * away closes the menu. Showing or hiding the menu is forwarded to the menu's view model as
 * appearing or disappearing. Back presses are always reported as handled.
 */
using Lantedor.Mobile.Application.Pages.Menu.Views;
using Lantedor.Mobile.Application.Pages.ViewModels;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Mvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Application.Pages.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainFramePage : MasterDetailPage
    {
        public MainFramePage()
        {
            InitializeComponent();
            
            if (Device.RuntimePlatform == Device.iOS)  IsGestureEnabled = false;
            MasterBehavior = MasterBehavior.SplitOnLandscape;
            // This reads BindingContext right after InitializeComponent; if no
            // MainFramePageViewModel is set by then, no menu is ever built, because
            // OnBindingContextChanged does not call this.
            DelayInitializeMasterPage();
            IsPresentedChanged += OnIsPresentedChanged;
        }

        private void DelayInitializeMasterPage()
        {
            var viewModel = BindingContext as MainFramePageViewModel;
            if (viewModel != null)
            {
                // The handler is declared before it is assigned so the lambda can refer to itself
                // and unsubscribe.
                System.EventHandler onModulesLoaded = null;
                onModulesLoaded = (sender, args) =>
                {
                    var page = (SideMenuPage)viewModel.CreateSideMenuPage<SideMenuPage>();
                    page.Icon = (FileImageSource)"menu.png";
                    var behavior = new EventToCommandBehavior
                    {
                        EventName = "SelectionChanged",
                        EventArgsParameterPath = "SelectedItem",
                        Command = viewModel.NavigateToItemCommand
                    };
                    page.Behaviors.Add(behavior);
                    page.NavigatingAway += (o, eventArgs) => IsPresented = false;
                    Master = page;

                    // Unsubscribing stops a later ModulesLoaded event from building and assigning
                    // a second menu page.
                    viewModel.ModulesLoaded -= onModulesLoaded;
                };
                viewModel.ModulesLoaded += onModulesLoaded;
            }
        }

        private void OnIsPresentedChanged(object sender1, System.EventArgs eventArgs1)
        {
            // Master stays null until modules load, so menu toggles before then are ignored.
            var viewModel = (Master?.BindingContext) as PageViewModelBase;
            if (viewModel != null)
            {
                if(IsPresented) viewModel.OnAppearing();
                else viewModel.OnDisappearing();
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // The base result is passed to the app so it can decide about the next back exit;
            // returning true keeps the platform from handling the press itself.
            if (Xamarin.Forms.Application.Current is IBackButtonExitApp app) app.SetCancelNextBackExit(base.OnBackButtonPressed());
            else base.OnBackButtonPressed();
            return true;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            var viewModel = BindingContext as MainFramePageViewModel;
            if (viewModel != null)
            {
                viewModel.PageBehaviorFactory.ApplyNavigationPageBehaviors(_shadowNavigationPage);
            }
        }
    }
}
