/*
 * Converts a Section into a Xamarin.Forms TableSection titled by its header, with one cell per row
 * built by RowsFactory.
 */
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls
{
    public static class SectionsFactory
    {
        public static TableSection CreateSection(Section section)
        {
            TableSection tableSection = new TableSection(section.Header);

            foreach (ISectionRow sectionItem in section.Rows)
            {
                Cell cell = RowsFactory.CreateRowCell(sectionItem);

                // Rows that yield no cell are skipped.
                if (cell != null)
                {
                    tableSection.Add(cell);
                }
            }

            return tableSection;
        }

    }
}
