/*
 * Turns a layout headless through Xamarin.Forms CompressedLayout when the behavior attaches, and
 * turns headless back off as soon as the layout needs its own renderer. It watches the layout's
 * PropertyChanged for the names in _visibleProperties and, through reflection, the private gesture
 * recognizer collection. A matching property change, or gesture recognizers being present, calls
 * SetCompressedLayoutValue with false. The IsCompressed attached property feeds the same method
 * from XAML. A static counter shared by all instances tracks the switches for logging.
 */
namespace Lantedor.Mobile.UI.Core.Behaviors
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using Lantedor.Mobile.Core;
    using Lantedor.Mobile.Core.Mvvm;
    using Xamarin.Forms;

    public class CompressedLayoutBehavior : BehaviorBase<Layout>
    {
        public static readonly BindableProperty IsCompressedProperty = BindableProperty.CreateAttached("IsCompressed", typeof(bool), typeof(CompressedLayoutBehavior), true, propertyChanged: OnIsCompressedPropertyChanged);
        private static int _compressedLayoutCount;
        /// <summary>
        /// Properties whose effects are drawn by the layout's own native view, which a headless
        /// layout does not get, so a change to any of them ends compression.
        /// </summary>
        private static readonly List<string> _visibleProperties;
        private bool _isSubscribedToLayout;

        static CompressedLayoutBehavior()
        {
            _visibleProperties = new List<string> {
                "BackgroundColor",
                "IsVisible",
                "Rotation",
                "RotationX",
                "RotationY",
                "Scale",
                "ScaleX",
                "ScaleY",
                "TranslationX",
                "TranslationY"
            };
        }

        public static bool GetIsCompressed(Layout layout) => (bool)layout.GetValue(IsCompressedProperty);

        public static void SetIsCompressed(Layout layout, bool value) => layout.SetValue(IsCompressedProperty, value);

        private static ObservableCollection<IGestureRecognizer> GetGestureRecognizersCollection(Layout layout)
        {
            // Looks up the non-public instance field by name on View. If it is absent or not an
            // ObservableCollection of gesture recognizers, null is returned and gesture changes go
            // unwatched.
            var fieldInfo = typeof(View)
                .GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == "_gestureRecognizers");

            if (fieldInfo != null && fieldInfo.GetValue(layout) is ObservableCollection<IGestureRecognizer> gestureRecognizers)
            {
                return gestureRecognizers;
            }

            return null;
        }

        private static void OnIsCompressedPropertyChanged(BindableObject layout, object oldValue, object newValue)
        {
            SetCompressedLayoutValue(layout as Layout, (bool)newValue);
        }

        private static void SetCompressedLayoutValue(Layout layout, bool value)
        {
            // Comparing with the current headless state makes repeated calls no-ops, so the
            // counter moves only on a real switch. A layout already headless that receives true
            // changes nothing.
            if (layout != null && value != CompressedLayout.GetIsHeadless(layout))
            {
                try
                {
                    CompressedLayout.SetIsHeadless(layout, value);

                    // Warning this is for debug only, compressed objects can be released anytime by the GC
                    if (value)
                    {
                        // Incremented only after SetIsHeadless returns, so a throwing call leaves
                        // the count unchanged.
                        _compressedLayoutCount++;
                        Console.WriteLine($"Enabling Compressed Layout, total count = {_compressedLayoutCount}");
                    }
                    else
                    {
                        _compressedLayoutCount--;
                    }
                }
                catch (Exception e)
                {
                    Application.Current.Trace($"Failed to set IsHeadless to {value} for object {layout}", e);
                }
            }
        }

        protected override void OnAttachedTo(Layout layout)
        {
            base.OnAttachedTo(layout);

            // By default, set the value to true when a behavior is assigned.
            SetCompressedLayoutValue(layout, true);
            SubscribeLayout(layout);
        }

        protected override void OnDetachingFrom(Layout layout)
        {
            base.OnDetachingFrom(layout);
            UnsubscribeLayout(layout);

            if (GetIsCompressed(layout))
            {
                _compressedLayoutCount--;
            }
        }

        private void OnLayoutGestureRecognizersCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            // Reacts to any add or remove, but only a non-empty collection turns compression off;
            // clearing the gestures does not turn it back on.
            if (AssociatedObject is Layout layout && layout.GestureRecognizers.Any())
                SetCompressedLayoutValue(layout, false);
        }

        private void OnLayoutPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Example: setting BackgroundColor raises "BackgroundColor", which is in the list, so
            // the layout gets IsHeadless false. A later change to the same property finds it
            // already false and does nothing.
            if (sender is Layout layout && _visibleProperties.Contains(e.PropertyName))
                SetCompressedLayoutValue(layout, false);
        }

        private void SubscribeLayout(Layout layout)
        {
            if (layout == null)
                return;

            layout.PropertyChanged += OnLayoutPropertyChanged;

            var gestureRecognizers = GetGestureRecognizersCollection(layout);
            if (gestureRecognizers != null)
                gestureRecognizers.CollectionChanged += OnLayoutGestureRecognizersCollectionChanged;

            // The flag lets UnsubscribeLayout skip a layout that was never hooked, such as a null
            // one at attach.
            _isSubscribedToLayout = true;
        }

        private void UnsubscribeLayout(Layout layout)
        {
            if (layout == null || !_isSubscribedToLayout)
                return;

            layout.PropertyChanged -= OnLayoutPropertyChanged;

            var gestureRecognizers = GetGestureRecognizersCollection(layout);
            if (gestureRecognizers != null)
                gestureRecognizers.CollectionChanged -= OnLayoutGestureRecognizersCollectionChanged;

            _isSubscribedToLayout = false;
        }
    }
}
