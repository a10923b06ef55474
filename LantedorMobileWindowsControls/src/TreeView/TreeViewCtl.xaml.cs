/*
 * Defines a Xamarin.Forms content view whose layout comes from its XAML markup, tagged with
 * TreeViewCtlViewModel.
 */
using Xamarin.Forms.Xaml;
using Lantedor.Mobile.Core.Mvvm;
using Xamarin.Forms;
using Lantedor.Enums;
using Lantedor.Mobile.Core.Extensions;

namespace Lantedor.Mobile.Windows.Controls.TreeView
{
    [AttachedViewModel(typeof(TreeViewCtlViewModel))]
    public partial class TreeViewCtl : ContentView
    {
        public TreeViewCtl()
        {
            // Builds the XAML-declared children; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
