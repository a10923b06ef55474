using System;

namespace Lantedor.Mobile.Core.Container
{
    /// <summary>
    /// Container extension able to resolve view models for views
    /// </summary>
    public interface IContainerExtension : Prism.Ioc.IContainerExtension, IContainerProvider, IContainerRegistry
    {
        /// <summary>
        /// Resolves the view model of the specified type for a view.
        /// </summary>
        /// <param name="element">The view.</param>
        /// <param name="viewModelType">The view model type.</param>
        object ResolveViewModelForView(object element, Type viewModelType);
    }

    /// <summary>
    /// Container extension exposing the underlying container
    /// </summary>
    public interface IContainerExtension<TContainer> : IContainerExtension
    {
        /// <summary>
        /// Gets the underlying container.
        /// </summary>
        TContainer Instance { get; }
    }
}
