#region Using directives

using Lantedor.Mobile.Core;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.Windows.Controls.Widgets.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#endregion Using directives

namespace Lantedor.Mobile.AccessControl.Components.Widgets.Views
{
    /// <summary>
    /// Defines a widget displaying the history of a door.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DoorHistoryWidget : Widget
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DoorHistoryWidget"/> class.
        /// </summary>
        public DoorHistoryWidget()
        {
            // Loads the XAML content declared for this widget, which has only an empty layout in
            // its quick-task area.
            InitializeComponent();
        }
    }
}
