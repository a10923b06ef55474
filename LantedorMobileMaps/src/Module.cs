/*
 * Registers the maps feature with the workspace. The constructor maps the SDK map entity type to
 * the mobile map entity. RegisterTypes adds the directions and map services as singletons, both
 * map engines as implementations of one interface, the engine and preset services, the default and
 * mobile map object providers and view builders, the searchers, four pages and a main menu page
 * descriptor. After initialization, the QR code handler receives the container.
 */
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Container;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Maps.Components.MapObjectProviders;
using Lantedor.Mobile.Maps.Components.MapObjectViewBuilders;
using Lantedor.Mobile.Maps.Components.MapSearchers;
using Lantedor.Mobile.Maps.Interfaces;
using Lantedor.Mobile.Maps.Pages;
using Lantedor.Mobile.Maps.Pages.Views;
using Lantedor.Mobile.Maps.Services;
using Lantedor.Mobile.Maps.Views;
using Lantedor.Mobile.Windows.Controls.Maps;
using Lantedor.Workspace;
using Lantedor.Workspace.Attributes;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Workspace.Modules;
using Lantedor.Workspace.Pages;
using DryIoc;
using Prism.DryIoc;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Mobile.Maps
{
    [Licensable("PlanManagerBasic")]
    [FeatureAvailability("{320EF5CF-326B-44ED-885C-CCE107054369}")]
    public sealed class Module : WorkspaceModuleBase
    {
        public Module(IWorkspace workspace, IWorkspaceSecurityCenterClient scClient) : base(workspace, scClient)
        {
            // Maps are read as the mobile client's maps, whose map objects carry their names.
            scClient.RegisterEntityTypeMapping(typeof(Sdk.Rest.Client.Client.Model.MapEntity), typeof(Client.Model.MobileMapEntity));
        }

        /// <summary>
        /// IDirectionsService and IMapService are singletons, while IMapEngineService is registered
        /// through ContainerRegistry.Register, which in Prism creates a new instance on each
        /// resolve.
        /// </summary>
        protected override void RegisterTypes()
        {
            RegisterSingletonService<IDirectionsService, DirectionsService>();
            RegisterSingletonService<IMapService, MapService>();
            RegisterMapEngine<NativeMapEngine>();
            RegisterMapEngine<LeafletMapEngine>();
            
            ContainerRegistry.Register<IMapEngineService, MapEngineService>();
            RegisterService<IMapPresetsService, MapPresetsService>();

            RegisterComponent<DefaultMapObjectProvider>();
            RegisterComponent<DefaultMapObjectViewBuilder>();

            RegisterComponent<EntitiesMapSearcher>();
            RegisterComponent<GeocodingMapSearcher>();

            RegisterComponent<MobilesMapObjectProvider>();
            RegisterComponent<MobilesMapObjectViewBuilder>();

            // Each page is registered under its id from Pages.Pages, which is how it is navigated
            // to.
            RegisterPage<SearchPage>(Pages.Pages.MapSearch.Id);
            RegisterPage<MapFilterPage>(Pages.Pages.MapFilter.Id);
            RegisterPage<StreetViewPage>(Pages.Pages.StreetView.Id);
            RegisterPage<MapBrowserPage>(Pages.Pages.MapBrowser.Id);

            RegisterPageDescriptor(new MapPageDescriptor(Mobile.Interfaces.PageContexts.MainMenu));
        }

        /// <summary>
        /// AppendNewImplementation keeps each engine rather than letting the later registration
        /// replace the earlier one, so both can be resolved together as a collection.
        /// </summary>
        private void RegisterMapEngine<TImplementation>() where TImplementation: IMapEngineImplementation
        {
            ContainerRegistry.GetContainer().Register<IMapEngineImplementation, TImplementation>(ifAlreadyRegistered: IfAlreadyRegistered.AppendNewImplementation);
        }

        /// <summary>
        /// This runs after the registrations, so the handler receives a container that already
        /// holds this module's types.
        /// </summary>
        protected override void OnInitialized()
        {
            QrCodeHandler.Initialize(ContainerRegistry.GetContainer());
        }
    }
}
