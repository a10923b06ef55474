using System;
using System.Collections.Generic;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Mobile.Interfaces.Data
{
    /// <summary>
    /// Context that is passed to each widget when it's created in the <see cref="Drawer"/>
    /// </summary>
    public interface IWidgetViewContext
    {
        /// <summary>
        /// Item attached to the widget.
        /// </summary>
        IList<object> ManagedItems { get; }

        /// <summary>
        /// Related map id, if any.
        /// </summary>
        Guid? PageContext { get; }

        /// <summary>
        /// Access the entity cache
        /// </summary>
        IEntityCacheTask EntityCache { get; }
    }
}
