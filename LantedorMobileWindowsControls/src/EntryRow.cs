/*
 * Text entry row whose Value RowsFactory binds two-way to an entry, with an optional placeholder
 * and a text alignment.
 */
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls
{
    public class EntryRow : ValueSectionRowBase<string>
    {
        public string Placeholder { get; set; }
        public TextAlignment TextAlignment { get; set; } = TextAlignment.Start;

        public EntryRow(string title, string value, string placeholder=null) : base(title, value)
        {
            Placeholder = placeholder;
        }
    }
}
