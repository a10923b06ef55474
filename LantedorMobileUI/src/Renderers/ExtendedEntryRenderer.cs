/*
 * Android renderer for GenEntry elements that adds optional all-caps input filtering, drops focus
 * on Completed unless the return key is Next, and reacts to focus changes. On focus or unfocus it
 * can switch the window's soft-input mode, and it always calls UpdateParentTranslationY on the
 * entry. OnElementChanged detaches the Completed, Focused and Unfocused handlers from the old
 * element before attaching them to the new one, so a reused renderer does not respond to an
 * earlier element. Both focus events go through OnFocusChanged, which reads the current Element.
 * ShowKeyboard focuses the native field and asks the input method to show the keyboard.
 */
using Lantedor.Mobile.UI.Core.Components;
using Android.Content;
using Android.Content.Res;
using Android.Views;

using Xamarin.Forms.Platform.Android;
using EntryRenderer = Xamarin.Forms.Platform.Android.EntryRenderer;
using Android.Text;
using EventArgs = System.EventArgs;
using System.Linq;
using Plugin.CurrentActivity;
using Android.Views.InputMethods;
using Android.Graphics;

namespace Lantedor.Mobile.UI.Renderers
{
    public class ExtendedEntryRenderer : EntryRenderer
    {
        public ExtendedEntryRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Entry> e)
        {
            base.OnElementChanged(e);

            var previousEntry = e.OldElement;
            if (previousEntry != null)
            {
                previousEntry.Completed -= OnCompleted;
                UnsubscribeFocusChange(previousEntry);
            }

            if (Control != null && e.NewElement is GenEntry entry)
            {
                // Android Color.Argb(20, 255, 255, 255) is white at alpha 20 out of 255, a faint
                // tint for the native background.
                Control.BackgroundTintList = ColorStateList.ValueOf(Color.Argb(20, 255, 255, 255));

                // Appends to the filters already on the control instead of replacing them, so
                // filters set by the base renderer stay in place.
                if (entry.AutoCapitalize)
                    Control.SetFilters(Control.GetFilters().Append(new InputFilterAllCaps()).ToArray());

                entry.Completed += OnCompleted;
                SubscribeFocusChange(entry);
            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Turning the option on appends another InputFilterAllCaps. Turning it off removes
            // every filter of that type, so repeated on/off cycles leave no caps filter behind.
            if (e.PropertyName.Equals(nameof(GenEntry.AutoCapitalize)) && sender is GenEntry entry)
            {
                if (entry.AutoCapitalize)
                    Control.SetFilters(Control.GetFilters().Append(new InputFilterAllCaps()).ToArray());
                else
                {
                    var filtered = Control.GetFilters().Where(filter => !(filter is InputFilterAllCaps));
                    Control.SetFilters(filtered.ToArray());
                }
            }
        }

        private void OnFocused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            OnFocusChanged(true);
        }

        private void OnUnfocused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            OnFocusChanged(false);
        }

        private void OnFocusChanged(bool isFocused)
        {
            if (Element is GenEntry entry)
            {
                // While focused, AdjustResize makes the window shrink for the keyboard. On unfocus
                // the mode returns to AdjustPan, which pans the window instead. Window may be
                // null, hence the null-conditional call.
                if (entry.KeyboardAdjustResize)
                {
                    if (isFocused)
                        CrossCurrentActivity.Current.Activity.Window?.SetSoftInputMode(SoftInput.AdjustResize);
                    else
                        CrossCurrentActivity.Current.Activity.Window?.SetSoftInputMode(SoftInput.AdjustPan);
                }

                // Called on both focus and unfocus, with the flag telling the entry which way to
                // move its parent.
                entry.UpdateParentTranslationY(isFocused);
            }
        }

        void OnCompleted(object sender, EventArgs e)
        {
            // With ReturnType Next, focus is left in place. Any other return type removes focus
            // when the user completes input.
            if (Element != null && Element.ReturnType != Xamarin.Forms.ReturnType.Next)
            {
                Element.Unfocus();
            }
        }

        public void ShowKeyboard()
        {
            var entry = Control;
            if (entry is null)
                return;

            // Focus is requested before the input method is called, so the keyboard is shown for
            // this field.
            entry.RequestFocus();
            var imm = entry.Context.GetSystemService(Context.InputMethodService) as InputMethodManager;
            if (imm != null)
            {
                imm.ShowSoftInput(entry, ShowFlags.Forced);
                imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
            }
        }

        /// <summary>
        /// Accepts null so OnElementChanged can pass the element straight through.
        /// </summary>
        private void SubscribeFocusChange(Xamarin.Forms.Entry entry)
        {
            if (entry != null)
            {
                entry.Focused += OnFocused;
                entry.Unfocused += OnUnfocused;
            }
        }

        private void UnsubscribeFocusChange(Xamarin.Forms.Entry entry)
        {
            if (entry != null)
            {
                entry.Focused -= OnFocused;
                entry.Unfocused -= OnUnfocused;
            }
        }
    }
}
