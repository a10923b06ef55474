using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.UI.Core.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.General.Pages.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Pages/MessagePage.xaml")]
    public partial class MessagePage : ExtendedContentPage
    {
    }
}
