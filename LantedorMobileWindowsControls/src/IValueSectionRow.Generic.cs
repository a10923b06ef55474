/*
 * Typed row whose Value hides the untyped object Value of its base interface.
 */
namespace Lantedor.Mobile.Windows.Controls
{
    public interface IValueSectionRow<T> : IValueSectionRow
    {
        new T Value { get; set; }
    }
}
