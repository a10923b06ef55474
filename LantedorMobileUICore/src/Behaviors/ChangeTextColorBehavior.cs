/*
 * Swaps an element's text color to TextColor while the inherited condition is matched, and
 * restores the color it had at attach time once the condition is unmatched.
 */
namespace Lantedor.Mobile.UI.Core.Behaviors;

using System;
using Lantedor.Mobile.Core.Mvvm;
using Xamarin.Forms;

public class ChangeTextColorBehavior : ConditionnalBehavior<VisualElement>
{
    public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(ChangeTextColorBehavior));

    private Color _originalTextColor;

    public Color TextColor
    {
        get => (Color)GetValue(TextColorProperty);
        set => SetValue(TextColorProperty, value);
    }

    protected override void OnAttachedTo(VisualElement element)
    {
        base.OnAttachedTo(element);
        // Reads through Label's TextColor bindable property, so the value captured here is
        // whatever the element held when attached. ConditionUnmatched puts this value back.
        _originalTextColor = (Color)element.GetValue(Xamarin.Forms.Label.TextColorProperty);
    }

    protected override void ConditionMatched(VisualElement element)
    {
        base.ConditionMatched(element);

        try
        {
            // A null element leaves the color untouched.
            element?.SetValue(Xamarin.Forms.Label.TextColorProperty, TextColor);
        }
        catch (Exception)
        {
            // Ignore the setbinding on a destroyed object.
        }
    }

    protected override void ConditionUnmatched(VisualElement element)
    {
        base.ConditionUnmatched(element);

        try
        {
            element?.SetValue(Xamarin.Forms.Label.TextColorProperty, _originalTextColor);
        }
        catch (Exception)
        {
            // Ignore the setbinding on a destroyed object.
        }
    }
}
