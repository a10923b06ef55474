/*
 * Code-behind for a XAML resource dictionary whose entries InitializeComponent loads on
 * construction.
 */
using Xamarin.Forms;

namespace Lantedor.Mobile.MissionControl.DataTemplates {
    public partial class StateChangedTemplate : ResourceDictionary {
        
        public StateChangedTemplate() {
            InitializeComponent();
        }
    }
}
