/*
 * Checks that every Icons value except None has an IconSource attribute with a non-empty name,
 * collecting the failing values so that the assertion shows them all.
 */
using System;
using System.Linq;
using Lantedor.Attributes;
using Lantedor.Enums;
using Lantedor.Extensions;
using Xunit;

namespace Lantedor.Tests.WindowsControls
{
    public class IconTests
    {
        [Fact]
        public void EveryIconButNoneNamesItsGlyph()
        {
            var unnamed = Enum.GetValues(typeof(Icons)).Cast<Icons>()
                              .Where(icon => icon != Icons.None && string.IsNullOrEmpty(icon.GetAttributeValue<IconSourceAttribute, string>(attribute => attribute.Name)))
                              .ToList();

            Assert.Empty(unnamed);
        }
    }
}
