/*
 * Xamarin.Forms view code-behind, compiled from XAML and paired with CameraTileViewModel through
 * an attribute.
 */
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Video.Controls.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Video.Controls.Views
{
    [AttachedViewModel(typeof(CameraTileViewModel))]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CameraTile
    {
        public CameraTile()
        {
            // Builds the XAML-declared content, which must exist before any code uses named
            // elements.
            InitializeComponent();
        }
    }
}
