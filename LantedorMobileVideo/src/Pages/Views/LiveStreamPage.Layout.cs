/*
 * Builds the live stream page in code: a grid stacks the video image, recording status, stats,
 * error text, settings pickers and control buttons, each bound by property name to the page's
 * binding context. Frame bytes become image sources through a nested converter. Pickers bind their
 * selection through a helper that unbinds and rebinds it when their list changes.
 */
using System;
using System.Globalization;
using System.IO;


using Lantedor.Media.Gateway.Client;
using Lantedor.Mobile.Core.Helpers;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.UI.Core.Converters;
using Lantedor.Mobile.Video.Pages.ViewModels;
using Lantedor.Mobile.Windows.Controls.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Video.Pages.Views
{
    public partial class LiveStreamPage : ModalContentPage, IDestructible, Prism.Navigation.IDestructible
    {
        private Image _videoView;

        private void InitializeComponent()
        {
            var settingsButton = new Button();
            settingsButton.SetBinding(Button.CommandProperty, "CameraSettingsCommand");

            var doneButton = new Button();
            doneButton.SetBinding(Button.CommandProperty, "DoneCommand");

            _videoView = new Image { Aspect = Aspect.AspectFit };
            _videoView.SetBinding(Image.SourceProperty, "VideoSource.CurrentFrame", BindingMode.OneWay, new FrameToImageSourceConverter());

            var recordingIndicator = new BoxView { Color = Color.Red, WidthRequest = 12, HeightRequest = 12 };
            recordingIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsRecording", BindingMode.OneWay);

            var elapsedLabel = new Label();
            elapsedLabel.SetBinding(VisualElement.IsVisibleProperty, "IsRecording");
            elapsedLabel.SetBinding(Label.TextProperty, "RecordingTimeElapsed");

            var maxLabel = new Label();
            maxLabel.SetBinding(Label.TextProperty, "MaxRecordingTime");
            maxLabel.SetBinding(VisualElement.IsVisibleProperty, "IsRecording");

            var errorLabel = new Label { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
            errorLabel.SetBinding(Label.TextProperty, "Error");
            var errorTrigger = new DataTrigger(typeof(Label)) { Binding = new Binding("Error"), Value = null };
            errorTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            errorLabel.Triggers.Add(errorTrigger);

            var flashlightButton = new Button();
            flashlightButton.SetBinding(VisualElement.IsVisibleProperty, "SupportsFlashlight");
            flashlightButton.SetBinding(Button.CommandProperty, "ToggleFlashlightCommand");

            var recordButton = new Button();
            recordButton.SetBinding(VisualElement.IsEnabledProperty, "CanRecord");
            recordButton.SetBinding(Button.CommandProperty, "ToggleRecordingCommand");
            var recordingTrigger = new DataTrigger(typeof(Button)) { Binding = new Binding("IsRecording"), Value = true };
            recordingTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Red });
            recordButton.Triggers.Add(recordingTrigger);

            var switchCameraButton = new Button();
            switchCameraButton.SetBinding(VisualElement.IsVisibleProperty, "SupportsSwitchCameras");
            switchCameraButton.SetBinding(Button.CommandProperty, "SwitchCameraCommand");

            var resolutionPicker = new Picker();
            resolutionPicker.SetBinding(Picker.ItemsSourceProperty, "SupportedResolutionsByAspectRatio");
            BindSelectedItem(resolutionPicker, "Resolution");

            var aspectRatioPicker = new Picker();
            aspectRatioPicker.SetBinding(Picker.ItemsSourceProperty, "SupportedAspectRatios");
            // The list holds the ratios' descriptions ("4:3"), the value is the enum.
            BindSelectedItem(aspectRatioPicker, "AspectRatio", new EnumToStringConverter { ConvertBackUsingDescriptionAttribute = true });

            var frameRatePicker = new Picker();
            frameRatePicker.SetBinding(Picker.ItemsSourceProperty, "SupportedFrameRates");
            BindSelectedItem(frameRatePicker, "FrameRate");

            var statsSwitch = new Switch();
            statsSwitch.SetBinding(Switch.IsToggledProperty, "ShowStats");

            var settingsPanel = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Children = { resolutionPicker, aspectRatioPicker, frameRatePicker, statsSwitch }
            };
            settingsPanel.SetBinding(VisualElement.IsVisibleProperty, "ShowCameraSettings");

            var statsResolutionLabel = new Label();
            statsResolutionLabel.SetBinding(Label.TextProperty, "VideoStats.Resolution");

            var statsFormatLabel = new Label();
            statsFormatLabel.SetBinding(Label.TextProperty, "VideoStats.Format");

            var statsFrameRateLabel = new Label();
            statsFrameRateLabel.SetBinding(Label.TextProperty, "VideoStats.FrameRate");

            var statsPanel = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                Children = { statsResolutionLabel, statsFormatLabel, statsFrameRateLabel }
            };
            statsPanel.SetBinding(VisualElement.IsVisibleProperty, "ShowStats");

            var recordingPanel = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                Children = { recordingIndicator, elapsedLabel, maxLabel }
            };

            var controlsPanel = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End,
                Children = { flashlightButton, recordButton, switchCameraButton, settingsButton, doneButton }
            };

            var grid = new Grid();
            grid.Children.Add(_videoView);
            grid.Children.Add(recordingPanel);
            grid.Children.Add(statsPanel);
            grid.Children.Add(errorLabel);
            grid.Children.Add(settingsPanel);
            grid.Children.Add(controlsPanel);

            Content = grid;
        }

        /// <summary>
        /// A picker drops its choice when its list is replaced, after telling of the new list, so
        /// the value is unbound while the list changes and bound again once the picker holds it,
        /// to show the current value in the new list.
        /// </summary>
        private static void BindSelectedItem(Picker picker, string path, IValueConverter converter = null)
        {
            picker.SetBinding(Picker.SelectedItemProperty, path, BindingMode.TwoWay, converter);
            picker.PropertyChanging += (sender, e) =>
            {
                // Unbinding first keeps the picker's cleared choice from being written back to the
                // view model through the two-way binding.
                if (e.PropertyName == Picker.ItemsSourceProperty.PropertyName)
                    picker.RemoveBinding(Picker.SelectedItemProperty);
            };
            picker.PropertyChanged += (sender, e) =>
            {
                // The zero-interval timer defers the rebind to a later main-thread pass, and
                // returning false makes it run once.
                if (e.PropertyName == Picker.ItemsSourceProperty.PropertyName)
                    Device.StartTimer(TimeSpan.Zero, () => { picker.SetBinding(Picker.SelectedItemProperty, path, BindingMode.TwoWay, converter); return false; });
            };
        }

        private sealed class FrameToImageSourceConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                var frame = value as byte[];
                // Anything other than a byte array yields no image.
                return frame == null ? null : ImageSource.FromStream(() => new MemoryStream(frame));
            }

            /// <summary>
            /// The frame binding is one-way, so nothing is converted back.
            /// </summary>
            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }
    }
}
