using Xamarin.Forms;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.General.Components.Widgets.ViewModels;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Windows.Controls.Widgets.Views;

namespace Lantedor.Mobile.General.Components.Widgets.Views
{
    /// <summary>
    /// Widget for alarm instance actions.
    /// </summary>
    [AttachedViewModel(typeof(AlarmInstanceActionsWidgetViewModel))]
    public partial class AlarmInstanceActionsWidget : Lantedor.Mobile.Windows.Controls.Widgets.Views.Widget
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmInstanceActionsWidget"/> class.
        /// </summary>
        public AlarmInstanceActionsWidget()
        {
            // Loads the XAML, which hides the whole quick-task section unless at least one action
            // applies.
            InitializeComponent();
        }

        /// <inheritdoc />
        public override bool PreSlide(DrawerState neededState)
        {
            // Forwards the drawer's slide request to the attached view model, whose answer is
            // returned unchanged to decide the slide.
            return ViewModel.PreSlide(neededState);
        }
    }
}
