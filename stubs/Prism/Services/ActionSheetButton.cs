// A stand-in for Prism.Forms on this machine: the buttons of an action sheet and what they do.
using System;

namespace Prism.Services
{
    public interface IActionSheetButton
    {
        bool IsCancel { get; set; }

        bool IsDestroy { get; set; }

        string Text { get; set; }

        void PressButton();
    }

    public abstract class ActionSheetButtonBase : IActionSheetButton
    {
        public bool IsCancel { get; set; }

        public bool IsDestroy { get; set; }

        public string Text { get; set; }

        public void PressButton() => OnButtonPressed();

        protected abstract void OnButtonPressed();
    }

    public class ActionSheetButton : ActionSheetButtonBase
    {
        public Action Action { get; set; }

        protected override void OnButtonPressed() => Action?.Invoke();

        /// <summary>
        /// Prism also has CreateCancelButton and CreateDestroyButton; this stub lacks them, so
        /// callers set IsCancel or IsDestroy themselves.
        /// </summary>
        public static IActionSheetButton CreateButton(string text, Action action)
            => new ActionSheetButton { Text = text, Action = action };
    }

    public class ActionSheetButton<T> : ActionSheetButtonBase
    {
        public Action<T> Action { get; set; }

        public T Parameter { get; set; }

        protected override void OnButtonPressed() => Action?.Invoke(Parameter);
    }
}
