/*
 * Date row whose Value RowsFactory binds two-way to a DatePicker.
 */
using System;

namespace Lantedor.Mobile.Windows.Controls
{
    public class DateTimeRow : ValueSectionRowBase<DateTime>
    {
        public DateTimeRow(string title, DateTime value) : base(title, value)
        {
        }
    }
}
