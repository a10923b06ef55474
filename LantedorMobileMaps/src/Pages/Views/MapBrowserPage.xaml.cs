/*
 * Code-behind for a compiled-XAML page based on ExtendedContentPage, whose constructor only builds
 * the layout declared in markup.
 */
using Lantedor.Mobile.UI.Core.Components;
using System.Xml.Serialization;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace Lantedor.Mobile.Maps.Pages.Views
{
    /// <summary>
    /// The map browser view
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapBrowserPage : ExtendedContentPage
    {
        public MapBrowserPage()
        {
            // Named elements from the XAML stay unset until this call runs, so keep it first in
            // the constructor.
            InitializeComponent();
        }
    }
}
