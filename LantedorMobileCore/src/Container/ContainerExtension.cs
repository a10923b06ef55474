using System;
using DryIoc;

namespace Lantedor.Mobile.Core.Container
{
    /// <summary>
    /// The app's container: Prism's DryIoc extension, which also resolves view models for their
    /// views.
    /// </summary>
    public class ContainerExtension : Prism.DryIoc.DryIocContainerExtension, IContainerExtension<IContainer>
    {
        public ContainerExtension(IContainer container) : base(container)
        {
        }

        /// <summary>
        /// The view is given to the resolution, so the services the view model takes (its
        /// navigation service first) know the page or view they serve.
        /// </summary>
        public object ResolveViewModelForView(object element, Type viewModelType)
        {
            return Instance.Resolve(viewModelType, new[] { element });
        }
    }
}
