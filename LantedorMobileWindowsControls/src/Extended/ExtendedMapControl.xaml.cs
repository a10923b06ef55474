/*
 * A Xamarin.Forms Map subclass whose paired XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Windows.Controls.Extended
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExtendedMapControl : Map
    {
        public ExtendedMapControl()
        {
            // Applies the paired XAML markup to this map.
            InitializeComponent();
        }
    }
}
