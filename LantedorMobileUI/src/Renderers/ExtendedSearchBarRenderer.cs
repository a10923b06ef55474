/*
 * Android renderer that restyles the internal views of the native SearchView once an
 * ExtendedSearchBar is attached. It looks up the platform ids of the search plate, magnifier icon
 * and text field by name and skips any id that resolves to 0. It then clears the plate background,
 * hides or tints the icon, and sets the text color, size, hint color and vertical centering. The
 * hint and the icon share one color: the element's TextColor at half alpha. None of this is
 * reapplied on later property changes.
 */
using Android.Widget;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms.Platform.Android;
using Color = Xamarin.Forms.Color;
using SearchBarRenderer = Xamarin.Forms.Platform.Android.SearchBarRenderer;
using Android.Content;
using Android.App;
using Android.Util;

namespace Lantedor.Mobile.UI.Renderers
{
    public class ExtendedSearchBarRenderer : SearchBarRenderer
    {
        public ExtendedSearchBarRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.SearchBar> e)
        {
            base.OnElementChanged(e);

            var searchBar = e.NewElement as ExtendedSearchBar;
            if (Control == null || searchBar == null)
                return;

            //Change color of text box and magnifier icon.

            //https://stackoverflow.com/questions/7842992/how-to-change-the-color-of-searchview-text-and-icons

            Android.Graphics.Color searchHintColor = searchBar.TextColor.MultiplyAlpha(0.5).ToAndroid();

            //Used to change active search line color,
            var plateId = Control.Resources.GetIdentifier("android:id/search_plate", null, null);
            // GetIdentifier returns 0 when no resource has that name, so each step is skipped if
            // the view id is not found.
            if (plateId > 0)
            {
                var plateView = Control.FindViewById(plateId);
                // Remove drawable to get rid if the purple/ focues underline.
                plateView.SetBackgroundColor(Xamarin.Forms.Color.Transparent.ToAndroid());

            }

            //Changes magnifier icon color.
            var magId = Control.Resources.GetIdentifier("android:id/search_mag_icon", null, null);
            if (magId > 0)
            {
                var magIcon = Control.FindViewById(magId);
                // Removing the icon from its parent takes it out of layout entirely instead of
                // only hiding it.
                if (!searchBar.ShowMagnifyingGlass)
                {
                    //Find the Mag icon and hide it.
                    magIcon?.RemoveFromParent();
                }
                else
                {
                    (magIcon as ImageView)?.SetColorFilter(searchHintColor);
                }
            }


            var searchTextId = Control.Resources.GetIdentifier("android:id/search_src_text", null, null);
            if (searchTextId > 0)
            {
                TextView textView = (TextView)Control.FindViewById(searchTextId);
                textView.SetTextColor(searchBar.TextColor.ToAndroid());

                // Sp units make FontSize follow the user's font scale setting.
                textView.SetTextSize(Android.Util.ComplexUnitType.Sp, (float)searchBar.FontSize);

                textView.SetHintTextColor(searchHintColor);

                // Gravity can only be set this way when the parent is a LinearLayout. Reassigning
                // LayoutParameters makes the view apply the change.
                var layoutParams = textView.LayoutParameters as LinearLayout.LayoutParams;
                if (layoutParams != null)
                {
                    layoutParams.Gravity = Android.Views.GravityFlags.CenterVertical;
                    textView.LayoutParameters = layoutParams;
                }

            }
        }

        
    }

}
