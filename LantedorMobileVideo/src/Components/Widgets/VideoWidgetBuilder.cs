/*
 * Builds the camera video widget for the mobile workspace. It declares the camera fields the
 * entity cache must load, the item types the widget can manage together, and a fixed identifier.
 * IsSupported gates the widget on the mobile video feature and on the kind of managed item.
 * CreateDrawerContextAsync returns a drawer context that has already been initialized.
 */
using Lantedor.Mobile.Interface.Configuration;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Video.Components.Widgets.ViewModels;
using Lantedor.Mobile.Windows.Controls.Widgets;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Workspace.Components.Widgets;
using static Lantedor.Sdk.Rest.Client.Client.Enumerations.EntityTypes;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Lantedor.Mobile.Video.Components.Widgets
{
    /// <summary>
    /// Camera widget builder
    /// </summary>
    public sealed class VideoWidgetBuilder : WidgetBuilderBase, IMultipleItemsWidgetBuilder
    {
        #region Properties
        /// <summary>
        /// Keyed by the "Cameras" entity type name. It lists the four camera fields the cache must
        /// fetch, and each read builds a new dictionary.
        /// </summary>
        public override Dictionary<string, FieldList> EntityCacheFields => new Dictionary<string, FieldList>
        {
            { nameof(Cameras), new FieldList(nameof(CameraEntity.CameraSubType),
                                             nameof(CameraEntity.RecordingState),
                                             nameof(CameraEntity.ThumbnailId),
                                             nameof(CameraEntity.EncryptionEnabled))}
        };

        public List<Type> ManagedMultipleItemsTypes => new List<Type>
        {
            typeof(CameraEntity),
            typeof(VideoWidgetData)
        };

        /// <summary>
        /// Each read parses the same literal, so the identity stays constant across instances.
        /// </summary>
        public override Guid UniqueId => new Guid("{D827575B-0CA8-4D54-A920-A3448C86A84D}");
        #endregion

        #region Constructors
        public VideoWidgetBuilder(DryIoc.IContainer container) : base(container, priority: 0)
        {
        }
        #endregion

        #region Overridden methods
        public async override Task<IDrawerContext> CreateDrawerContextAsync(IWidgetViewContext context, IEntityCacheTask entityCache = null)
        {
            var drawerContext = new VideoDrawerContext(Workspace, WorkspaceSecurityCenterClient, context);
            // The context is awaited through InitializeAsync before it is returned, so callers
            // receive a ready context. entityCache may be null, which is its default.
            await drawerContext.InitializeAsync(Workspace, context, entityCache);
            return drawerContext;
        }

        public override IWidgetViewModel CreateViewModel(IWidgetViewContext context) => InstanciateViewModel<VideoWidgetViewModel>(context);

        public async override Task<bool> IsSupported(IWidgetViewContext context)
        {
            // The feature check comes first, so a disabled feature returns false whatever the
            // items are.
            if (!WorkspaceSecurityCenterClient.FeatureManager.IsEnabled(KnownFeatures.MobileVideoId))
                return false;

            // The first item that matches one of the three cases decides the result, and items of
            // other kinds are skipped. For example, [camera entity, door entity] gives true and
            // [door entity, camera entity] gives false. An empty list falls through to false.
            foreach (var entity in context.ManagedItems)
            {
                switch (entity)
                {
                    case Entity e:
                        return e.EntityType == nameof(Cameras);
                    case IEntityMapObject mapObject:
                        // Map objects are checked asynchronously against the context to see
                        // whether they represent cameras.
                        return await IsMapObjectOfTypeAsync(context, mapObject, nameof(Cameras));
                    case VideoWidgetData widgetData:
                        return true;
                }
            }

            return false;
        }

        public override Task<IList<Type>> GetSupportedTypes(IWidgetViewContext context)
        {
            // Only CameraEntity is reported here, unlike ManagedMultipleItemsTypes, which also
            // lists VideoWidgetData.
            List<Type> supportedTypes = new List<Type>
            {
                typeof(CameraEntity)
            };
            return Task.FromResult<IList<Type>>(supportedTypes);
        }

        #endregion
    }
}
