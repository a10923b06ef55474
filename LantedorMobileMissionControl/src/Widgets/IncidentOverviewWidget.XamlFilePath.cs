using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.MissionControl.Pages.ViewModels;
using Lantedor.Mobile.MissionControl.Widgets.ViewModels;
using Lantedor.Mobile.Windows.Controls.Data;
using Lantedor.Mobile.Windows.Controls.Widgets.Views;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.MissionControl.Widgets
{
    /// <summary>
    /// Incident overview widget xaml.cs
    /// </summary>
    /// <seealso cref="Widget" />
    [XamlFilePath("Widgets/IncidentOverviewWidget/IncidentOverviewWidget.xaml")]
    public partial class IncidentOverviewWidget : Widget
    {
    }
}
