/*
 * Event data for a hidden drawer: an update-request flag and its items.
 */
using System.Collections.Generic;

namespace Lantedor.Mobile.Interfaces
{
    public class DrawerHiddenEventArgs : System.EventArgs
    {
        public bool UpdateRequested { get; set; }
        public IList<object> Items { get; set; }
    }
}
