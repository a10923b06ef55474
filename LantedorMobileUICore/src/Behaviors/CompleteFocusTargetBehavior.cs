/*
 * Moves focus to a target element whenever a GenEntry raises Completed, letting one entry hand off
 * to the next field.
 */
namespace Lantedor.Mobile.UI.Core.Behaviors
{
    using System;
    using Lantedor.Mobile.Core.Mvvm;
    using Lantedor.Mobile.UI.Core.Components;
    using Xamarin.Forms;

    public class CompleteFocusTargetBehavior : BehaviorBase<GenEntry>
    {
        public static BindableProperty TargetProperty = BindableProperty.Create(
            nameof(Target), typeof(VisualElement), typeof(CompleteFocusTargetBehavior));

        public VisualElement Target
        {
            get => (VisualElement)GetValue(TargetProperty);
            set => SetValue(TargetProperty, value);
        }

        protected override void OnAttachedTo(GenEntry bindable)
        {
            bindable.Completed += OnEntryCompleted;
            base.OnAttachedTo(bindable);
        }

        private void OnEntryCompleted(object sender, EventArgs e)
        {
            // With no Target set, completing the entry leaves focus where it is.
            Target?.Focus();
        }

        protected override void OnDetachingFrom(GenEntry bindable)
        {
            // Removed on detach so the entry stops calling into this behavior.
            bindable.Completed -= OnEntryCompleted;
            base.OnDetachingFrom(bindable);
        }
    }
}
