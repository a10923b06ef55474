using System;

namespace Lantedor.Mobile.Core
{
    /// <summary>
    /// This interface is used to
    /// Ask if it possible to exit the app from here (Android)
    /// </summary>
    public interface IBackButtonExitApp
    {
        /// <summary>
        /// The handler is the action to run when back is pressed.
        /// </summary>
        void DoBack(Action onBackPressedHandler);
        void SetCancelNextBackExit(bool canceled);
    }
}
