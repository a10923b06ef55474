using System;
using System.Collections.Generic;
using AutoFixture;
using AutoFixture.AutoMoq;
using AutoFixture.Dsl;
using AutoFixture.Kernel;

namespace Lantedor.Mobile.Core.UnitTests
{
    /// <summary>
    /// Implements the <see cref="IAutoFixtureService"/> based on the AutoFixture framework.
    /// </summary>
    internal sealed class AutoFixtureService : IAutoFixtureService
    {
        /// <summary>
        /// A single fixture per service instance, so Freeze, Inject and Register calls affect every
        /// later request.
        /// </summary>
        private readonly IFixture _fixture;

        /// <summary>
        /// Initializes an instance of <see cref="AutoFixtureService"/>.
        /// </summary>
        public AutoFixtureService()
        {
            // ConfigureMembers makes AutoMoq mocks return fixture-generated values for their
            // members as well.
            _fixture = new Fixture().Customize(new AutoMoqCustomization { ConfigureMembers = true });
        }

        /// <summary>
        /// Fills an <see cref="ICollection{T}"/> with random items.
        /// </summary>
        /// <typeparam name="T">Object type in the collection.</typeparam>
        /// <param name="collection">A collection containing random objects.</param>
        public void AddManyTo<T>(ICollection<T> collection)
        {
            CollectionFiller.AddManyTo(_fixture, collection);
        }

        /// <summary>
        /// Fills an <see cref="ICollection{T}"/> with random items.
        /// </summary>
        /// <typeparam name="T">Object type in the collection.</typeparam>
        /// <param name="collection">A collection containing random objects.</param>
        /// <param name="repeatCount">The number of objects in the collection.</param>
        public void AddManyTo<T>(ICollection<T> collection, int repeatCount)
        {
            CollectionFiller.AddManyTo(_fixture, collection, repeatCount);
        }

        /// <summary>
        /// Fills an <see cref="ICollection{T}"/> with random items.
        /// </summary>
        /// <typeparam name="T">Object type in the collection.</typeparam>
        /// <param name="collection">A collection containing random objects.</param>
        /// <param name="creator">A creator that creates a random object of type <typeparamref name="T"/>.</param>
        public void AddManyTo<T>(ICollection<T> collection, Func<T> creator)
        {
            CollectionFiller.AddManyTo(_fixture, collection, creator);
        }

        /// <summary>
        /// Used to build an instance of <typeparamref name="T"/>. 
        /// </summary>
        /// <typeparam name="T">Model type returned.</typeparam>
        /// <returns>An <see cref="IAutoFixtureBuilder{T}"/> </returns>
        public IAutoFixtureBuilder<T> Build<T>()
        {
            // The builder wraps a fresh composer, so its settings apply only to objects created
            // through it, not to the fixture.
            IAutoFixtureBuilder<T> instance = new AutoFixtureBuilder<T>();
            ((AutoFixtureBuilder<T>)instance).From(_fixture.Build<T>());
            return instance;
        }

        /// <summary>
        /// Creates a new random object of type <typeparamref name="T"/>.
        /// </summary>
        /// <typeparam name="T">The type of object to crea.</typeparam>
        /// <returns>A random instance of <typeparamref name="T"/></returns>
        public T Create<T>()
        {
            return SpecimenFactory.Create<T>(_fixture);
        }

        /// <summary>
        /// Creates an infinite sequence of random objects of type <typeparamref name="T"/>.
        /// </summary>
        /// <typeparam name="T">The type of objects to create.</typeparam>
        /// <returns>An <see cref="IEnumerable{T}"/> which represents a random collection of type <typeparamref name="T"/>.</returns>
        public IEnumerable<T> CreateMany<T>()
        {
            return SpecimenFactory.CreateMany<T>(_fixture);
        }

        /// <summary>
        /// Creates a random collection of the specified number of objects.
        /// </summary>
        /// <typeparam name="T">The type of objects to create.</typeparam>
        /// <param name="count">The number of objects to create.</param>
        /// <returns>An <see cref="IEnumerable{T}"/> which represents a random collection of type <typeparamref name="T"/>.</returns>
        public IEnumerable<T> CreateMany<T>(int count)
        {
            return SpecimenFactory.CreateMany<T>(_fixture, count);
        }

        /// <summary>
        /// Customize an IFixture instance for the type of the object builder.
        /// </summary>
        /// <typeparam name="T">Model type returned.</typeparam>
        /// <param name="creatorTransformation">The <see cref="IAutoFixtureBuilder{T}"/> tranformation action.</param>
        public void Customize<T>(Func<IAutoFixtureBuilder<T>, IAutoFixtureBuilder<T>> creatorTransformation)
        {
            // Registers the transformed composer as the fixture's rule for T, replacing any
            // earlier customization.
            _fixture.Customize<T>(objectBuilder =>
            {
                IAutoFixtureBuilder<T> instance = new AutoFixtureBuilder<T>();
                ((AutoFixtureBuilder<T>)instance).From(objectBuilder);
                // apply the creatorTransformation on the builder
                var transformed = creatorTransformation?.Invoke(instance);
                // A null transformation, or one returning a builder of another type, makes this
                // cast fail or throw when T is requested.
                return ((AutoFixtureBuilder<T>)transformed).Composer;
            });
        }

