using System;
using System.Collections.Generic;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Mobile.Windows.Controls.Widgets
{
    /// <summary>
    /// The items a widget builder is asked to show, with the entity cache and the page they come from.
    /// </summary>
    public class WidgetViewContext : IWidgetViewContext
    {
        public IList<object> ManagedItems { get; }

        public Guid? PageContext { get; }

        public IEntityCacheTask EntityCache { get; }

        public WidgetViewContext(IList<object> managedItems, IEntityCacheTask entityCache, Guid? pageContext = null)
        {
            ManagedItems = managedItems;
            EntityCache = entityCache;
            PageContext = pageContext;
        }

        public WidgetViewContext(object managedItem, IEntityCacheTask entityCache, Guid? pageContext = null)
            : this(new List<object> { managedItem }, entityCache, pageContext)
        {
        }
    }

    /// <summary>
    /// Ids of the widget builders the drawer looks for by name.
    /// </summary>
    public static class WidgetBuildersId
    {
        public static readonly Guid Composite = new Guid("{8e57bf15-5b94-45fb-ae4b-54995fe72a23}");
    }
}
