/*
 * Android editor renderer that, for an ExtendedEditor whose KeyboardAdjustResize is set, switches
 * the activity's soft-input mode while the editor has focus. OnElementChanged moves the Completed,
 * Focused and Unfocused handlers from the old element to the new one. Focus events then reach
 * OnFocusChanged, which sets AdjustResize on focus and AdjustPan on unfocus. Completed unfocuses
 * the element, which can lead back into the AdjustPan path.
 */
using Android.Content;
using Lantedor.Mobile.UI.Core.Components;
using Plugin.CurrentActivity;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;

namespace Lantedor.Mobile.UI.Android.Renderers
{
    /// <inheritdoc />
    public class ExtendedEditorRenderer : EditorRenderer
    {
        #region Constructors

        public ExtendedEditorRenderer(Context context) : base(context)
        {
        }

        #endregion

        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);

            // Unsubscribe
            var oldElement = e.OldElement;
            // Handlers are removed from the old element whatever its type, so the renderer keeps
            // no handlers on an element it no longer renders.
            if (oldElement != null)
            {
                oldElement.Completed -= OnCompleted;
                UnsubscribeFocusChange(oldElement);
            }

            // Subscribe
            if (Control == null || !(e.NewElement is ExtendedEditor extendedEditor))
                return;

            // Only an ExtendedEditor with a native control gets handlers; plain Editors never
            // change the soft-input mode.
            extendedEditor.Completed += OnCompleted;
            SubscribeFocusChange(extendedEditor);
        }

        #region Methods

        private void OnFocused(object sender, FocusEventArgs e)
        {
            OnFocusChanged(true);
        }

        private void OnUnfocused(object sender, FocusEventArgs e)
        {
            OnFocusChanged(false);
        }

        private void OnCompleted(object sender, EventArgs e)
        {
            // Element can be null once the renderer is detached. Unfocus on a focused editor
            // raises Unfocused, which restores AdjustPan through OnFocusChanged(false).
            Element?.Unfocus();
        }

        private void SubscribeFocusChange(Editor entry)
        {
            if (entry == null)
                return;

            entry.Focused += OnFocused;
            entry.Unfocused += OnUnfocused;
        }

        private void UnsubscribeFocusChange(Editor entry)
        {
            if (entry == null)
                return;

            entry.Focused -= OnFocused;
            entry.Unfocused -= OnUnfocused;
        }

        private void OnFocusChanged(bool isFocused)
        {
            // The flag is read at each focus change, so toggling KeyboardAdjustResize takes effect
            // on the next focus event without resubscribing.
            if (!(Element is ExtendedEditor extendedEditor) || !extendedEditor.KeyboardAdjustResize)
                return;

            var activity = CrossCurrentActivity.Current.Activity;
            // AdjustResize resizes the window above the keyboard while editing; AdjustPan moves
            // the window instead. A null Window leaves the mode unchanged.
            activity.Window?.SetSoftInputMode(isFocused ? global::Android.Views.SoftInput.AdjustResize : global::Android.Views.SoftInput.AdjustPan);
        }

        #endregion
    }
}
