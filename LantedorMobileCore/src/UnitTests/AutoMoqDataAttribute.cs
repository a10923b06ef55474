using System;
using AutoFixture;
using AutoFixture.AutoMoq;
using AutoFixture.Xunit2;

namespace Lantedor.Mobile.Core.UnitTests
{
    /// <summary>
    /// Represents a AutoMoq-configured FixtureFactory.
    /// </summary>
    public class AutoMoqDataAttribute : AutoDataAttribute
    {
        /// <summary>
        /// Initializes a new instance of the AutoMoqDataAttribute class.
        /// </summary>
        public AutoMoqDataAttribute()
            : base(new Func<IFixture>(() => new Fixture().Customize(new AutoMoqCustomization { ConfigureMembers = true })))
        {
        }
    }
}
