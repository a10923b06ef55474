/*
 * Toolbar item that can show or hide itself on its page and holds back its text and icon until it
 * is attached. While the item has no ContentPage parent, the coerce callbacks stash each new text
 * or icon in a private field and store empty or null instead. OnParentSet then re-applies
 * visibility, which adds the item to or removes it from the page's ToolbarItems on the main
 * thread. It also replays the stashed values. The change callbacks copy each accepted value onto
 * the inherited MenuItem properties.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Components
{
    public class ExtendedToolbarItem : ToolbarItem
    {
        /// <summary>
        /// Holds text that was set before attachment; null means nothing is pending. The icon field
        /// below works the same way.
        /// </summary>
        private string _delayedText = null;
        private ImageSource _delayedIcon = null;

        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible),
            typeof(bool), typeof(ExtendedToolbarItem), true, BindingMode.TwoWay, null,
            OnPropertyIsVisibleChanged);

        /// <summary>
        /// Registered under the name Text, which shadows the inherited property. Coercion runs
        /// before the change callback, so a deferred value does not reach MenuItem until it is
        /// replayed.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            "Text",
            typeof(string),
            typeof(ExtendedToolbarItem),
            string.Empty,
            BindingMode.TwoWay,
            null,
            OnPropertyTextChanged,
            null,
            PropertyTextCoerceValue,
            null
        );

        public static readonly BindableProperty IconImageSourceProperty = BindableProperty.Create(
            "IconImageSource",
            typeof(ImageSource),
            typeof(ExtendedToolbarItem),
            null,
            BindingMode.TwoWay,
            null,
            OnPropertyIconChanged,
            null,
            PropertyIconCoerceValue,
            null
        );

        public bool IsVisible
        {
            get => (bool) GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }

        public ImageSource IconImageSource
        {
            get => (ImageSource) GetValue(IconImageSourceProperty);
            set => SetValue(IconImageSourceProperty, value);
        }

        public string Text
        {
            get => (string) GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public ContentPage ParentPage
        {
            get => Parent as ContentPage;
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();

            // This runs on every parent change. When the parent is removed, ParentPage is null and
            // the visibility call returns at once.
            OnIsVisibleChanged(IsVisible);

            // Example: Text set to "Save" before attachment was coerced to empty and stashed. Here
            // it is assigned again and passes coercion because ParentPage is now set. The change
            // callback then copies "Save" to MenuItem.Text.
            if (_delayedText != null)
            {
                Text = _delayedText;
                _delayedText = null;
            }

            if (_delayedIcon != null)
            {
                IconImageSource = _delayedIcon;
                _delayedIcon = null;
            }
        }

        private static void OnPropertyIsVisibleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as ExtendedToolbarItem)?.OnIsVisibleChanged((bool) newValue);
        }

        private static object PropertyIconCoerceValue(BindableObject bindable, object value)
        {
            // ParentPage is null both before attachment and when the parent is not a ContentPage.
            if (bindable is ExtendedToolbarItem item && item.ParentPage == null)
            {
                item._delayedIcon = (ImageSource) value;
                return null;
            }
            return value;
        }
        private static object PropertyTextCoerceValue(BindableObject bindable, object value)
        {
            if (bindable is ExtendedToolbarItem item && item.ParentPage == null)
            {
                item._delayedText = (string) value;
                // The stored value becomes empty until OnParentSet replays the stashed text.
                return string.Empty;
            }
            return value;
        }

        private static void OnPropertyIconChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            // The cast below targets MenuItem's own IconImageSource rather than the property
            // declared here, so the accepted value is copied onto the inherited one.
            var item = bindable as ExtendedToolbarItem;
            if (item != null)
            {
                ((MenuItem) item).IconImageSource = (ImageSource) newvalue;
            }
        }

        private static void OnPropertyTextChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            // As with the icon, the cast writes to the inherited MenuItem.Text, not to the
            // bindable Text declared here.
            var item = bindable as ExtendedToolbarItem;
            if (item != null)
            {
                ((MenuItem) item).Text = (string) newvalue;
            }
        }

        internal void OnIsVisibleChanged(bool newValue)
        {
            // An item with no ContentPage parent has no toolbar collection to change, so its
            // visibility is kept only in the property.
            if (this.ParentPage == null)
                return;

            var items = this.ParentPage.ToolbarItems;
            // The collection is captured now but changed later on the main thread. The Contains
            // checks make repeated calls harmless, and the item is never added twice.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (newValue && !items.Contains(this))
                {
                    items.Add(this);
                }
                else if (!newValue && items.Contains(this))
                {
                    items.Remove(this);
                }
            });
        }
    }
}
