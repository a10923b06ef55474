using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Windows.Controls.Widgets.Views;
using Lantedor.Mobile.MissionControl.Widgets.ViewModels;
using Lantedor.Mobile.Interfaces.Data;

namespace Lantedor.Mobile.MissionControl.Widgets
{
    /// <summary>
    /// Incident Overview widget
    /// </summary>
    [AttachedViewModel(typeof(IncidentOverviewWidgetViewModel))]
    public partial class IncidentOverviewWidget : Widget
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IncidentOverviewWidget"/> class.
        /// </summary>
        public IncidentOverviewWidget()
        {
            // Creates QuickTaskContent from the XAML, which GetDesiredHeight reads.
            InitializeComponent();
        }

        /// <summary>
        /// Gets the desired height of the widget for a specific drawer state
        /// </summary>
        /// <param name="state">Drawer state for which to get the desired height</param>
        /// <returns>Desired height of the widget</returns>
        protected override double GetDesiredHeight(DrawerState state)
        {
            // The quick-task area adds to the base height in every drawer state. Before layout,
            // Xamarin.Forms reports Height as -1, so the result can be one below the base.
            return base.GetDesiredHeight(state) + QuickTaskContent.Height;
        }
    }
}
