namespace Lantedor.Mobile.Maps.Pages.Views
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlFilePath("Pages/MapFilterPage.xaml")]
    public partial class MapFilterPage : Windows.Controls.Controls.ModalContentPage
    {
        public MapFilterPage()
        {
            InitializeComponent();
        }
    }
}
