namespace Lantedor.Mobile.AccessControl.Components.Widgets
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using Lantedor.Mobile.Interfaces.Data;
    using Lantedor.Mobile.Interfaces.Services;
    using Lantedor.Mobile.MissionControl.Maps;
    using Lantedor.Mobile.MissionControl.Models;
    using Lantedor.Mobile.MissionControl.Services;
    using Lantedor.Mobile.Windows.Controls.Widgets;
    using Lantedor.Sdk.Rest.Client.Client.Model;
    using Lantedor.Workspace;
    using Lantedor.Workspace.SecurityCenterClient;

    /// <summary>
    /// The microexperience drawer context
    /// </summary>
    public sealed class IncidentOverviewDrawerContext : DrawerContextBase
    {
        private readonly IVideoWidgetDataExtractorService _videosExtractorService;

        /// <summary>
        /// Automatically build widget.
        /// </summary>
        public override bool AutoBuildSecondaryWidgets => true;

        /// <summary>
        /// Express drawer has compact secondary widgets
        /// </summary>
        public override bool HasCompactSecondaryWidgets => true;

        /// <summary>
        /// Never close main drawer when showing secondary
        /// </summary>
        public override bool StayOpenOnBack => true;

        /// <summary>
        /// Initializes a new instance of the <see cref="IncidentOverviewDrawerContext"/> class.
        /// </summary>
        /// <param name="workspace">The running workspace.</param>
        /// <param name="workspaceSecurityCenterClient">The security center client wrapper.</param>
        /// <param name="context">The context.</param>
        /// <param name="videosExtractorService">The video extractor service.</param>
        public IncidentOverviewDrawerContext(IWorkspace workspace, 
                                            IWorkspaceSecurityCenterClient workspaceSecurityCenterClient, 
                                            IWidgetViewContext context,
                                            IVideoWidgetDataExtractorService videosExtractorService) : base(workspace, workspaceSecurityCenterClient, context)
        {
            this._videosExtractorService = videosExtractorService;
        }

        /// <summary>
        /// Gets the entities that serves as parents for this context's available components.
        /// This method can never return <see langword="null" />. 
        /// Empty array are accepted.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <returns>
        ///  A multi-entity collection with parent entities.
        /// </returns>
        public override async Task<IList<object>> GetMainEntitiesAsync(IList<object> items)
        {
            // The parent entities are the incoming items, passed through unchanged.
            return await Task.FromResult(items);
        }

        /// <summary>
        /// Gets the privileges required on specified entities in order for this view to become available.
        /// If this property returns false, the action pane will always display this <see cref="T:Lantedor.Mobile.Windows.Controls.Widgets.WidgetViewContextBase" /> regardless of the privileges.
        /// </summary>
        /// <param name="items">The entities.</param>
        /// <returns>
        /// A multi-entity collection with privileged entities as well as entities.
        /// </returns>
        /// <remarks>
        /// This property is only useful if <see cref="P:Lantedor.Mobile.Windows.Controls.Widgets.WidgetViewContextBase.RequireEntityForMainWidgets" /> returns <see langword="true" />.
        /// </remarks>
        public override IEntitiesPrivileges GetMainEntitiesPrivileges(IList<object> items)
        {
            // No privileges are requested, so the main widgets never depend on the user's rights
            // over the items.
            return new EntitiesPrivileges()
            {
                PrivilegeData = Array.Empty<EntityPrivilegeData>(),
                RequireNoPrivileges = true,
            };
        }

        /// <summary>
        /// Gets the privileges.
        /// </summary>
        /// <param name="secondaryEntities">The secondary entities.</param>
        /// <returns></returns>
        public override IEntitiesPrivileges GetSecondaryEntitiesPrivileges(IList<object> secondaryEntities)
        {
            var entitiesPrivileges = new EntitiesPrivileges();
            // Only cameras add requests, either as camera entities or through the camera of a
            // video widget data item. Other types are ignored. An empty list gives an empty
            // privilege set.
            foreach (var entity in secondaryEntities)
            {
                switch (entity)
                {
                    case CameraEntity cameraEntity:
                        entitiesPrivileges.AddRequest(cameraEntity, PrivilegeHelper.CameraPrivileges);
                        break;
                    case VideoWidgetData videoData:
                        entitiesPrivileges.AddRequest(videoData.Camera, PrivilegeHelper.CameraPrivileges);
                        break;
                }
            }

            return entitiesPrivileges;
        }

        /// <summary>
        /// Gets the secondary entities asynchronously.
        /// </summary>
        /// <param name="items">The parent entities.</param>
        /// <returns>A valid collection of entities used to build the non-primary components.</returns>
        public override async Task<IList<object>> GetSecondaryEntitiesAsync(IList<object> items)
        {
            // An incident item takes precedence over a map object. Only the first match of either
            // kind is used.
            var incident = items.OfType<IIncidentItem>().FirstOrDefault() ??
                           items.OfType<McIncidentMapObject>().FirstOrDefault()?.Incident;
            // Videos are looked up only from the incident's location entity. With no incident or
            // no location, null is returned rather than an empty list.
            if (incident?.LocationEntity != null)
                return (await this._videosExtractorService.ExtractVideosAsync(new List<object>
                    {
                        incident.LocationEntity
                    }, incident.TriggerTime - System.TimeSpan.FromSeconds(10)))
                    .Cast<object>().ToList();
            return null;
        }
    }
}
