/*
 * Decides when the web tile-plugin widget applies and creates its drawer context and view model.
 * It asks for the Url and UrlDisplayMode fields of "TilePlugins" to be cached, builds a
 * TilePluginDrawerContext, and pairs it with WebWidgetViewModel. Unlike the other builders here,
 * it accepts a selection of several items, provided every one of them qualifies.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DryIoc;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Workspace;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Workspace.Components.Widgets;
using Lantedor.Mobile.General.Components.Widgets.Web.ViewModels;
using Lantedor.Mobile.General.Widgets;
using Lantedor.Mobile.Windows.Controls.Widgets;
using Lantedor.Mobile.Windows.Controls.Widgets.ViewModels;

namespace Lantedor.Mobile.General.Components.Widgets.Web
{
    public sealed class WebWidgetBuilder : WidgetBuilderBase
    {
        /// <summary>
        /// Url and UrlDisplayMode are the two fields WebWidgetViewModel reads when showing and
        /// launching a tile plugin.
        /// </summary>
        public override Dictionary<string, FieldList> EntityCacheFields => new Dictionary<string, FieldList>
        {
            { "TilePlugins", new FieldList(new[] { "Url", "UrlDisplayMode" }) }
        };

        public override Guid UniqueId => new Guid("{92637A5E-4148-4647-9E62-F567D616AE67}");

        public WebWidgetBuilder(IContainer container) : base(container, 0)
        {
        }

        public override async Task<IDrawerContext> CreateDrawerContextAsync(IWidgetViewContext context, IEntityCacheTask entityCache = null)
        {
            // Initialization is awaited below so callers only receive a ready context.
            var drawerContext = new TilePluginDrawerContext(Workspace, WorkspaceSecurityCenterClient, context);
            await drawerContext.InitializeAsync(Workspace, context, entityCache);

            return drawerContext;
        }

        public override IWidgetViewModel CreateViewModel(IWidgetViewContext context) => InstanciateViewModel<WebWidgetViewModel>(context);

        public override async Task<bool> IsSupported(IWidgetViewContext context)
        {
            var entities = context.ManagedItems;
            // A null or empty selection is unsupported.
            if (entities?.Count > 0)
            {
                foreach (var entity in entities)
                {
                    // Any item that is neither a tile plugin nor a map object rejects the whole
                    // selection.
                    if (!(entity is TilePluginEntity) && !(entity is IEntityMapObject))
                    {
                        return false;
                    }
                    // Map objects are type-checked one at a time and the first mismatch stops the
                    // loop, e.g. [tile plugin, map object of another type] returns false at the
                    // second item.
                    if (entity is IEntityMapObject mapObject && !await IsMapObjectOfTypeAsync(context, mapObject, "TilePlugins"))
                    {
                        return false;
                    }
                }
                // Reached only when every item passed both checks.
                return true;
            }

            return false;
        }

        public override Task<IList<Type>> GetSupportedTypes(IWidgetViewContext context)
        {
            var supportedTypes = new List<Type>()
            {
                typeof(TilePluginEntity)
            };
            return Task.FromResult((IList<Type>)supportedTypes);
        }
    }
}
