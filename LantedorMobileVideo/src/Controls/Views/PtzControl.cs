using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.Video.Controls.ViewModels;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.Controls.Views
{
    /// <summary>
    /// The PTZ control of the video player, shown in PTZ mode: the pan and tilt buttons and the
    /// zoom buttons, each moving the camera while it is pressed and stopping it when released, and
    /// the button that leaves PTZ mode. Built in code, as the player's controls are.
    /// </summary>
    [AttachedViewModel(typeof(PtzControlViewModel))]
    public class PtzControl : ExtendedContentView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PtzControl"/> class.
        /// </summary>
        public PtzControl()
        {
            var panTiltButtons = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    CreatePtzButton("Left", PTZCommand.PanLeft, PTZCommand.StopPanTilt),
                    CreatePtzButton("Up", PTZCommand.TiltUp, PTZCommand.StopPanTilt),
                    CreatePtzButton("Down", PTZCommand.TiltDown, PTZCommand.StopPanTilt),
                    CreatePtzButton("Right", PTZCommand.PanRight, PTZCommand.StopPanTilt)
                }
            };
            panTiltButtons.SetBinding(IsVisibleProperty, nameof(PtzControlViewModel.CanUsePanTilt));

            var zoomButtons = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    CreatePtzButton("Zoom in", PTZCommand.ZoomIn, PTZCommand.StopZoom),
                    CreatePtzButton("Zoom out", PTZCommand.ZoomOut, PTZCommand.StopZoom)
                }
            };
            zoomButtons.SetBinding(IsVisibleProperty, nameof(PtzControlViewModel.CanUseZoom));

            var closeButton = new Button { Text = "Close" };
            closeButton.SetBinding(Button.CommandProperty, nameof(PtzControlViewModel.CloseCommand));

            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { panTiltButtons, zoomButtons, closeButton }
            };
            this.SetBinding(IsVisibleProperty, nameof(PtzControlViewModel.Show));
        }

        /// <summary>
        /// A button that sends the move to PTZControlCommand when pressed and the stop when
        /// released.
        /// </summary>
        private static Button CreatePtzButton(string text, PTZCommand move, PTZCommand stop)
        {
            var button = new Button { Text = text };
            button.Pressed += (sender, e) => ExecutePtzCommand(button, move);
            button.Released += (sender, e) => ExecutePtzCommand(button, stop);
            return button;
        }

        private static void ExecutePtzCommand(BindableObject button, PTZCommand command)
        {
            (button.BindingContext as PtzControlViewModel)?.PTZControlCommand.Execute(command);
        }
    }
}
