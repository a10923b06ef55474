using Lantedor.Mobile.Windows.Controls.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Windows.Controls.EntityBrowser.Views
{
    /// <summary>
    /// View for base filters page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EntityBrowserFiltersPage : ModalContentPage
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public EntityBrowserFiltersPage()
        {
            // Builds the compiled XAML layout; its bindings are typed to
            // EntityBrowserFiltersPageViewModel, and no binding context is set here.
            InitializeComponent();
        }
    }
}
