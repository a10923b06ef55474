/*
 * Turns typing in an attached InputView into throttled command calls. On attach, TextChanged is
 * wrapped as an observable of new text values. That observable is throttled by DebounceInMs, and
 * the latest text is passed to DebounceCommand on the main thread when CanExecute allows it. The
 * subscription is held in _textChangedObserver and disposed on detach.
 */
using System;
using System.Reactive.Linq;
using Lantedor.Mobile.Core.Mvvm;
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Behaviors
{
    public class TextDebouncerBehavior : BehaviorBase<InputView>
    {
        public static BindableProperty DebounceInMsProperty =
            BindableProperty.Create(
                nameof(DebounceInMs),
                typeof(double),
                typeof(TextDebouncerBehavior));

        public static BindableProperty DebounceCommandProperty =
            BindableProperty.Create(
                nameof(DebounceCommand),
                typeof(System.Windows.Input.ICommand),
                typeof(TextDebouncerBehavior));

        public double DebounceInMs
        {
            get => (double)GetValue(DebounceInMsProperty);
            set => SetValue(DebounceInMsProperty, value);
        }

        public System.Windows.Input.ICommand DebounceCommand
        {
            get => (System.Windows.Input.ICommand)GetValue(DebounceCommandProperty);
            set => SetValue(DebounceCommandProperty, value);
        }

        protected override void OnAttachedTo(InputView inputView)
        {
            base.OnAttachedTo(inputView);

            _textChangedObserver = Observable.FromEventPattern<TextChangedEventArgs>(
                textHandler => inputView.TextChanged += textHandler,
                textHandler => inputView.TextChanged -= textHandler)
                .Select(textArgs => textArgs.EventArgs.NewTextValue)
                .Throttle(TimeSpan.FromMilliseconds(DebounceInMs))
                .Subscribe(newText =>
                {
                    // Throttle emits on a background scheduler, so the command is marshalled to
                    // the UI thread.
                    Device.InvokeOnMainThreadAsync(() =>
                    {
                        if (DebounceCommand?.CanExecute(newText) ?? false)
                        {
                            DebounceCommand?.Execute(newText);
                        }
                    });
                });
        }

        protected override void OnDetachingFrom(InputView bindable)
        {
            base.OnDetachingFrom(bindable);
            _textChangedObserver?.Dispose();
        }

        private IDisposable _textChangedObserver;
    }
}
