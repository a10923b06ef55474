/*
 * A modal content page whose visual tree comes from its paired XAML.
 */
namespace Lantedor.Mobile.Maps.Pages.Views
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class MapFilterPage : Windows.Controls.Controls.ModalContentPage
    {
        public MapFilterPage()
        {
            // Builds the XAML-declared controls; named elements stay null before this call.
            InitializeComponent();
        }
    }
}
