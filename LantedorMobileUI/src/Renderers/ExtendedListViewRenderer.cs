/*
 * Android renderer for ExtendedListView that adds a scroll-to-top request, an item long-press
 * command and hiding the soft keyboard when the scroll state changes. Handlers are attached in
 * OnElementChanged from property values at attach time. They are toggled in
 * OnElementPropertyChanged when ItemLongPressCommand or KeyboardDismissOnScroll change. Unregister
 * removes them when the element is replaced or the renderer is disposed. Unregister chooses which
 * native handlers to remove from the element's current property values, so it must run while
 * Control is still set.
 */
using System;
using Android.Content;
using System.ComponentModel;
using Android.Widget;
using Java.Lang;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ListViewRenderer = Xamarin.Forms.Platform.Android.ListViewRenderer;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.Core.Services;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Android.Views;

namespace Lantedor.Mobile.UI.Renderers
{
    public class ExtendedListViewRenderer : ListViewRenderer
    {
        /// <summary>
        /// Guards Dispose so handler removal and base disposal run only once.
        /// </summary>
        private bool _disposed;
        private readonly IKeyboardService _keyboardService;
        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedListViewRenderer"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
		public ExtendedListViewRenderer(Context context) : base(context)
		{
            // Resolved once at construction. HideKeyboard uses it without a null check, so an
            // implementation must be registered wherever KeyboardDismissOnScroll is enabled.
            _keyboardService = DependencyService.Get<Mobile.Core.Services.IKeyboardService>();
		}

		#region IDisposable

        /// <inheritdoc />
		protected override void Dispose(bool disposing)
		{
            if (_disposed)
                return;

            if (disposing)
            {
                if (Element is ExtendedListView listView)
                {
                    // Handlers are removed only on managed disposal, while Element and Control are
                    // still reachable.
                    Unregister(listView);
                }
            }

            // Set before calling the base, so any later call returns at the guard.
            _disposed = true;
            base.Dispose(disposing);
		}

		#endregion

		#region Xamarin.Forms.Platform.Android.ListViewRenderer overrides

        /// <inheritdoc />
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.ListView> e)
        {
            base.OnElementChanged(e);

            // The old element's handlers are removed before new ones are added, so a reused
            // renderer does not route events for two elements.
            if (e.OldElement is ExtendedListView oldView)
            {
                Unregister(oldView);
            }

            if (e.NewElement is ExtendedListView newView)
            {
                newView.ScrollToTopRequested += OnScrollToTopRequested;

                // Overscroll is only set here when KeyboardDismissOnScroll is true at attach
                // time. Later changes go through OnElementPropertyChanged.
                if (Control != null)
                {
                    if (((ExtendedListView)Element).KeyboardDismissOnScroll)
                    {
                        Control.ScrollStateChanged += HideKeyboard;
                    }

                    if (((ExtendedListView)Element).ItemLongPressCommand != null)
                    {
                        Control.ItemLongClick += ExecuteLongPress;
                    }

                    if (newView.KeyboardDismissOnScroll) Control.OverScrollMode = OverScrollMode.IfContentScrolls;
                }
            }
        }

        private void OnScrollToTopRequested(object sender, System.EventArgs e)
        {
            // Position 0 with offset 0 animates the first row flush to the top edge.
            Control?.SmoothScrollToPositionFromTop(0, 0);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (sender is ExtendedListView listView)
            {
                if (e.PropertyName == nameof(ExtendedListView.ItemLongPressCommand))
                {
                    // Removing before adding keeps a single subscription when the command changes
                    // from one non-null value to another, because C# events accept the same
                    // handler twice.
                    if (listView.ItemLongPressCommand != null) { Control.ItemLongClick -= ExecuteLongPress; Control.ItemLongClick += ExecuteLongPress; }
                    else Control.ItemLongClick -= ExecuteLongPress;
                }

                if (e.PropertyName == nameof(ExtendedListView.KeyboardDismissOnScroll))
                {
                    if (listView.KeyboardDismissOnScroll) Control.ScrollStateChanged += HideKeyboard;
                    else Control.ScrollStateChanged -= HideKeyboard;
                }
            }
        }

		#endregion

        /// <summary>
        /// Safely removes registered event handlers
        /// </summary>
        /// <remarks>Make sure to call before control is set to null.</remarks>
        /// <param name="listView">The list view.</param>
        private void Unregister(ExtendedListView listView)
        {
            // The element-level handler is removed unconditionally. The native handlers are
            // removed only while Control exists.
            listView.ScrollToTopRequested -= OnScrollToTopRequested;
            if (Control != null)
            {
                // Removal follows the current property values, so the attached handlers must match
                // those values. OnElementPropertyChanged keeps the two in step.
                if (listView.ItemLongPressCommand != null)
                {
                    Control.ItemLongClick -= ExecuteLongPress;
                }

                if (listView.KeyboardDismissOnScroll)
                {
                    Control.ScrollStateChanged -= HideKeyboard;
                }
            }
        }

        private void ExecuteLongPress(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            if (Element is ExtendedListView extendedListView)
            {
                var item = Control?.GetItemAtPosition(e.Position);
                // Reads a property named "Instance" by reflection from the adapter item and passes
                // its value as the command parameter. The parameter is null if the item or the
                // property is missing.
                var instance = item?.GetType().GetProperty("Instance")?.GetValue(item);
                // Execute runs only when CanExecute returns true. A null command yields null,
                // which fails the == true test.
                if (extendedListView.ItemLongPressCommand?.CanExecute(instance) == true)
                    extendedListView.ItemLongPressCommand?.Execute(instance);
            }
        }

        private void HideKeyboard(object sender, AbsListView.ScrollStateChangedEventArgs e)
        {
            // Runs on every scroll state change. The IsKeyboardShowing check skips the hide call
            // when no keyboard is up.
            if (_keyboardService.IsKeyboardShowing())
                _keyboardService.HideKeyboard();
        }
	}
}
