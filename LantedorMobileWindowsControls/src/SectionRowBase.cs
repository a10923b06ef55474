/*
 * Base for table rows, giving each row a bindable Title that defaults to an empty string and can
 * be set through the constructor.
 */
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls
{
    public abstract class SectionRowBase : BindableObject, ISectionRow
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(SectionRowBase), string.Empty);
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

        protected SectionRowBase()
        {
        }

        protected SectionRowBase(string title)
        {
            Title = title;
        }
    }
}
