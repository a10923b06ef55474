using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Application.Pages.Settings.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutPage
    {
        /// <summary>
        /// Initializes a new instance of the AboutPage class.
        /// </summary>
        public AboutPage()
        {
            // Loads the compiled XAML layout; bindings resolve against the view model wired up by
            // AutowireViewModel.
            this.InitializeComponent();
        }
    }
}
