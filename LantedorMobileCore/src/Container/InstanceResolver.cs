using Prism;

namespace Lantedor.Mobile.Core.Container
{
    /// <summary>
    /// Resolves T from the container of the running application; default(T) when there is no
    /// such application.
    /// </summary>
    public sealed class InstanceResolver<T>
    {
        public static T Resolve()
        {
            var container = (Xamarin.Forms.Application.Current as PrismApplicationBase)?.Container;
            return container == null ? default : (T)container.Resolve(typeof(T));
        }

        public static implicit operator T(InstanceResolver<T> instanceResolver) => Resolve();
    }
}
