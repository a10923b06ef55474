using Lantedor.Mobile.Windows.Controls.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Application.Pages.Login.Views
{
    /// <summary>
    /// The server selection page
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServerPage : OverlayPopupPage
    {
        /// <summary>
        /// Create a new <see cref="ServerPage" />
        /// </summary>
        public ServerPage()
        {
            // Loads the compiled XAML, which autowires the view model and builds the bindings;
            // nothing is bound before it runs.
            InitializeComponent();
        }
    }
}
