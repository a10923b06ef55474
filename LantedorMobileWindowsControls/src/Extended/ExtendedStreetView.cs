/*
 * Custom view exposing a bindable geographic location that starts as GeoCoordinate.Unknown and
 * raises LocationChanged whenever the bound value changes.
 */
using System;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Extended
{
    public sealed class ExtendedStreetView : View
    {
        public static readonly BindableProperty LocationProperty =
            BindableProperty.Create(nameof(Location), typeof(GeoCoordinate), typeof(ExtendedStreetView), GeoCoordinate.Unknown, BindingMode.OneWay, propertyChanged: OnLocationPropertyChanged);

        public GeoCoordinate Location
        {
            get => (GeoCoordinate)GetValue(LocationProperty);
            set => SetValue(LocationProperty, value);
        }

        public event EventHandler LocationChanged;

        private void OnLocationChanged()
        {
            LocationChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Static callback required by BindableProperty; it forwards the change to the instance
        /// event and ignores bindables of any other type.
        /// </summary>
        private static void OnLocationPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as ExtendedStreetView)?.OnLocationChanged();
        }
    }
}
