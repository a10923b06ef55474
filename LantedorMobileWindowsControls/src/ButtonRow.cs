/*
 * Button row whose optional action runs when RowsFactory's button is clicked.
 */
using System;

namespace Lantedor.Mobile.Windows.Controls
{
    public class ButtonRow : SectionRowBase
    {
        public Action OnClickAction
        {
            get; set;
        }
    }
}
