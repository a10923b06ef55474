/*
 * Code-behind for a Xamarin.Forms page whose XAML markup is compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Windows.Controls.EntityBrowser.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MultiSelectionPage
    {
        #region Constructors

        public MultiSelectionPage()
        {
            // Builds the controls declared in XAML; named elements stay null until this runs.
            InitializeComponent();
        }
        #endregion
       }
}
