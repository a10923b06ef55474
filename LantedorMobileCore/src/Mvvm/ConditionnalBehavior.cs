/*
 * Binding behavior that, on each notification from BindingBehavior, reads the watched property by
 * reflection and calls ConditionMatched or ConditionUnmatched for the element owning that context,
 * depending on whether the value equals ConditionValue.
 */
using Xamarin.Forms;

namespace Lantedor.Mobile.Core.Mvvm
{
    public class ConditionnalBehavior<T> : BindingBehavior<T> where T : BindableObject
    {
        public object ConditionValue { get; set; }

        protected override void OnPropertyChanged(object bindingContext)
        {
            EvalutateCondition(bindingContext);
        }

        protected virtual void ConditionMatched(T bindable)
        {
        }

        protected virtual void ConditionUnmatched(T bindable)
        {
        }

        private void EvalutateCondition(object bindingContext)
        {
            if (bindingContext == null) return;

            T element = null;

            // Linear search for the first element whose recorded context is this one; with no
            // match, element stays null and is still passed to the hooks.
            foreach (var item in Bindables)
            {
                if (Equals(item.Value, bindingContext))
                {
                    element = item.Key;
                    break;
                }
            }

            if (PropertyName != null)
            {
                var propertyValue = bindingContext.GetType()?.GetProperty(PropertyName)?.GetValue(bindingContext);

                // A null property value, or no public property of that name, calls neither hook.
                if (propertyValue != null)
                {
                    if (propertyValue.Equals(ConditionValue))
                        ConditionMatched(element);
                    else
                        ConditionUnmatched(element);
                }
            }
        }
    }
}
