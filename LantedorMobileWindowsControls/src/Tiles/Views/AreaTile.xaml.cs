/*
 * Code-behind for a Xamarin.Forms tile view, tagged with AreaTileViewModel and built from its XAML
 * markup.
 */
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Windows.Controls.Tiles.ViewModels;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Windows.Controls.Tiles.Views
{
    [AttachedViewModel(typeof(AreaTileViewModel))]
    public partial class AreaTile : EntityTile
    {
        public AreaTile()
        {
            // Builds the XAML-defined child elements, which are null before this call.
            InitializeComponent();
        }
    }
}
