using System;

namespace Lantedor.Mobile.Core.Services
{
    /// <summary>
    /// Controls the keyboard and reports its visibility.
    /// </summary>
    public interface IKeyboardService
    {
        void HideKeyboard();

        /// <summary>
        /// Sent when keyboard will be shown
        /// </summary>
        event EventHandler KeyboardWillShow;

        /// <summary>
        /// Sent after the keyboard was shown
        /// </summary>
        event EventHandler KeyboardShowed;

        /// <summary>
        /// return if keyboard is showing
        /// </summary>
        /// <returns></returns>
        bool IsKeyboardShowing();
    }
}
