using Microsoft.Extensions.DependencyInjection;

namespace Lantedor.Mobile.Core.UnitTests
{
    /// <summary>
    /// Represents the base class for a startup class that uses this <see cref="IAutoFixtureService"/> package.
    /// </summary>
    /// <remarks>
    /// A developer may override this class to sezalize various services used by a test project.
    /// </remarks>
    public abstract class StartupBase
    {
        /// <summary>
        /// Configures the services to add when defining test units.
        /// </summary>
        public virtual void ConfigureServices(IServiceCollection services)
        {
            // Transient registration gives each resolution its own fixture, so state does not leak
            // between tests.
            services.AddTransient<IAutoFixtureService, AutoFixtureService>();
        }
    }
}
