/*
 * Attached properties that fill a table from data. Setting Sections on a TableView rebuilds its
 * root with one TableSection per Section, and setting Rows on a TableSection replaces its cells.
 * Both build cells through RowsFactory and skip null cells. They react only when the list itself
 * is replaced, not when its contents change.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls
{
    public static class TableViewExtensions
    {
        public static readonly BindableProperty RowsProperty = BindableProperty.CreateAttached("Rows", typeof(IList<ISectionRow>), typeof(TableViewExtensions), null, propertyChanged: OnRowsChanged);

        public static readonly BindableProperty SectionsProperty = BindableProperty.CreateAttached("Sections", typeof(IList<Section>), typeof(TableViewExtensions), null, propertyChanged: OnSectionsChanged);

        private static void OnRowsChanged(BindableObject source, object oldVal, object newVal)
        {
            // Acts only on a TableSection given a non-null list; a null value, or attaching to
            // another type, leaves the existing cells in place.
            if (source is TableSection section && newVal is IList<ISectionRow> newRows)
            {
                section.Clear();
                var rowsToAdd = new List<Cell>();
                foreach (ISectionRow sectionItem in newRows)
                {
                    Cell cell = RowsFactory.CreateRowCell(sectionItem);

                    if (cell != null)
                    {
                        rowsToAdd.Add(cell);
                    }
                }
                // Cells are collected first and added in one call rather than one at a time.
                section.Add(rowsToAdd);
            }
        }

        private static void OnSectionsChanged(BindableObject source, object oldVal, object newVal)
        {
            if (source is TableView tableView)
            {
                var sections = (IList<Section>)newVal;
                // Existing sections are removed before the null check, so setting Sections to null
                // empties the table.
                tableView.Root.Clear();
                if (sections == null)
                    return;

                foreach (var section in sections)
                {
                    tableView.Root.Add(SectionsFactory.CreateSection(section));
                }
            }
        }

        public static IList<ISectionRow> GetRows(BindableObject bindable)
        {
            return (IList<ISectionRow>)bindable.GetValue(RowsProperty);
        }

        public static void SetRows(BindableObject bindable, IList<ISectionRow> value)
        {
            bindable.SetValue(RowsProperty, value);
        }

        public static IList<Section> GetSections(BindableObject bindable)
        {
            return (IList<Section>)bindable.GetValue(SectionsProperty);
        }

        public static void SetSections(BindableObject bindable, IList<Section> value)
        {
            bindable.SetValue(SectionsProperty, value);
        }
    }
}
