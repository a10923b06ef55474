/*
 * Puts test-object generation behind two interfaces. IAutoFixtureService creates, registers,
 * injects and freezes instances, while IAutoFixtureBuilder<T> customizes one type fluently before
 * Create.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Lantedor.Mobile.Core.UnitTests
{
    public interface IAutoFixtureBuilder<T>
    {
        T Create();

        IAutoFixtureBuilder<T> Do(Action<T> action);

        IAutoFixtureBuilder<T> OmitAutoProperties();

        /// <summary>
        /// With fixes the value of the property chosen by the expression, and Without leaves that
        /// property unset. Each returns the builder so calls can be chained.
        /// </summary>
        IAutoFixtureBuilder<T> With<TProperty>(
            Expression<Func<T, TProperty>> propertyPicker,
            TProperty value);

        IAutoFixtureBuilder<T> Without<TProperty>(Expression<Func<T, TProperty>> propertyPicker);
    }

    public interface IAutoFixtureService
    {
        void AddManyTo<T>(ICollection<T> collection);

        void AddManyTo<T>(ICollection<T> collection, int repeatCount);

        void AddManyTo<T>(ICollection<T> collection, Func<T> creator);

        IAutoFixtureBuilder<T> Build<T>();

        T Create<T>();

        IEnumerable<T> CreateMany<T>();

        IEnumerable<T> CreateMany<T>(int count);

        /// <summary>
        /// Customize receives a builder and returns one, so callers chain With, Without or Do on
        /// the builder they get and then return it.
        /// </summary>
        void Customize<T>(Func<IAutoFixtureBuilder<T>, IAutoFixtureBuilder<T>> creatorTransformation);

        T Freeze<T>();

        /// <summary>
        /// Like Customize, this overload shapes the builder before the frozen instance is created.
        /// </summary>
        T Freeze<T>(Func<IAutoFixtureBuilder<T>, IAutoFixtureBuilder<T>> creatorTransformation);

        void Inject<T>(T item);

        void Register<T>(Func<T> creator);

        void Register<TInput1, T>(Func<TInput1, T> creator);

        void Register<TInput1, TInput2, T>(Func<TInput1, TInput2, T> creator);

        void Register<TInput1, TInput2, TInput3, T>(Func<TInput1, TInput2, TInput3, T> creator);

        void Register<TInput1, TInput2, TInput3, TInput4, T>(Func<TInput1, TInput2, TInput3, TInput4, T> creator);
    }
}
