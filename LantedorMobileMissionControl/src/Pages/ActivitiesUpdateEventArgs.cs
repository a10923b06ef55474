/*
 * Event payload holding an untyped group and item, both set once by the constructor and read-only
 * afterwards.
 */
using System;

namespace Lantedor.Mobile.MissionControl.Pages
{
    public class ActivitiesUpdateEventArgs : EventArgs
    {
        public object Group { get; }

        public object Item { get; }

        public ActivitiesUpdateEventArgs(object group, object item)
        {
            Item = item;
            Group = group;
        }
    }
}
