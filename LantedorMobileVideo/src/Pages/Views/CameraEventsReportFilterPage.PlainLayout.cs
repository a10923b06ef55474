/*
 * Builds the filter page's controls in code and stacks them vertically, with a Cancel/Done row on
 * top and a Reset button at the bottom. Each command, button text and input value is bound by name
 * (via nameof) to a CameraEventsReportFilterPageViewModel member, so the bindings resolve against
 * the page's current BindingContext. BuildLayout only wires up the controls; selection, reset and
 * message handling happen in the bound commands and properties.
 */
using Lantedor.Mobile.Video.Pages.ViewModels;
using Lantedor.Mobile.Windows.Controls.Controls;
using System.ComponentModel;

using Xamarin.Forms;

namespace Lantedor.Mobile.Video.Pages.Views
{
    public sealed partial class CameraEventsReportFilterPage : ModalContentPage
    {
        private void BuildLayout()
        {
            var cancelButton = new Button { Text = "Cancel" };
            cancelButton.SetBinding(Button.CommandProperty, nameof(CameraEventsReportFilterPageViewModel.CancelCommand));

            var doneButton = new Button { Text = "Done" };
            doneButton.SetBinding(Button.CommandProperty, nameof(CameraEventsReportFilterPageViewModel.DoneCommand));

            // Done is disabled while SelectedCameras.Count equals 0, so a filter with no cameras
            // cannot be confirmed. Once the count becomes non-zero, the trigger's setter is undone
            // and IsEnabled goes back to its usual value.
            var noCamerasTrigger = new DataTrigger(typeof(Button))
            {
                Binding = new Binding(nameof(CameraEventsReportFilterPageViewModel.SelectedCameras) + ".Count"),
                Value = 0
            };
            noCamerasTrigger.Setters.Add(new Setter { Property = IsEnabledProperty, Value = false });
            doneButton.Triggers.Add(noCamerasTrigger);

            // Two star-width columns split the header evenly, with Cancel in column 0 and Done in
            // column 1, both in row 0.
            var header = new Grid();
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            header.Children.Add(cancelButton, 0, 0);
            header.Children.Add(doneButton, 1, 0);

            var selectEventsButton = new Button();
            selectEventsButton.SetBinding(Button.CommandProperty, nameof(CameraEventsReportFilterPageViewModel.SelectEventsCommand));
            selectEventsButton.SetBinding(Button.TextProperty, nameof(CameraEventsReportFilterPageViewModel.SelectedEventsText));

            var selectCamerasButton = new Button();
            selectCamerasButton.SetBinding(Button.CommandProperty, nameof(CameraEventsReportFilterPageViewModel.SelectCamerasCommand));
            selectCamerasButton.SetBinding(Button.TextProperty, nameof(CameraEventsReportFilterPageViewModel.SelectedCamerasText));

            // The switch writes CanEnterMessage back two-way, and the editor reads it one-way for
            // IsEnabled, so toggling the switch turns message entry on or off.
            var messageSwitch = new Switch();
            messageSwitch.SetBinding(Switch.IsToggledProperty, nameof(CameraEventsReportFilterPageViewModel.CanEnterMessage), BindingMode.TwoWay);

            var messageEditor = new Editor();
            messageEditor.SetBinding(Editor.TextProperty, nameof(CameraEventsReportFilterPageViewModel.Message), BindingMode.TwoWay);
            messageEditor.SetBinding(IsEnabledProperty, nameof(CameraEventsReportFilterPageViewModel.CanEnterMessage));

            var resetButton = new Button { Text = "Reset" };
            resetButton.SetBinding(Button.CommandProperty, nameof(CameraEventsReportFilterPageViewModel.ResetDefaultCommand));

            // Children appear on screen top to bottom in this order.
            Content = new StackLayout
            {
                Children =
                {
                    header,
                    selectEventsButton,
                    selectCamerasButton,
                    messageSwitch,
                    messageEditor,
                    resetButton
                }
            };
        }
    }
}
