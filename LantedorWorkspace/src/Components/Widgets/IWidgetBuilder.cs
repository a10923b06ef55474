using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Workspace.Components.Widgets
{
    /// <summary>
    /// Builds the widgets, and the drawer context, of the items it supports.
    /// </summary>
    public interface IWidgetBuilder
    {
        Guid UniqueId { get; }

        int Priority { get; }

        /// <summary>
        /// The fields, per entity type, the entity cache is to keep for this builder's widgets.
        /// </summary>
        Dictionary<string, FieldList> EntityCacheFields { get; }

        Task<bool> IsSupported(IWidgetViewContext context);

        Task<IList<Type>> GetSupportedTypes(IWidgetViewContext context);

        IWidgetViewModel CreateViewModel(IWidgetViewContext context);

        Task<IDrawerContext> CreateDrawerContextAsync(IWidgetViewContext context, IEntityCacheTask entityCache = null);
    }

    /// <summary>
    /// A builder whose widget takes several items, of the given types.
    /// </summary>
    public interface IMultipleItemsWidgetBuilder
    {
        List<Type> ManagedMultipleItemsTypes { get; }
    }
}
