/*
 * Core-namespace base page that inherits the popup plugin's page unchanged.
 */
using Rg.Plugins.Popup.Pages;

namespace Lantedor.Mobile.Core
{
    public class PopupPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public PopupPage()
        {
        }
    }
}
