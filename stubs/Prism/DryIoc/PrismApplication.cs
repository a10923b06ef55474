// A stand-in for Prism.DryIoc on this machine: the application whose container is DryIoc.
using DryIoc;
using Prism.Ioc;

namespace Prism.DryIoc
{
    public abstract class PrismApplication : PrismApplicationBase
    {
        protected PrismApplication()
            : this(null)
        {
        }

        protected PrismApplication(IPlatformInitializer platformInitializer)
            : base(platformInitializer)
        {
        }

        protected virtual Rules CreateContainerRules() => DryIocContainerExtension.DefaultRules;

        protected override IContainerExtension CreateContainerExtension()
            => new DryIocContainerExtension(new Container(CreateContainerRules()));
    }
}
