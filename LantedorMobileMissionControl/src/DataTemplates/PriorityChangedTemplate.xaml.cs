/*
 * Xamarin.Forms resource dictionary whose entries are declared in its paired XAML.
 */
namespace Lantedor.Mobile.MissionControl.DataTemplates {
    
    
    public partial class PriorityChangedTemplate : global::Xamarin.Forms.ResourceDictionary {
        
        public PriorityChangedTemplate() {
            // Loads the XAML-declared resources into this dictionary.
            this.InitializeComponent();
        }
    }
}
