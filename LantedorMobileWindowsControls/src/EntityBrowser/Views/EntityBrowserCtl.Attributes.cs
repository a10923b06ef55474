using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Windows.Controls.Controls;
using Lantedor.Mobile.Windows.Controls.EntityBrowser.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Windows.Controls.EntityBrowser.Views
{
    [AttachedViewModel(typeof(EntityBrowserCtlViewModel))]
    [XamlFilePath("EntityBrowser/EntityBrowserCtl.xaml")]
    public partial class EntityBrowserCtl  : UI.Core.Components.ExtendedContentView
    {
    }
}
