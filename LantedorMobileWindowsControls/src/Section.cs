/*
 * A header plus a growable row list, which SectionsFactory turns into a table section.
 */
using System.Collections.Generic;

namespace Lantedor.Mobile.Windows.Controls
{
    public class Section
    {
        public string Header { get; set; }

        public IList<ISectionRow> Rows { get; } = new List<ISectionRow>();
    }
}
