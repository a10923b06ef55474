/*
 * Row with an untyped, settable Value and a Modified event that reports changes.
 */
using System;

namespace Lantedor.Mobile.Windows.Controls
{
    public interface IValueSectionRow : ISectionRow
    {
        object Value { get; set; }

        event EventHandler Modified;
    }
}
