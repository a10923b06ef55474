/*
 * Button with a bindable float Elevation property, default 4 and two-way binding, for platform
 * renderers to read.
 */
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Buttons
{
    public class MaterialButton : Button
    {
        public static BindableProperty ElevationProperty = BindableProperty.Create(nameof(Elevation), typeof(float), typeof(MaterialButton), 4f, BindingMode.TwoWay);
        public float Elevation
        {
            get
            {
                return (float)GetValue(ElevationProperty);
            }
            set
            {
                SetValue(ElevationProperty, value);
            }
        }
    }
}
