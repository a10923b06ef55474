/*
 * Drawer view model contract: raises shown and hidden events, accepts requested drawer states, and
 * asynchronously loads requested items with an optional page context.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Mobile.Interfaces.Data;

namespace Lantedor.Mobile.Interfaces
{
    public interface IDrawerViewModel
    {
        event EventHandler<DrawerHiddenEventArgs> DrawerHidden;
        event EventHandler DrawerShown;

        bool IsExtended { get; }
        void RequestState(DrawerState state);
        void ResetRequested();
        Task<bool> SetRequestedAsync(IList<object> items, Guid? pageContext = null, bool isNavigating = false);
        bool OnAndroidBackButtonPressed();
    }
}
