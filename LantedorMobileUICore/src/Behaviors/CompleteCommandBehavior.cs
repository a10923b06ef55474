/*
 * Runs a bound command each time a GenEntry raises Completed, unless the Enabled property is
 * false. The handler is hooked on attach and unhooked on detach.
 */
namespace Lantedor.Mobile.UI.Core.Behaviors
{
    using System;
    using System.Windows.Input;
    using Lantedor.Mobile.Core.Mvvm;
    using Lantedor.Mobile.UI.Core.Components;
    using Xamarin.Forms;

    public class CompleteCommandBehavior : BehaviorBase<GenEntry>
    {
        public static BindableProperty CommandProperty = BindableProperty.Create(
            nameof(Command), typeof(ICommand), typeof(CompleteCommandBehavior), null);

        /// <summary>
        /// Enabled defaults to true, so the command runs until a binding turns it off.
        /// </summary>
        public static BindableProperty EnabledProperty = BindableProperty.Create(
            nameof(Enabled), typeof(bool), typeof(CompleteCommandBehavior), true);

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public bool Enabled
        {
            get => (bool)GetValue(EnabledProperty);
            set => SetValue(EnabledProperty, value);
        }

        protected override void OnAttachedTo(GenEntry bindable)
        {
            bindable.Completed += OnEntryCompleted;
            base.OnAttachedTo(bindable);
        }

        private void OnEntryCompleted(object sender, EventArgs e)
        {
            if (Enabled)
            {
                // Executes with a null parameter; a null Command makes the handler do nothing.
                Command?.Execute(null);
            }
        }

        protected override void OnDetachingFrom(GenEntry bindable)
        {
            // Unhooking here keeps the entry from holding a reference to this behavior after
            // detaching.
            bindable.Completed -= OnEntryCompleted;
            base.OnDetachingFrom(bindable);
        }
    }
}
