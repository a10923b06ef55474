/*
 * Declares two parameterless events, Refreshed and ScrollToTopRequested, for implementers to
 * raise.
 */
using System;

namespace Lantedor.Mobile.UI.Core.Behaviors
{
    public interface IRefreshable
    {
        event EventHandler Refreshed;

        event EventHandler ScrollToTopRequested;
    }
}
