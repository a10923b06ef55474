/*
 * Declares the intrusion-detection feature and the workspace module that sets it up.
 * FeaturePublisher describes a single feature, off by default and not generally available, and
 * Module is bound to that publisher through its attributes. When the module is built, it maps
 * three entity interfaces to concrete model types on the client. RegisterTypes then binds nine
 * service interfaces to their implementations and registers five map and widget components.
 */
using Lantedor.Mobile.Interface.Configuration;
using Lantedor.Sdk.Rest.Client.Role.Config;
using Lantedor.Workspace.Attributes;
using System.Collections.Generic;

namespace Lantedor.Mobile.IntrusionDetection
{
    public sealed class FeaturePublisher : FeaturePublisherBase
    {
        public const string MainFeatureIdString = "{F6314195-56FA-43A7-AE0E-375FCCC1172D}";

        /// <summary>
        /// Expression-bodied, so each read builds a new list holding one descriptor at version
        /// 1.0.0.0.
        /// </summary>
        public override List<FeatureDescriptor> FeatureDescriptors => new List<FeatureDescriptor>
        {
            new FeatureDescriptor(KnownFeatures.IntrusionDetectionId, new System.Version(1, 0, 0, 0),
                "Intrusion Detection",
                "This feature enables Intrusion Detection support.")
            {
                // Both flags are false, so the feature starts disabled and is marked as not
                // generally available.
                EnabledByDefault = false,
                GeneralAvailability = false
            }
        };
    }

    /// <summary>
    /// These attributes tie the module to FeaturePublisher and to the MainFeatureIdString value
    /// declared above.
    /// </summary>
    [FeaturePublishing(typeof(FeaturePublisher))]
    [FeatureAvailability(FeaturePublisher.MainFeatureIdString)]
    public sealed class Module : Workspace.Modules.WorkspaceModuleBase
    {
        public Module(Workspace.IWorkspace workspace, Mobile.Interfaces.Services.IWorkspaceSecurityCenterClient client)
            : base(workspace, client)
        {
            // Each call pairs an entity interface with the concrete model type registered for it
            // on the client.
            client.RegisterEntityTypeMapping(typeof(Sdk.Rest.Client.Client.Interfaces.IIntrusionInputDeviceEntity),
                typeof(Sdk.Rest.Client.Client.Model.IntrusionInputDeviceEntity));

            client.RegisterEntityTypeMapping(typeof(Sdk.Rest.Client.Client.Interfaces.IOutputDeviceEntity),
                typeof(Sdk.Rest.Client.Client.Model.OutputDeviceEntity));

            client.RegisterEntityTypeMapping(typeof(Interface.IMobileMapEntity),
                typeof(Client.Model.MobileMapEntity));
        }

        /// <summary>
        /// Empty, so initialization adds no work of its own in this module.
        /// </summary>
        protected override void OnInitialized()
        {

        }

        protected override void RegisterTypes()
        {
            // Each call binds an interface to its implementation; the synchronizer's constructor
            // takes the tracker, notifier, aggregator and downloader registered here.
            RegisterService<Interfaces.Services.IIntrusionEntityWrapper, Services.IntrusionEntityWrapper>();
            RegisterService<Interfaces.Services.IIntrusionEventPublisher, Services.IntrusionEventPublisher>();
            RegisterService<Interfaces.Services.IIntrusionEntityStateChangeNotifier, Services.IntrusionEntityStateChangeNotifier>();
            RegisterService<Interfaces.Services.IIntrusionEntityFilter, Services.IntrusionEntityFilter>();
            RegisterService<Interfaces.Services.IEntityMapObjectTracker, Services.EntityMapObjectTracker>();
            RegisterService<Interfaces.Services.IIntrusionEntityDownloader, Services.IntrusionEntityDownloader>();
            RegisterService<Interfaces.Services.IIntrusionEntityStateChangeHandlerAggregator, Services.IntrusionEntityStateChangeHandlerAggregator>();
            RegisterService<Mobile.Interfaces.Services.IIntrusionDetectionMapObjectViewSynchronizer, Services.IntrusionDetectionMapObjectViewSynchronizer>();
            RegisterService<Interfaces.Services.IIntrusionEntityMapObjectViewUpdater, Services.IntrusionEntityMapObjectViewUpdater>();
            // Components are registered by concrete type, without an interface.
            RegisterComponent<Maps.IntrusionMapObjectProvider>();
            RegisterComponent<Maps.IntrusionMapObjectViewBuilder>();

            RegisterComponent<Components.Widgets.InputWidgetBuilder>();
            RegisterComponent<Components.Widgets.IntrusionAreaWidgetBuilder>();
            RegisterComponent<Components.Widgets.OutputWidgetBuilder>();
        }
    }
}
