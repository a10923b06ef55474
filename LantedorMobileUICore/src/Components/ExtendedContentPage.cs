/*
 * Content page that first offers the hardware back button to a ViewModelBase binding context, and
 * carries a plain HasLargeTitle flag that defaults to false.
 */
using Lantedor.Mobile.Core.Mvvm;
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Components
{
    public class ExtendedContentPage : ContentPage
    {
        public bool HasLargeTitle { get; set; }
        public ExtendedContentPage()
        {
            HasLargeTitle = false;
        }

         protected override bool OnBackButtonPressed()
        {
            if (BindingContext is ViewModelBase vm)
            {
                var isHandle = vm.OnAndroidBackButtonPressed();

                // A true result means the view model handled the press, so the base back
                // navigation is skipped.
                if (isHandle)
                    return true;
            }
            return base.OnBackButtonPressed();
        }
    }
}
