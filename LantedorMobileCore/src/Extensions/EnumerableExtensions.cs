/*
 * Provides collection helpers: a null-tolerant ForEach, a depth-first flattening of a graph that
 * never yields an item twice, and a conversion of any non-generic enumerable to
 * IReadOnlyList<object>. Where possible, the conversion wraps an existing list instead of copying
 * it. It does this through two private adapters that forward indexing, Count and enumeration to
 * the wrapped list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Lantedor.Mobile.Core.Extensions
{
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> data, Action<T> func)
        {
            // A null sequence does nothing instead of throwing.
            if (data == null) return;
            foreach (var d in data)
            {
                func(d);
            }
        }

        /// <summary>
        /// Adapts a typed IList&lt;T&gt; to IReadOnlyList&lt;object&gt; and boxes elements as they
        /// are read. ToReadOnlyList builds it by reflection, taking T from the list's own
        /// IList&lt;T&gt; interface.
        /// </summary>
        private class GenericListAsReadOnlyList<T> : IReadOnlyList<object>
        {
            private readonly IList<T> _list;

            public GenericListAsReadOnlyList(IList<T> list)
            {
                _list = list;
            }

            public object this[int index] => _list[index];
            public int Count => _list.Count;
            public IEnumerator<object> GetEnumerator() => _list.Cast<object>().GetEnumerator();
            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }

        private class ListAsReadOnlyList : IReadOnlyList<object>
        {
            private readonly IList _list;

            internal ListAsReadOnlyList(IList list)
            {
                _list = list;
            }

            public object this[int index] => _list[index];
            public int Count => _list.Count;
            public IEnumerator<object> GetEnumerator() => _list.Cast<object>().GetEnumerator();
            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }

        public static IEnumerable<T> SelectRecursive<T>(this IEnumerable<T> source, Func<T, IEnumerable<T>> selector)
        {
            // A fresh set per top-level call records every item already yielded, using default
            // equality, so each item appears once.
            return source.SelectRecursive(selector, new HashSet<T>());
        }

        internal static IEnumerable<T> SelectRecursive<T>(this IEnumerable<T> source, Func<T, IEnumerable<T>> selector,
            ISet<T> existingItems)
        {
            foreach (var item in source)
            {
                // Add returns false for an item already seen, which skips the item and its whole
                // subtree and stops endless recursion on cycles. Example: A has children B and C,
                // and B has child A; the result is A, B, C.
                if (!existingItems.Add(item)) continue;
                yield return item;

                // Evaluation is lazy, so the selector runs only as the result is enumerated. It
                // must return a sequence, possibly empty, for every item.
                var children = selector(item);
                foreach (var child in children.SelectRecursive(selector, existingItems))
                {
                    yield return child;
                }
            }
        }

        public static IReadOnlyList<object> ToReadOnlyList(this IEnumerable enumerable)
        {
            // Because of covariance, an IReadOnlyList<string> also matches here and is returned as
            // is.
            if (enumerable is IReadOnlyList<object> readonlyList)
                return readonlyList;

            if (enumerable is IList list)
                return new ListAsReadOnlyList(list);

            // IList<T> is not covariant, so only a list typed exactly as IList<object> matches
            // here.
            if (enumerable is IList<object> iList)
                return new GenericListAsReadOnlyList<object>(iList);

            // This path is reached by typed lists that implement IList<T> but not the non-generic
            // IList. The name check comes before GetGenericTypeDefinition because that call throws
            // on non-generic interfaces.
            var genericListAsReadOnlyList = (IReadOnlyList<object>)enumerable.GetType().GetTypeInfo().ImplementedInterfaces
                .Where(iface => iface.Name == typeof(IList<>).Name && iface.GetGenericTypeDefinition() == typeof(IList<>))
                .Select(iface => new
                {
                    type = typeof(GenericListAsReadOnlyList<>).MakeGenericType(new[] { iface.GenericTypeArguments[0] })
                })
                .Select(x => Activator.CreateInstance(x.type, enumerable))
                .FirstOrDefault();

            if (genericListAsReadOnlyList != null)
                return genericListAsReadOnlyList;

            // Anything else, such as a lazy query, is enumerated once and copied into an array.
            return enumerable.Cast<object>().ToArray();
        }
    }
}
