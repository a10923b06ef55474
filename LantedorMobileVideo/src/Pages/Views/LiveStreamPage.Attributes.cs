using Lantedor.Mobile.Video.Pages.ViewModels;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Windows.Controls.Controls;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Video.Pages.Views
{
    /// <summary>   A live stream page. </summary>
    [AttachedViewModel(typeof(LiveStreamPageViewModel))]
    [XamlFilePath("Pages/LiveStreamPage.xaml")]
    public partial class LiveStreamPage : ModalContentPage, IDestructible
    {
    }
}
