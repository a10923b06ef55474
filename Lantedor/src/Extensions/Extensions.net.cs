using Lantedor.Attributes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Extensions
{
    public static class Extensions
    {
        /// <summary>
        ///     Returns a new previously debounced function.
        ///     Performs the actual execution of `func` after `milliseconds` has elapsed since the last invocation.
        /// </summary>
        /// <param name="func"></param>
        /// <param name="milliseconds"></param>
        /// <returns></returns>
        public static Action Debounce(this Action func, int milliseconds = 500)
        {
            // Counter shared by every call of the returned action; each call bumps it and only the
            // call that still matches it after the delay runs func.
            int last = 0;
            return new Action(() =>
            {
                // Interlocked keeps two near-simultaneous calls from getting the same number.
                // Example: calls at 0 ms and 200 ms get 1 and 2; at 500 ms the first sees last ==
                // 2 and skips, at 700 ms the second runs.
                int current = Interlocked.Increment(ref last);
                // The delay is not cancelled; every call leaves a pending continuation that just
                // finds itself outdated.
                Task.Delay(milliseconds).ContinueWith(task =>
                {
                    // last is read without a barrier, so a call landing at the same moment may be
                    // seen one tick late.
                    if (current == last)
                    {
                        // func runs on a thread-pool thread, not on the caller's thread.
                        func();
                    }

                    task.Dispose();
                });
            });
        }


        /// <summary>
        ///     Returns a new previously debounced function.
        ///     Performs the actual execution of `func` after `milliseconds` has elapsed since the last invocation.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="func"></param>
        /// <param name="milliseconds"></param>
        /// <returns></returns>
        public static Action<T> Debounce<T>(this Action<T> func, int milliseconds = 500)
        {
            int last = 0;
            return new Action<T>((arg) =>
            {
                // Same scheme as the parameterless overload; only the argument of the latest call
                // ever reaches func.
                int current = Interlocked.Increment(ref last);
                Task.Delay(milliseconds).ContinueWith(task =>
                {
                    if (current == last)
                    {
                        // Arguments of superseded calls are dropped, never queued.
                        func(arg);
                    }

                    task.Dispose();
                });
            });
        }

        /// <summary>
        ///     Limits the value to a minimum and a maximum.
        /// </summary>
        /// <typeparam name="T">Type of the value.</typeparam>
        /// <param name="value">The value that should be limited.</param>
        /// <param name="min">The value the input should be at minimum when limited.</param>
        /// <param name="max">The value the input should be at maximum when limited.</param>
        /// <returns></returns>
        public static T Limit<T>(this T value, T min, T max) where T : IComparable
        {
            // Bounds are not checked against each other; with min greater than max, anything below
            // min returns min.
            if (value.CompareTo(min) < 0)
                return min;
            // Example: 12.Limit(0, 10) returns 10, -3 returns 0, 5 returns 5.
            if (value.CompareTo(max) > 0)
                return max;
            return value;
        }

        /// <summary>
        ///     Finds a parent assembly based on a found ParentAssemblyAttribute on the given assembly.
        /// </summary>
        /// <param name="assembly"></param>
        /// <returns></returns>
        public static Assembly GetParentAssembly(this Assembly assembly)
        {
            // Only assemblies already loaded into the current domain are searched; nothing is
            // loaded here.
            Assembly[] currentAssemblies = AppDomain.CurrentDomain.GetAssemblies();
            return GetParentAssembly(assembly, currentAssemblies);
        }

        /// <summary>
        ///     Finds a parent assembly based on a found ParentAssemblyAttribute on the given assembly.
        /// </summary>
        /// <param name="assembly"></param>
        /// <param name="assemblies"></param>
        /// <returns></returns>
        public static Assembly GetParentAssembly(this Assembly assembly, IEnumerable<Assembly> assemblies)
        {
            if (assembly != null)
            {
                // Null when the assembly carries no ParentAssemblyAttribute, which ends in a null
                // result.
                ParentAssemblyAttribute parentAssembly = assembly.GetCustomAttribute(typeof(ParentAssemblyAttribute)) as ParentAssemblyAttribute;
                if (parentAssembly != null)
                {
                    // The trailing comma matches a whole simple name in a full name such as "Foo,
                    // Version=...", so "Foo" does not match "FooBar".
                    string lookup = parentAssembly.Name + ",";
                    // The first loaded match wins if several assemblies share the name.
                    Assembly result = assemblies.FirstOrDefault(x =>
                        x.FullName.StartsWith(lookup)
                    );
                    if (result != null)
                    {
                        return result;
                    }
                }
            }
            // Null covers a null assembly, no attribute, and no loaded match alike.
            return null;
        }

        /// <summary>
        // return the expected result from the enumeration requested.
        /// </summary>
        /// <typeparam name="T">Type of the attribute</typeparam>
        /// <typeparam name="TExpected">Type of the expected output</typeparam>
        /// <param name="enumeration"></param>
        /// <param name="expression"></param>
        /// <returns></returns>
        public static TExpected GetAttributeValue<T, TExpected>(this Enum enumeration, Func<T, TExpected> expression) where T : Attribute
        {
            // Reads the attribute off the enum field named by the value. A combined or undefined
            // value has no such field, so FirstOrDefault yields null and the next call throws.
            // More than one T on the field throws from SingleOrDefault.
            T attribute = enumeration.GetType().GetMember(enumeration.ToString()).FirstOrDefault(member => member.MemberType == MemberTypes.Field).GetCustomAttributes(typeof(T), false).Cast<T>().SingleOrDefault();
            if (attribute == null)
            {
                // An undecorated member such as Icons.None yields default, e.g. null for a string.
                return default(TExpected);
            }
            return expression(attribute);
        }

        /// <summary>
        ///     This function takes a function for the comparison rather than only Delegate Equals function
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <param name="comparer"></param>
        /// <returns></returns>
        public static IEnumerable<TSource> Except<TSource>(this IEnumerable<TSource> first, IEnumerable<TSource> second, Func<TSource, TSource, bool> comparer)
        {
            // second is enumerated once per item of first, so cost is first × second comparisons;
            // duplicates in first are kept.
            return first.Where(x => second.Count(y => comparer(x, y)) == 0);
        }
        /// <summary>
        ///     This function takes a function for the comparison rather than only Delegate Equals function
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <param name="comparer"></param>
        /// <returns></returns>
        public static IEnumerable<TSource> Intersect<TSource>(this IEnumerable<TSource> first, IEnumerable<TSource> second, Func<TSource, TSource, bool> comparer)
        {
            // Keeps items of first that match at least one item of second; Count walks all of
            // second even after a hit.
            return first.Where(x => second.Count(y => comparer(x, y)) > 0);
        }
        /// <summary>
        ///     In case we did not wrap the item inside a IList<>, we can pass it to the ObjectToList extension
        ///     to transform the input into an IList<> object.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="instance"></param>
        /// <returns></returns>
        public static IList<T> ObjectToList<T>(this T instance)
        {
            // Wraps the single value; a null instance gives a list holding one null.
            IList<T> toReturn = new List<T> { instance };
            return toReturn;
        }
        /// <summary>
        ///     Method to create an async <see cref="Where{TSource}" />.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public static async Task<IEnumerable<T>> WhereAsync<T>(this IEnumerable<T> source, Func<T, Task<bool>> predicate)
        {
            (T item, bool isValid)[] results = await Task.WhenAll(
                source.Select(async x => (x, await predicate(x))));

            // All predicates run concurrently and WhenAll waits for all of them; any fault faults
            // the whole call. Source order is kept.
            return results.Where(x => x.isValid).Select(x => x.item);
        }
    }
}
