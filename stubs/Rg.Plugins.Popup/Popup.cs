// A stand-in for Rg.Plugins.Popup on this machine: the back button goes to the top popup first.
using System;
using System.Linq;
using Rg.Plugins.Popup.Services;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        /// <summary>
        /// True when a popup took the back press: it is closed unless its OnBackButtonPressed
        /// keeps it. With no popup the handler runs and the result is false.
        /// </summary>
        public static bool SendBackPressed(Action backPressedHandler = null)
        {
            var popupStack = PopupNavigation.Instance.PopupStack;
            if (popupStack.Count > 0)
            {
                var page = popupStack.Last();
                if (!page.SendBackButtonPressed())
                    PopupNavigation.Instance.RemovePageAsync(page);
                return true;
            }

            backPressedHandler?.Invoke();
            return false;
        }
    }
}
