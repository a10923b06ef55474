/*
 * Code-behind for a ContentView whose constructor only loads its XAML-defined layout.
 */
namespace Lantedor.Mobile.Windows.Controls.Maps
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class LeafletMapControl : ContentView
    {
        public LeafletMapControl()
        {
            InitializeComponent();
        }
    }
}
