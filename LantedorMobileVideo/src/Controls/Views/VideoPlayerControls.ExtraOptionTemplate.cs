/*
 * Builds the template for extra player options: each option becomes a centered button bound to the
 * option's command, enabled state, visibility and icon text, styled from this control's or the
 * application's resources.
 */
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.Video.Controls.ViewModels;
using Lantedor.Mobile.Video.Interfaces.ViewModels;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.Controls.Views
{
    [AttachedViewModelAttribute(typeof(VideoPlayerControlsViewModel))]
    public partial class VideoPlayerControls : ExtendedContentView
    {
        private DataTemplate CreateExtraOptionTemplate()
        {
            // The factory runs per item, giving each option its own button.
            return new DataTemplate(() =>
            {
                var button = new Button();
                button.SetBinding(Button.CommandProperty, nameof(IVideoPlayerExtraOptions.Command));
                button.HorizontalOptions = LayoutOptions.CenterAndExpand;
                button.SetBinding(VisualElement.IsEnabledProperty, nameof(IVideoPlayerExtraOptions.CanUse));
                button.SetBinding(VisualElement.IsVisibleProperty, nameof(IVideoPlayerExtraOptions.ShowAsControl));
                button.Style = FindStyle("ControlStyle");
                button.SetBinding(Button.TextProperty, nameof(IVideoPlayerExtraOptions.Icon));
                return button;
            });
        }

        private Style FindStyle(string key)
        {
            // Local resources win; a non-Style value under the key returns null without trying the
            // application resources.
            if (Resources != null && Resources.TryGetValue(key, out var local))
                return local as Style;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var global))
                return global as Style;
            // A missing key leaves the button with no explicit style.
            return null;
        }
    }
}
