/*
 * Checks CountToBooleanConverter: a count gives true only when strictly above HigherThan,
 * IsInverted flips that, and null gives false even when inverted.
 */
using System.Globalization;
using Lantedor.Mobile.UI.Core.Converters;
using Xunit;

namespace Lantedor.Tests.MobileUICore
{
    public class ConverterTests
    {
        [Fact]
        public void CountToBooleanComparesWithHigherThanAndInvertsOnlyCounts()
        {
            var converter = new CountToBooleanConverter { HigherThan = 2 };
            var inverted = new CountToBooleanConverter { HigherThan = 2, IsInverted = true };

            Assert.Equal(true, converter.Convert(3, typeof(bool), null, CultureInfo.InvariantCulture));
            // 2 is not above HigherThan 2, so the result is false.
            Assert.Equal(false, converter.Convert(2, typeof(bool), null, CultureInfo.InvariantCulture));
            Assert.Equal(true, inverted.Convert(2, typeof(bool), null, CultureInfo.InvariantCulture));
            Assert.Equal(false, inverted.Convert(null, typeof(bool), null, CultureInfo.InvariantCulture));
        }
    }
}