        /// <summary>
        /// Freezes any request for the type of <typeparamref name="T"/> and gets a new instance.
        /// </summary>
        /// <typeparam name="T">The type of object to create and freeze.</typeparam>
        /// <returns>An instance of type <typeparamref name="T"/>.</returns>
        public T Freeze<T>()
        {
            // Later requests for T return this same instance.
            return _fixture.Freeze<T>();
        }

        /// <summary>
        /// Freezes any request for the type of <typeparamref name="T"/>.
        /// </summary>
        /// <typeparam name="T">The type of object to create and freeze.</typeparam>
        /// <param name="creatorTransformation">The <see cref="IAutoFixtureBuilder{T}"/> tranformation action.</param>
        /// <returns>An instance of type <typeparamref name="T"/>.</returns>
        public T Freeze<T>(Func<IAutoFixtureBuilder<T>, IAutoFixtureBuilder<T>> creatorTransformation)
        {
            // Customization comes first so the frozen value is built with the transformation
            // applied.
            Customize<T>(creatorTransformation);
            var value = SpecimenFactory.Create<T>(_fixture);
            // Inject fixes the value, so all later requests for T return it.
            _fixture.Inject(value);
            return value;
        }

        /// <summary>
        /// Registers an instance.
        /// </summary>
        /// <typeparam name="T">Model type returned.</typeparam>
        /// <param name="item">The instance.</param>
        public void Inject<T>(T item)
        {
            // Every later request for T returns this exact item.
            _fixture.Inject(item);
        }

        /// <summary>
        /// Registers a specific Func{T} for creating items.
        /// </summary>
        /// <typeparam name="T">Model type returned.</typeparam>
        /// <param name="creator">The Func{T} to be used for the creation of T.</param>
        public void Register<T>(Func<T> creator)
        {
            // Each call is passed straight to the fixture, and the latest registration for T wins.
            _fixture.Register<T>(creator);
        }

        /// <summary>
        /// Registers a specific Func{T1, T} for creating items.
        /// </summary>
        /// <typeparam name="TInput1">The type of the first input value.</typeparam>
        /// <typeparam name="T">The type of the output.</typeparam>
        /// <param name="creator">The Func{T1, T} to be used for the creation of T.</param>
        public void Register<TInput1, T>(Func<TInput1, T> creator)
        {
            _fixture.Register<TInput1, T>(creator);
        }

        /// <summary>
        /// The forwarding Func{T1, T2} creator.
        /// </summary>
        /// <typeparam name="TInput1">The type of the first input value.</typeparam>
        /// <typeparam name="TInput2">The type of the second input value.</typeparam>
        /// <typeparam name="T">The type of the output.</typeparam>
        /// <param name="creator">The Func{T1, T2, T} to be used for the creation of T.</param>
        public void Register<TInput1, TInput2, T>(Func<TInput1, TInput2, T> creator)
        {
            _fixture.Register<TInput1, TInput2, T>(creator);
        }

        /// <summary>
        /// The forwarding Func{T1, T2, T3} creator.
        /// </summary>
        /// <typeparam name="TInput1">The type of the first input value.</typeparam>
        /// <typeparam name="TInput2">The type of the second input value.</typeparam>
        /// <typeparam name="TInput3">The type of the third input value.</typeparam>
        /// <typeparam name="T">The type of the output.</typeparam>
        /// <param name="creator">The Func{T1, T2, T3, T} to be used for the creation of T.</param>
        public void Register<TInput1, TInput2, TInput3, T>(Func<TInput1, TInput2, TInput3, T> creator)
        {
            _fixture.Register<TInput1, TInput2, TInput3, T>(creator);
        }

        /// <summary>
        /// The forwarding Func{T1, T2, T3, T4} creator.
        /// </summary>
        /// <typeparam name="TInput1">The type of the first input value.</typeparam>
        /// <typeparam name="TInput2">The type of the second input value.</typeparam>
        /// <typeparam name="TInput3">The type of the third input value.</typeparam>
        /// <typeparam name="TInput4">The type of the fourth input value.</typeparam>
        /// <typeparam name="T">The type of the output.</typeparam>
        /// <param name="creator">The Func{T1, T2, T3, T4, T} to be used for the creation of T.</param>
        public void Register<TInput1, TInput2, TInput3, TInput4, T>(Func<TInput1, TInput2, TInput3, TInput4, T> creator)
        {
            _fixture.Register<TInput1, TInput2, TInput3, TInput4, T>(creator);
        }
    }
}
