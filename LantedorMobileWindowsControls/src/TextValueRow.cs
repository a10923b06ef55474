
/*
 * Read-only row whose value, fixed at construction, RowsFactory shows as a label.
 */
namespace Lantedor.Mobile.Windows.Controls
{
    public class TextValueRow : SectionRowBase
    {
        public string Value
        {
            get;
        }

        public TextValueRow(string title, string value) : base(title)
        {
            Value = value;
        }
    }
}
