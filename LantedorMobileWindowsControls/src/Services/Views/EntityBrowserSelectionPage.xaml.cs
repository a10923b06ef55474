/*
 * Code-behind whose constructor only loads the page's layout from its paired XAML markup.
 */
namespace Lantedor.Mobile.Windows.Controls.Services.Views {
    public partial class EntityBrowserSelectionPage : global::Lantedor.Mobile.UI.Core.Components.ExtendedContentPage {
        
        public EntityBrowserSelectionPage() {
            // Builds the controls declared in the XAML before the page is used.
            this.InitializeComponent();
        }
    }
}
