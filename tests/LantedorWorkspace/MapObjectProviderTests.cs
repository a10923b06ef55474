/*
 * Checks that a map object provider offering a read-only list of two entity types reports itself
 * supported and returns both types when the allowed types service is built with null.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Workspace.Components.Maps;
using Xunit;

namespace Lantedor.Tests.Workspace
{
    /// <summary>
    /// A map object provider's types as the allowed types service filters them.
    /// </summary>
    public class MapObjectProviderTests
    {
        private sealed class DoorsAndShapesProvider : MapObjectProviderBase
        {
            public DoorsAndShapesProvider(IAllowedEntityTypeService allowedEntityTypeService) : base(allowedEntityTypeService)
            {
            }

            /// <summary>
            /// A new read-only collection on each read, so any attempt by the base class to modify
            /// the list would throw.
            /// </summary>
            protected override IList<string> SupportedEntityTypes => new ReadOnlyCollection<string>(new[] { "Doors", "Shapes" });
        }

        [Fact]
        public void AProviderOfReadOnlyTypesKeepsThoseTheUserMaySee()
        {
            var provider = new DoorsAndShapesProvider(new AllowedEntityTypeService(null));

            Assert.True(provider.IsSupported());
            Assert.Equal(new[] { "Doors", "Shapes" }, provider.GetSupportedEntityTypes());
        }
    }
}
