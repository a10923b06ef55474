/*
 * Starts the workspace test app with a test module and checks what loading modules produces. The
 * module's widget builder and pages must be registered and reachable by navigation, both through
 * the module's page id and through the descriptor's id. A second test starts the licensed module
 * under two licences and checks that it loads only when its feature flag is on.
 */
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Tests.MobileCore;
using Lantedor.Workspace.Components.Widgets;
using Xamarin.Forms;
using Xunit;

namespace Lantedor.Tests.Workspace
{
    [Collection(nameof(ApplicationBaseTests))]
    public sealed class ModuleLoadingTests
    {
        [Fact]
        public async Task AModuleRegistersItsPagesAndWidgetBuilderWhichAreThenReachable()
        {
            var app = WorkspaceTestApp.Start(null, typeof(TestModule));
            var workspace = app.Workspace;
            var loaded = false;
            workspace.ModulesLoaded += (sender, args) => loaded = true;

            // ModulesLoaded is checked only after this await completes.
            await ((Lantedor.Workspace.MobileWorkspace)workspace).LoadModulesAsync();

            Assert.True(loaded);
            Assert.IsType<TestWidgetBuilder>(Assert.Single(workspace.Components.Get<IWidgetBuilder>()));
            Assert.Contains(workspace.Pages, page => page.UniqueId == TestPageDescriptor.Id);

            Assert.True((await app.RootNavigation.NavigateAsync("/NavigationPage/" + TestModule.PageId)).Success);
            Assert.IsType<TestPage>(((NavigationPage)app.MainPage).CurrentPage);
            // ToString("B") gives the braced form {xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}, which is
            // upper-cased here to form the page name.
            Assert.True((await app.RootNavigation.NavigateAsync("/NavigationPage/" + TestPageDescriptor.Id.ToString("B").ToUpper())).Success);
            Assert.IsType<TestMenuPage>(((NavigationPage)app.MainPage).CurrentPage);
        }

        [Fact]
        public async Task ALicensableModuleLoadsOnlyWhenTheLicenceHoldsItsFlag()
        {
            // The module's flag is off while another flag is on, so only its own flag decides
            // whether it loads.
            var unlicensed = WorkspaceTestApp.Start(WorkspaceTestApp.Licence(new { OmnicastFeaturesEnabled = false, SynergisFeaturesEnabled = true }), typeof(LicensedTestModule));
            await ((Lantedor.Workspace.MobileWorkspace)unlicensed.Workspace).LoadModulesAsync();

            Assert.Empty(unlicensed.Workspace.Components.Get<IWidgetBuilder>());
            Assert.Empty(unlicensed.Workspace.Pages);

            var licensed = WorkspaceTestApp.Start(WorkspaceTestApp.Licence(new { OmnicastFeaturesEnabled = true }), typeof(LicensedTestModule));
            await ((Lantedor.Workspace.MobileWorkspace)licensed.Workspace).LoadModulesAsync();

            Assert.Single(licensed.Workspace.Components.Get<IWidgetBuilder>());
            Assert.Single(licensed.Workspace.Pages);
        }
    }
}
