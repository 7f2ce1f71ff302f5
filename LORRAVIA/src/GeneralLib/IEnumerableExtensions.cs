/*
 * Sequence helpers in LINQ style: run an action per element, take the first element or a fallback,
 * cut a range by index or by predicates, combine a predicate with Any or All, and lazily drop
 * duplicates and near-duplicates with a supplied comparer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GeneralLib
{
    public static class IEnumerableExtensions 
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var e in source)
            {
                action(e);
            }
        }

        /// <summary>
        /// The fallback factory runs only when the sequence is empty; otherwise the sequence is
        /// enumerated twice, once by Any and once by First.
        /// </summary>
        public static T FirstOrElse<T>(this IEnumerable<T> source, Func<T> default_)
        {
            return source.Any() ? source.First() : default_();
        }

        /// <summary>
        /// First with no matching element throws InvalidOperationException, which is caught so the
        /// fallback is returned instead.
        /// </summary>
        public static T FirstOrElse<T>(this IEnumerable<T> source, Func<T, bool> pred, Func<T> default_)
        {
            try
            {
                return source.First(pred);
            }
            catch (InvalidOperationException)
            {
                return default_();
            }
        }

        public static T FirstOrElse<T>(this IEnumerable<T> source, T default_)
        {
            return source.Any() ? source.First() : default_;
        }

        public static T FirstOrElse<T>(this IEnumerable<T> source, Func<T, bool> pred, T default_)
        {
            try
            {
                return source.First(pred);
            }
            catch (InvalidOperationException)
            {
                return default_;
            }
        }

        /// <summary>
        /// Indices are zero-based and end is exclusive: Slice(2, 5) yields the elements at 2, 3 and
        /// 4, and an end not above start yields nothing.
        /// </summary>
        public static IEnumerable<T> Slice<T>(this IEnumerable<T> source, int start, int end)
        {
            return source.Skip(start).Take(end - start);
        }

        /// <summary>
        /// Starts at the first element matching startPred, inclusive, and stops before the next
        /// element matching endPred; an opening element that also matches endPred gives an empty
        /// result.
        /// </summary>
        public static IEnumerable<T> Slice<T> (this IEnumerable<T> source, Func<T, bool> startPred, Func<T, bool> endPred)
        {
            return source.SkipWhile(t => !startPred(t)).TakeWhile(t => !endPred(t));
        }

        public static bool BoolCombine<T>(this IEnumerable<T> source, BooleanCombininatorType combiner, Func<T, bool> pred)
        {
            // Every value other than Any means All, so an empty source gives false for Any but
            // true for All.
            return combiner == BooleanCombininatorType.Any ? source.Any(pred) : source.All(pred);
        }
        
        public static IEnumerable<TSource> DistinctAndNotNear<TSource>(this IEnumerable<TSource> source, INearEqualityComparer<TSource> comparer)
        {
            var knownElements = new HashSet<TSource>();
            foreach (var element in source)
            {
                // Each candidate is checked only against elements already kept, so with
                // DoubleNearEqualityComparer the input 1.0, 1.0005, 1.01 yields 1.0 and 1.01.
                if (!knownElements.Contains(element) 
                    && !knownElements.Any(x => comparer.NearlyEquals(x, element)))
                {
                    knownElements.Add(element);
                    yield return element;
                }
            }
        }
    }
    

}
