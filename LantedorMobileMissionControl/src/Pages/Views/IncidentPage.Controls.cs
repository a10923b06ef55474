using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.Windows.Controls;
using Lantedor.Mobile.Windows.Controls.Widgets.Views;

namespace Lantedor.Mobile.MissionControl.Pages.Views
{
    // The named elements of the page, and what the incident row template reads.
    public partial class IncidentPage
    {
        private ExtendedContentPage ctl;
        private Drawer _drawer;
        private ExtendedListView _listView;

        private sealed partial class IncidentRowTemplateLoader
        {
            internal object[] parentValues;
            internal IncidentPage root;
        }
    }
}
