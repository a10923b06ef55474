/*
 * Xamarin.Forms page whose layout comes from its paired XAML, with a static identifier string.
 */
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms.Xaml;
namespace Lantedor.Mobile.MissionControl.Pages.Views;

public partial class PlaceOnHoldPage : ExtendedContentPage
{
    public static string PageId = "{7b56d666-cb11-4bf5-bac3-08d74bcadd8e}";

    public PlaceOnHoldPage()
    {
        // Builds the controls declared in the XAML; they can't be used before this runs.
        InitializeComponent();
    }
}
