using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Builders;
using Lantedor.Mobile.Windows.Controls.EntityBrowser.ViewModels;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Tests.MobileCore;
using Lantedor.Workspace;
using Lantedor.Workspace.Components.Tiles;
using Moq;
using Newtonsoft.Json.Linq;
using Xunit;
using static Lantedor.Mobile.Interfaces.Pages;

namespace Lantedor.Tests.WindowsControls
{
    public class WindowsControlsTests
    {
        public WindowsControlsTests()
        {
            FormsPlatform.Init();
        }

        [Fact]
        public async Task EntityBrowserListsTheDoorsOfTheClientNarrowedBySearchAndOfflineFilter()
        {
            var doors = new List<Entity> { Entity("Doors", "Main door", "Running"), Entity("Doors", "Side door", "NotRunning"), Entity("Doors", "Garage", "Running") };
            IEntityQuery asked = null;
            var browser = Browser(doors, q => asked = q);
            browser.DefaultEntityTypes = new List<string> { "Doors", "Cameras" };
            browser.SelectedEntityTypes = new List<string> { "Doors" };

            await browser.LoadEntitiesAsync();
            Assert.Equal(new[] { "Doors" }, ((Lantedor.Sdk.Rest.Client.Queries.EntityQuery)asked).EntityTypes);
            Assert.Equal(new[] { "Garage", "Main door", "Side door" }, browser.Entities.Select(x => x.Entity.Name));

            browser.SearchText = "DOOR";
            Assert.Equal(new[] { "Main door", "Side door" }, browser.Entities.Select(x => x.Entity.Name));

            browser.ShowOfflineEntities = false;
            Assert.Equal("Main door", Assert.Single(browser.Entities).Entity.Name);
            Assert.Equal(1, browser.EntityCount);
        }

        [Fact]
        public async Task MultiSelectionReturnsTheItemsStillPicked()
        {
            var items = new List<IEntityItem> { Item(Entity("Cameras", "Lobby", "Running")), Item(Entity("Cameras", "Dock", "Running")), Item(Entity("Cameras", "Roof", "Running")) };
            var page = new MultiSelectionPageViewModel(Mock.Of<INavigationService>());
            var parameters = new MultiSelection.Parameters { Entities = items };

            await page.OnNavigatedTo(parameters);
            page.SelectItemCommand.Execute(items[1]);
            page.DoneCommand.Execute();

            var picked = await parameters.TaskCompletion.Task;
            Assert.Equal(new[] { "Lobby", "Roof" }, picked.Select(x => x.Entity.Name));
        }

        [Fact]
        public async Task TileDashboardBuildsTheTileOfAnEntityThroughTheRegisteredBuilder()
        {
            var tile = Mock.Of<ITileViewModel>();
            var area = Entity("Areas", "Lobby", "Running");
            var areaBuilder = new Mock<ITileViewBuilder>();
            areaBuilder.Setup(b => b.IsSupported(It.Is<object>(o => ((Entity)o).EntityType == "Areas"))).Returns(true);
            areaBuilder.Setup(b => b.CreateViewModelAsync(area, null)).ReturnsAsync(tile);
            var components = new ComponentCollection(type => areaBuilder.Object);
            components.Add(typeof(ITileViewBuilder));
            var workspace = new Mock<IWorkspace>();
            workspace.Setup(w => w.Components).Returns(components);
            var tiles = new TilesService(workspace.Object);

            Assert.Same(tile, await tiles.BuildTile(area));
            Assert.Null(await tiles.BuildTile(Entity("Doors", "Main door", "Running")));
        }

        [Fact]
        public void PersistentSettingsAreSavedAndReadBack()
        {
            new PersistentSettingsService { AutomaticLock = TimeSpan.FromMinutes(2), StretchVideoInTile = true, MaxCamerasPerPage = 12 };

            var settings = new PersistentSettingsService();
            Assert.Equal(TimeSpan.FromMinutes(2), settings.AutomaticLock);
            Assert.True(settings.StretchVideoInTile);
            Assert.Equal(8, settings.MaxCamerasPerPage);
        }

        [Fact]
        public void EnforcedSettingOverridesTheUsersValue()
        {
            var settings = new PersistentSettingsService { MaxCamerasPerPage = 6, AutomaticLock = TimeSpan.FromMinutes(1) };

            settings.ReadEnforcedSettings(new Dictionary<string, object> { ["CamerasPerPage"] = "2", ["AutomaticLock"] = "not a time" });

            Assert.Equal(2, settings.MaxCamerasPerPage);
            Assert.True(settings.MaxCamerasPerPageEnforced);
            Assert.Equal(TimeSpan.FromMinutes(1), settings.AutomaticLock);
            Assert.False(settings.AutomaticLockEnforced);
        }

        /// <summary>
        /// An entity browser on a client that answers with the given entities, listed as items by
        /// the given builder (by default, one item per entity).
        /// </summary>
        internal static EntityBrowserCtlViewModel Browser(List<Entity> entities, Action<IEntityQuery> asked = null, IEntityItemBuilder itemBuilder = null)
        {
            var client = new Mock<IWorkspaceSecurityCenterClient>();
            client.Setup(c => c.GetEntitiesAsync<Entity>(It.IsAny<IEntityQuery>(), It.IsAny<System.Threading.CancellationToken?>()))
                .Callback<IEntityQuery, System.Threading.CancellationToken?>((q, t) => asked?.Invoke(q))
                .ReturnsAsync(entities);
            var builder = new Mock<IEntityItemBuilder>();
            builder.Setup(b => b.CreateEntityItems(It.IsAny<IEnumerable<Entity>>()))
                .ReturnsAsync((IEnumerable<Entity> items) => items.Select(Item).ToList());
            return new EntityBrowserCtlViewModel(client.Object, itemBuilder ?? builder.Object, Mock.Of<INavigationService>());
        }

        internal static Entity Entity(string entityType, string name, string runningState, Entity entity = null)
        {
            entity ??= new Entity();
            entity.LoadFields(JObject.FromObject(new { Id = Guid.NewGuid(), EntityType = entityType, Name = name, RunningState = runningState }));
            return entity;
        }

        private static IEntityItem Item(Entity entity)
        {
            var item = new Mock<IEntityItem>();
            item.SetupAllProperties();
            item.Object.Entity = entity;
            return item.Object;
        }
    }
}
