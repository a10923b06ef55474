/*
 * Prism's dependency service exposed through IDependencyService with nothing added.
 */
namespace Lantedor.Mobile.Core.Services
{
    public class DependencyService : Prism.Services.DependencyService, IDependencyService
    {
    }
}
