/*
 * Builds drawer contexts for sequences and tile layouts, each paired with a builder that decides
 * from the first managed item whether it applies. Both builders resolve an ICameraExtractorService
 * from the container and pass it to their context, which uses it to turn sequences or layout
 * contents into cameras. SequenceDrawerContext expands every managed sequence into its cameras and
 * requests camera privileges for camera items. TileLayoutDrawerContext reads the layout of the
 * first item and groups its content by type. It then keeps the sub-contexts that the registered
 * widget builders create for the first group that yields any.
 */
namespace Lantedor.Mobile.Video.Components.Widgets
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Lantedor.Mobile.Core;
    using Lantedor.Mobile.Interfaces.Data;
    using Lantedor.Mobile.Interfaces.Services;
    using Lantedor.Mobile.Video.Components.Widgets.ViewModels;
    using Lantedor.Mobile.Windows.Controls.Services;
    using Lantedor.Mobile.Windows.Controls.Widgets;
    using Lantedor.Sdk.Rest.Client.Client.Interfaces;
    using Lantedor.Sdk.Rest.Client.Client.Model;
    using Lantedor.Workspace;
    using Lantedor.Workspace.Components.Widgets;
    using Lantedor.Workspace.SecurityCenterClient;

    public sealed class SequenceDrawerContext : DrawerContextBase
    {
        #region Fields

        /// <summary>
        /// Expands sequences into cameras in GetMainEntitiesAsync; set once by the constructor.
        /// </summary>
        private readonly ICameraExtractorService _cameraExtractorService;

        #endregion Fields

        #region Construction

        public SequenceDrawerContext(IWorkspace workspace, IWorkspaceSecurityCenterClient workspaceSecurityCenterClient, IWidgetViewContext context, ICameraExtractorService cameraExtractorService) : base(workspace, workspaceSecurityCenterClient, context)
        {
            _cameraExtractorService = cameraExtractorService;
        }

        #endregion Construction

        #region DrawerContextBase

        public override async Task<IList<object>> GetMainEntitiesAsync(IList<object> items)
        {
            // A null or empty list gives null, not an empty list.
            if (items == null || !items.Any()) return null;
            List<object> result = new List<object>();
            foreach (object item in items)
            {
                SequenceEntity sequence = null;
                // Both cases re-read the sequence from the entity cache by id, so the cached copy
                // is expanded, not the passed item. An item of any other type leaves sequence
                // null, and that null is still passed to the extractor.
                switch (item)
                {
                    case SequenceEntity entity:
                        sequence = await EntityCache.GetEntityAsync<SequenceEntity>(entity.Id, true);
                        break;

                    case Workspace.Components.Maps.IEntityMapObject mapObject:
                        sequence = await EntityCache.GetEntityAsync<SequenceEntity>(mapObject.EntityId, true);
                        break;
                }
                // Each sequence is expanded on its own and its cameras are appended in item order;
                // e.g. two sequences holding three and two cameras give a flat list of five.
                IEnumerable<ICameraEntity> sequenceEntities = await _cameraExtractorService.ExtractCamerasAsync(new List<ISequenceEntity>() { sequence });
                result.AddRange(sequenceEntities);
                sequence = null;
            }
            return result;
        }

        public override IEntitiesPrivileges GetMainEntitiesPrivileges(IList<object> items)
        {
            EntitiesPrivileges result = new EntitiesPrivileges();
            // Items are enumerated without a null check, so a null list throws a
            // NullReferenceException.
            foreach (object item in items)
            {
                // Only CameraEntity items get a privilege request; every other item, sequences
                // included, is ignored.
                switch (item)
                {
                    case CameraEntity camera:
                        result.AddRequest(camera, PrivilegeHelper.CameraPrivileges);
                        break;
                }
            }

            return result;
        }

        #endregion DrawerContextBase
    }

    public sealed class SequenceWidgetBuilder : WidgetBuilderBase
    {
        #region Construction

        public SequenceWidgetBuilder(DryIoc.IContainer container) : base(container, 0)
        {
        }

        #endregion Construction

        #region IWidgetBuilder

        public override async Task<IDrawerContext> CreateDrawerContextAsync(IWidgetViewContext context, IEntityCacheTask entityCache = null)
        {
            // IfUnresolved.Throw makes a missing registration fail here with an exception instead
            // of passing null to the context.
            var cameraExtractorService = DryIoc.Resolver.Resolve<ICameraExtractorService>(Container, DryIoc.IfUnresolved.Throw);

            SequenceDrawerContext drawerContext = new SequenceDrawerContext(this.Workspace, this.WorkspaceSecurityCenterClient, context, cameraExtractorService);
            // Initialization is awaited before the context is returned; its boolean result is not
            // checked.
            await drawerContext.InitializeAsync(Workspace, context, entityCache);

            return drawerContext;
        }

        public override async Task<bool> IsSupported(IWidgetViewContext context)
        {
            IList<object> entities = context.ManagedItems;
            // Only the first managed item decides, and an empty list returns false. A map object
            // is judged by IsMapObjectOfTypeAsync with the type name Sequences.
            if (entities.Count > 0)
            {
                object entity = entities.First();
                switch (entity)
                {
                    case SequenceEntity sequenceEntity:
                        return true;

                    case Workspace.Components.Maps.IEntityMapObject mapObject:
                        return await IsMapObjectOfTypeAsync(context, mapObject, "Sequences");
                }
            }
            return false;
        }

        public override Task<IList<Type>> GetSupportedTypes(IWidgetViewContext context)
        {
            // The list does not depend on the context; Task.FromResult wraps it because nothing
            // needs awaiting.
            List<Type> result = new List<Type> { typeof(SequenceEntity) };
            return Task.FromResult((IList<Type>)result);
        }

        public override IWidgetViewModel CreateViewModel(IWidgetViewContext context)
            => InstanciateViewModel<VideoWidgetViewModel>(context);

        #endregion IWidgetBuilder

        #region Properties

        /// <summary>
        /// A new Guid is parsed from the same fixed string on each read, so the value never
        /// changes.
        /// </summary>
        public override Guid UniqueId => new Guid("{F8E09F0B-49BF-4E47-80E3-0081A695F9B0}");

        #endregion Properties
    }

    public sealed class TileLayoutDrawerContext : CompositeDrawerContext
    {
        #region Fields

        /// <summary>
        /// Turns the layout's content entities into cameras in GetContentGroupsAsync; set once by
        /// the constructor.
        /// </summary>
        private readonly ICameraExtractorService _cameraExtractorService;

        #endregion Fields

        #region Construction

        public TileLayoutDrawerContext(IWorkspace workspace, IWorkspaceSecurityCenterClient workspaceSecurityCenterClient, IWidgetViewContext context, ICameraExtractorService cameraExtractorService) : base(workspace, workspaceSecurityCenterClient, context)
        {
            _cameraExtractorService = cameraExtractorService;
        }

        #endregion Construction

        #region Methods

        /// <summary>
        /// Replaces the inherited initialization: base.InitializeAsync is not called, and the
        /// sub-contexts built here go into the inherited _contexts list.
        /// </summary>
        public override async Task<bool> InitializeAsync(IWorkspace workspace, IWidgetViewContext context, IEntityCacheTask entityCache)
        {
            try
            {
                // Every registered widget builder is offered each content group through
                // CreateWidgetGroupContextsAsync.
                List<IWidgetBuilder> builders = workspace.Components.Get<IWidgetBuilder>().ToList();
                IEnumerable<IGrouping<Type, object>> layoutGroups = await GetContentGroupsAsync(context.ManagedItems);
                foreach (IGrouping<Type, object> layoutGroup in layoutGroups)
                {
                    IEnumerable<IDrawerContext> subContexts = await CreateWidgetGroupContextsAsync(layoutGroup, builders, context, entityCache);
                    if (subContexts?.Any() == true)
                    {
                        _contexts.AddRange(subContexts);
                        // The break stops after the first group whose builders produce at least
                        // one sub-context, so later groups are never used; e.g. if the first group
                        // is cameras and yields contexts, any group after it is skipped.
                        break;
                    }
                }
                // True only when some group produced sub-contexts; an empty layout, or one that no
                // builder accepts, gives false.
                return _contexts.Count > 0;
            }
            catch (System.Exception e)
            {
                // Any exception is traced and turns into a false result, so callers see a failed
                // initialization rather than an exception.
                Xamarin.Forms.Application.Current.Trace("Error", "error while initializing TileLayoutDrawerContext", e);
            }
            return false;
        }

        private async Task<IEnumerable<IGrouping<Type, object>>> GetContentGroupsAsync(IEnumerable<object> items)
        {
            List<object> allContent = new List<object>();
            // A missing layout, missing content or a null cache result leaves allContent empty,
            // which yields no groups.
            ITileLayoutEntity tileLayout = await GetTileLayoutAsync(items);
            if (tileLayout != null)
            {
                ITileLayoutContent content = await tileLayout.GetContentAsync();
                if (content != null)
                {
                    Lantedor.Sdk.Rest.Client.Helpers.FieldList fields = new Lantedor.Sdk.Rest.Client.Helpers.FieldList();
                    fields.AddProperty(typeof(Lantedor.Sdk.Rest.Client.Client.Model.CameraEntity), nameof(Lantedor.Sdk.Rest.Client.Client.Model.CameraEntity.CameraSubType));
                    List<Entity> subEntities = await EntityCache.GetEntitiesAsync<Entity>(content.Entities, true);
                    if (subEntities != null)
                    {
                        // Cameras take priority: when the extractor returns any, they are the
                        // whole content and all other entities are dropped.
                        IEnumerable<ICameraEntity> cameraEntities = await _cameraExtractorService.ExtractCamerasAsync(subEntities);
                        allContent.AddRange(cameraEntities);
                        if (!cameraEntities.Any())
                        {
                            // Only when no cameras came back does each remaining runtime type
                            // contribute its first entity; e.g. two entities of one type and one
                            // of another give two single-item groups.
                            List<Entity> otherEntities = subEntities.Where(entity => !(entity is ISequenceEntity) && !(entity is ICameraEntity)).ToList();
                            IEnumerable<IGrouping<Type, Entity>> otherEntitiesGrouped = otherEntities.GroupBy(entity => entity.GetType());
                            foreach (IGrouping<Type, Entity> group in otherEntitiesGrouped)
                                allContent.Add(group.FirstOrDefault());
                        }
                    }
                }
            }
            // Grouping by runtime type lets each group be offered to the builders as a unit; e.g.
            // four cameras of one runtime type form a single group of four.
            return allContent.GroupBy(item => item.GetType()).Where(group => group.Any());
        }

        private async Task<ITileLayoutEntity> GetTileLayoutAsync(IEnumerable<object> items)
        {
            ITileLayoutEntity tileLayout = null;
            // Only the first item is used: a null or empty list, a null first item, or a first
            // item that is neither a layout nor a map object gives null.
            if (items == null || !items.Any()) return null;

            object firstItem = items.FirstOrDefault();

            if (firstItem != null)
            {
                switch (firstItem)
                {
                    case ITileLayoutEntity entity:
                        // The layout is re-read from the cache by id rather than used as passed.
                        tileLayout = await EntityCache.GetEntityAsync<ITileLayoutEntity>(entity.Id, true);
                        break;

                    case Workspace.Components.Maps.IEntityMapObject mapObject:
                        tileLayout = await EntityCache.GetEntityAsync<ITileLayoutEntity>(mapObject.EntityId, true);
                        break;
                }
            }

            return tileLayout;
        }
        #endregion Methods
    }

    public sealed class TileLayoutWidgetBuilder : WidgetBuilderBase
    {
        #region Construction

        public TileLayoutWidgetBuilder(DryIoc.IContainer container) : base(container, 0)
        {
        }

        #endregion Construction

        #region IWidgetBuilder

        public override async Task<IDrawerContext> CreateDrawerContextAsync(IWidgetViewContext context, IEntityCacheTask entityCache = null)
        {
            // As in SequenceWidgetBuilder, a missing registration throws here.
            var cameraExtractorService = DryIoc.Resolver.Resolve<ICameraExtractorService>(Container, DryIoc.IfUnresolved.Throw);

            TileLayoutDrawerContext drawerContext = new TileLayoutDrawerContext(this.Workspace, this.WorkspaceSecurityCenterClient, context, cameraExtractorService);
            await drawerContext.InitializeAsync(Workspace, context, entityCache);

            return drawerContext;
        }

        public override async Task<bool> IsSupported(IWidgetViewContext context)
        {
            // Only the first item decides. A concrete TileLayoutEntity is accepted directly and a
            // map object through IsMapObjectOfTypeAsync with TileLayouts; anything else, or an
            // empty list, gives false.
            IList<object> entities = context.ManagedItems;
            if (entities.Count > 0)
            {
                object entity = entities.First();
                switch (entity)
                {
                    case TileLayoutEntity tileLayoutEntity:
                        return true;

                    case Workspace.Components.Maps.IEntityMapObject mapObject:
                        return await IsMapObjectOfTypeAsync(context, mapObject, "TileLayouts");
                }
            }
            return false;
        }

        public override Task<IList<Type>> GetSupportedTypes(IWidgetViewContext context)
        {
            // The list is fixed and does not depend on the context.
            List<Type> result = new List<Type>{typeof(TileLayoutEntity)};
            return Task.FromResult((IList<Type>)result);
        }

        public override IWidgetViewModel CreateViewModel(IWidgetViewContext context)
            => InstanciateViewModel<VideoWidgetViewModel>(context);

        #endregion IWidgetBuilder

        #region Properties

        public override Guid UniqueId => new Guid("{06752912-9CDE-4909-8B4C-05C08B2C2F10}");

        #endregion Properties
    }
}
