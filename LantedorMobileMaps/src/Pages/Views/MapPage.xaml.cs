/*
 * Sets up the map page's code-behind: an item template for the external action list and a listener
 * on the drawer's height. When the drawer rises past the space below the home button, the locate
 * and home buttons fade out, and they fade back in once it drops. Back presses go to the view
 * model first. A tap handler shrinks a tapped image and grows it back.
 */
using System;
using System.ComponentModel;
using Lantedor.Mobile.Core.Mvvm;
using System.Runtime.CompilerServices;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Maps.Pages.Views
{
    public partial class MapPage : ExtendedContentPage
    {
        public MapPage()
        {
            InitializeComponent();
            BindableLayout.SetItemTemplate(ExternalActions, CreateExternalModuleActionTemplate());
            _drawer.PropertyChanged += OnDrawerPropertyChanged;
        }

        private async void OnDrawerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (e.PropertyName == nameof(_drawer.DrawerHeight))
                {
                    var gridHeight = Content.Height;
                    // The home button's top edge, including its top margin; the drawer overlaps
                    // once its height exceeds the content height minus this, e.g. 800 - 600 = 200.
                    var y = AndroidHomeButton.Y + AndroidHomeButton.Margin.Top;
                    if (_drawer.DrawerHeight > (gridHeight - y))
                    {
                        await AndroidLocateMe.FadeTo(0, 50);
                        await AndroidHomeButton.FadeTo(0, 50);
                    }
                    else if (Math.Abs(AndroidHomeButton.Opacity - 1) > Double.Epsilon)
                    {
                        // Runs only when the drawer fits and the home button is not already fully
                        // opaque.
                        await AndroidLocateMe.FadeTo(1, 50);
                        await AndroidHomeButton.FadeTo(1, 50);
                    }
                }
            }
            catch (Exception exception)
            {
              Console.WriteLine(exception);  
            }
        }

        protected override bool OnBackButtonPressed()
        {
            if (BindingContext is ViewModelBase vm)
            {
                // True means the view model handled the press, so default navigation is skipped.
                bool b = vm.OnAndroidBackButtonPressed();
                if (b)
                {
                    return true;
                }
            }
            return base.OnBackButtonPressed();
        }
       

        private async void OniOSDefaultViewTapped(object sender, EventArgs e)
        {
            try
            {
                // A sender that is not an ExtendedContentView throws here, and the catch below
                // logs it.
                ExtendedContentView contentView = (ExtendedContentView)sender;
                var content = contentView.Content;
                if (content is Image icon)
                {
                    // Shrinks the image to nothing over 250 ms, then restores full size over 100
                    // ms.
                    await icon.ScaleTo(0, 250, Easing.CubicInOut);
                    await icon.ScaleTo(1, 100);
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
        }
    }
}
