/*
 * Search bar with a bindable ShowMagnifyingGlass flag that is false by default and binds one way.
 * The class stores the value without acting on it.
 */
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Components
{
    public class ExtendedSearchBar : SearchBar
    {
        public static readonly BindableProperty ShowMagnifyingGlassProperty =
            BindableProperty.Create(nameof(ShowMagnifyingGlass), typeof(bool), typeof(ExtendedSearchBar), false,
                defaultBindingMode: BindingMode.OneWay);

        public bool ShowMagnifyingGlass
        {
            get => (bool) GetValue(ShowMagnifyingGlassProperty);
            set => SetValue(ShowMagnifyingGlassProperty, value);
        }

        public ExtendedSearchBar()
        {
        }
    }
}
