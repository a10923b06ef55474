/*
 * Code-behind for a XAML page that adds no behaviour beyond loading its markup.
 */
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.General.Pages.Views
{
    [XamlFilePath("Pages/MessagePage.xaml")]
    public partial class MessagePage : ExtendedContentPage
    {
        public MessagePage()
        {
            // Builds the controls declared in the XAML markup, so it must run before they are
            // used.
            InitializeComponent();
        }
    }
}
