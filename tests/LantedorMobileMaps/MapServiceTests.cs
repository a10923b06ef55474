/*
 * Checks that the map service gathers map objects from the workspace's providers, keeping only
 * providers whose IsSupported returns true and, on a map that is not geo-referenced, leaving out
 * those that require a geo-reference. Each provider is a Moq mock registered by its runtime type
 * in a component collection, and the workspace mock exposes that collection to the service.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Maps.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Workspace;
using Lantedor.Workspace.Components;
using Lantedor.Workspace.Components.Maps;
using Moq;
using Lantedor.Mobile.Core.Events;
using Xunit;

namespace Lantedor.Tests.MobileMaps
{
    public class MapServiceTests
    {
        /// <summary>
        /// Every call to QueryAsync, whatever its context or token, returns the one list built here
        /// from the given objects.
        /// </summary>
        private static Mock<IMapObjectProvider> Provider(bool isSupported, bool requiresGeoReference, params IMapObject[] mapObjects)
        {
            var provider = new Mock<IMapObjectProvider>();
            provider.Setup(p => p.IsSupported()).Returns(isSupported);
            provider.Setup(p => p.RequiresGeoReference).Returns(requiresGeoReference);
            provider.Setup(p => p.QueryAsync(It.IsAny<MapObjectProviderContext>(), It.IsAny<CancellationToken?>()))
                    .ReturnsAsync(new List<IMapObject>(mapObjects));
            return provider;
        }

        [Fact]
        public async Task MapObjectsComeFromTheProvidersThatServeTheMap()
        {
            var camera = Mock.Of<IMapObject>(o => o.Latitude == 45.5 && o.Longitude == -73.6);
            var door = Mock.Of<IMapObject>();
            var hidden = Mock.Of<IMapObject>();
            var providers = new Dictionary<Type, object>();
            // The factory given here answers each type with the instance stored for it in
            // providers.
            var components = new ComponentCollection(type => providers[type]);
            // The extra interfaces added with As give the three mocks different proxy types, so
            // they don't collide as keys in providers or in the collection.
            foreach (var provider in new object[]
                     {
                         Provider(true, false, camera).Object,
                         Provider(false, false, hidden).As<IComponent>().Object,
                         Provider(true, true, door).As<IDisposable>().Object,
                     })
            {
                providers[provider.GetType()] = provider;
                components.Add(provider.GetType());
            }

            var workspace = Mock.Of<IWorkspace>(w => w.Components == components);
            var client = new Mock<IWorkspaceSecurityCenterClient>();
            var service = new MapService(workspace, client.Object, Mock.Of<INavigationService>(), Mock.Of<IScFontIconService>(),
                                         new EventAggregator(), Mock.Of<IMapEngineService>());

            var onImageMap = await service.QueryMapObjectsAsync(CancellationToken.None, new MapObjectProviderContext(Guid.NewGuid(), Guid.Empty, null, isGeoReferencedMap: false));
            var onGeoMap = await service.QueryMapObjectsAsync(CancellationToken.None, new MapObjectProviderContext(Guid.NewGuid(), Guid.Empty, null));

            Assert.Equal(new[] { camera }, onImageMap);
            // Assert.Equal compares in order, so results are expected in provider order; the
            // second context leaves isGeoReferencedMap at its default, and door is expected, so
            // that default counts as geo-referenced.
            Assert.Equal(new[] { camera, door }, onGeoMap);
        }
    }
}
