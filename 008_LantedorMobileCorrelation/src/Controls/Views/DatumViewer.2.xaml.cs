using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.Correlation.Controls.ViewModels;
using Xamarin.Forms;
using Lantedor.Mobile.Core.Mvvm;

namespace Lantedor.Mobile.Correlation.Controls.Views
{
    public partial class DatumViewer : ExtendedContentView
    {
    }
}
