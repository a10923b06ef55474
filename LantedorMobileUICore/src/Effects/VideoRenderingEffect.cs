/*
 * Uses attached properties to turn an Image into a video surface. Setting IsRendering to true
 * marks the image opaque and adds a VideoRenderingEffect, and setting it to false removes it.
 * CurrentFrame and OnFrameSizeChangedCommand have no change handlers and only store values on the
 * view. The platform effect is resolved by the name given to the base constructor.
 */
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Effects
{
    public class VideoRenderingEffect : RoutingEffect
    {
        public static readonly BindableProperty IsRenderingProperty =
          BindableProperty.CreateAttached("IsRendering", typeof(bool), typeof(VideoRenderingEffect), false, BindingMode.OneWay, propertyChanged: OnIsRenderingChanged);

        public static readonly BindableProperty CurrentFrameProperty =
          BindableProperty.CreateAttached("CurrentFrame", typeof(object), typeof(VideoRenderingEffect), default);

        public static readonly BindableProperty OnFrameSizeChangedCommandProperty =
          BindableProperty.CreateAttached("OnFrameSizeChangedCommand", typeof(ICommand), typeof(VideoRenderingEffect), default);

        public static object GetCurrentFrame(BindableObject view) => view.GetValue(CurrentFrameProperty);

        public static void SetCurrentFrame(BindableObject view, object value) => view.SetValue(CurrentFrameProperty, value);

        public static bool GetIsRendering(BindableObject view) => (bool)view.GetValue(IsRenderingProperty);

        public static void SetIsRendering(BindableObject view, bool value) => view.SetValue(IsRenderingProperty, value);

        public static ICommand GetOnFrameSizeChangedCommand(BindableObject view) => (ICommand)view.GetValue(OnFrameSizeChangedCommandProperty);

        public static void SetOnFrameSizeChangedCommand(BindableObject view, ICommand value) => view.SetValue(OnFrameSizeChangedCommandProperty, value);

        private static void OnIsRenderingChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Only Image views react; on any other bindable the property is stored but does
            // nothing.
            var view = bindable as Image;
            if (view == null) return;


            var isRendering = (bool)newValue;
            // Only the first existing effect is checked, so setting IsRendering to its current
            // state adds or removes nothing.
            var effect = view.Effects.OfType<VideoRenderingEffect>().FirstOrDefault();

            if (isRendering && effect == null)
            {
                // IsOpaque is set only when the effect is added and is not reset when it is
                // removed.
                view.IsOpaque = true;
                view.Effects.Add(new VideoRenderingEffect());
            }

            if (!isRendering && effect != null)
                view.Effects.Remove(effect);
        }

        public VideoRenderingEffect() : base("LantedorMobileUI.VideoRenderingEffect")
        {
        }
    }
}
