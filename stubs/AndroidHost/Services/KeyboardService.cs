// A stand-in for the Android soft keyboard on this machine: the keys are the terminal's, so no
// keyboard is ever on the screen.
using System;
using Lantedor.Mobile.Core.Services;

namespace AndroidHost
{
    public sealed class KeyboardService : IKeyboardService
    {
        public event EventHandler KeyboardWillShow;

        public event EventHandler KeyboardShowed;

        public void HideKeyboard()
        {
        }

        public bool IsKeyboardShowing() => false;
    }
}
