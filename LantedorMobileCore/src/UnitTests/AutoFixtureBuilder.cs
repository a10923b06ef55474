using System;
using System.Linq.Expressions;
using AutoFixture;
using AutoFixture.Dsl;

namespace Lantedor.Mobile.Core.UnitTests
{
    /// <summary>
    /// Build specimens but configuring the items fluently.
    /// </summary>
    /// <typeparam name="T">Object type used in the Composer.</typeparam>
    internal sealed class AutoFixtureBuilder<T> : IAutoFixtureBuilder<T>
    {
        /// <summary>
        /// Object builder.
        /// </summary>
        internal IPostprocessComposer<T> Composer { get; private set; }

        /// <summary>
        /// Receives the object builder.
        /// </summary>
        /// <param name="composer">The object builder.</param>
        internal void From(IPostprocessComposer<T> composer)
        {
            // Must be called before any other method, because they all use Composer.
            Composer = composer;
        }

        /// <summary>
        /// Creates a new specimen based on <see cref="Composer"/>.
        /// </summary>
        /// <returns>A specimen of type T.</returns>
        public T Create()
        {
            // Builds only from this composer, so customizations made on the fixture later are not
            // seen.
            return SpecimenFactory.Create<T>(Composer);
        }

        /// <summary>
        /// Performs the specified action on the specimen after creation but before returning it.
        /// </summary>
        /// <param name="action">The action to perform.</param>
        /// <returns>
        /// A builder that will execute the specified <paramref name="action" /> after object creation.
        /// </returns>
        public IAutoFixtureBuilder<T> Do(Action<T> action)
        {
            // Composers are immutable, so the returned one has to be kept or the step is lost.
            Composer = Composer.Do(action);
            return this;
        }

        /// <summary>
        /// Omit all AutoProperties during creation.
        /// </summary>
        /// <returns>
        /// A Builder based on these configurations.
        /// </returns>
        public IAutoFixtureBuilder<T> OmitAutoProperties()
        {
            Composer = Composer.OmitAutoProperties();
            return this;
        }

        /// <summary>
        /// Sets a property on the resulting specimen to the specified value.
        /// </summary>
        /// <typeparam name="TProperty">The type of the property to set.</typeparam>
        /// <param name="propertyPicker">An expression identifying the property to set.</param>
        /// <param name="value">The value with which the property must be initialized.</param>
        /// <returns>
        /// An Builder that will initialize the specific property.
        /// </returns>
        public IAutoFixtureBuilder<T> With<TProperty>(Expression<Func<T, TProperty>> propertyPicker, TProperty value)
        {
            Composer = Composer.With(propertyPicker, value);
            return this;
        }

        /// <summary>
        /// Excludes a property from being automatically initialized on the resulting specimen.
        /// </summary>
        /// <typeparam name="TProperty">The type of the property to omit.</typeparam>
        /// <param name="propertyPicker">An expression identifying the property to omit.</param>
        /// <returns>An Builder that will omit a property during creation.</returns>
        public IAutoFixtureBuilder<T> Without<TProperty>(Expression<Func<T, TProperty>> propertyPicker)
        {
            Composer = Composer.Without(propertyPicker);
            return this;
        }
    }
}
