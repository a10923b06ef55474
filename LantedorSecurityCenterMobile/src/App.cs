using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Modules;
using InitializationMode = Prism.Modularity.InitializationMode;

namespace Lantedor.SecurityCenterMobile.Common
{
    /// <summary>
    /// The application shared by the platform heads: the head passes its initializer, and each
    /// part's module goes in the catalog.
    /// </summary>
    public partial class App : ApplicationBase, IDiagnosticHost
    {
        public IDiagnosticTracer DiagnosticTracer { get; } = new DiagnosticTracer();

        public App(IPlatformInitializer platformInitializer)
            : base(platformInitializer)
        {
        }

        /// <summary>
        /// The modules load in the order they are added here.
        /// </summary>
        protected override void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
            base.ConfigureModuleCatalog(moduleCatalog);
            // The application module holds the sign-on pages, so it loads at start; the others load
            // once signed on, when the system's licence is known.
            moduleCatalog.AddModule<Lantedor.Mobile.Application.Module>("Lantedor.Mobile.Application");
            moduleCatalog.AddModule<Lantedor.Mobile.AccessControl.Module>("Lantedor.Mobile.AccessControl", InitializationMode.OnDemand);
            moduleCatalog.AddModule<Lantedor.Mobile.General.Module>("Lantedor.Mobile.General", InitializationMode.OnDemand);
            moduleCatalog.AddModule<Lantedor.Mobile.AutoVu.Module>("Lantedor.Mobile.AutoVu", InitializationMode.OnDemand);
            moduleCatalog.AddModule<Lantedor.Mobile.Video.Module>("Lantedor.Mobile.Video", InitializationMode.OnDemand);
            moduleCatalog.AddModule<Lantedor.Mobile.Maps.Module>("Lantedor.Mobile.Maps", InitializationMode.OnDemand);
            moduleCatalog.AddModule<Lantedor.Mobile.MissionControl.Module>("Lantedor.Mobile.MissionControl", InitializationMode.OnDemand);
            moduleCatalog.AddModule<Lantedor.Mobile.Correlation.Module>("Lantedor.Mobile.Correlation", InitializationMode.OnDemand);
            moduleCatalog.AddModule<Lantedor.Mobile.IntrusionDetection.Module>("Lantedor.Mobile.IntrusionDetection", InitializationMode.OnDemand);
        }
    }
}
