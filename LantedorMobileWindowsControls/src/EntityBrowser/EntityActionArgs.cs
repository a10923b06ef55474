/*
 * Event arguments that carry one entity item to handlers of an entity action.
 */
using Lantedor.Mobile.Interfaces.Data;
using System;

namespace Lantedor.Mobile.Windows.Controls.EntityBrowser
{
    public class EntityActionArgs: EventArgs
    {
        public IEntityItem Item { get; set; }

        public EntityActionArgs(IEntityItem item)
        {
            Item = item;
        }
    }
}
