using Lantedor.Mobile.Core.Container;

namespace Lantedor.Mobile.Core.Extensions
{
    /// <summary>
    /// Lets any object take a service from the app's container.
    /// </summary>
    public static class ServiceExtensions
    {
        public static T GetService<T>(this object caller)
        {
            return InstanceResolver<T>.Resolve();
        }
    }
}
