/*
 * Delegate helpers and a trampoline that runs tail-recursive steps as a loop. FunctionalExtension
 * composes, flat-composes, curries and uncurries delegates. A step function passed to
 * MakeTrampoline returns a Bounce holding either the next arguments or the final result. The
 * delegate that MakeTrampoline returns keeps calling the step with the carried arguments until a
 * result appears, so stack depth stays the same however many steps run. Recurse, ReturnResult,
 * AndRecurse and AndStop only build the two kinds of Bounce.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GeneralLib
{
    public static class FunctionalExtension 
    {
        public const int MAX_RECURSION_DEPTH = 10;

        public static Func<T1, T3> Compose<T1, T2, T3>(this Func<T2, T3> f, Func<T1, T2> g)
        {
            // g runs first: with f = x => x + 1 and g = x => x * 2, the composed function maps 3
            // to 7.
            return (T1 x) => f(g(x));
        }

        public static Func<T1, IEnumerable<T3>> FlatCompose<T1, T2, T3>(this Func<T2, IEnumerable<T3>> f, Func<T1, IEnumerable<T2>> g)
        {
            // Each value that g yields is passed to f, and all of f's results are concatenated
            // lazily.
            return (T1 x) => g(x).SelectMany(y => f(y));
        }

        public static Func<T1, Func<T2, TResult>> Curry<T1, T2, TResult>(this Func<T1, T2, TResult> f)
        {
            // Turns f(x, y) into x => y => f(x, y); Uncurry below turns that form back into a
            // two-argument delegate.
            return (T1 x) => (T2 y) => f(x, y);
        }

        public static Func<T1, T2, TResult> Uncurry<T1, T2, TResult>(this Func<T1, Func<T2, TResult>> f)
        {
            return (T1 x, T2 y) => f(x)(y);
        }
    }
    public static partial class Trampoline
    {
        public static Func<T1, TResult> MakeTrampoline<T1, TResult> (Func<T1, Bounce<T1, TResult>> function)
        {
            return arg1 =>
            {
                T1 a = arg1;
                // Each pass replaces the argument with the bounce's Param1; the loop ends only
                // when the step returns a result bounce, so a step that never does loops forever.
                while (true)
                {
                    var bounce = function (a);
                    if (bounce.HasResult) return bounce.Result;
                    a = bounce.Param1;
                }
            };
        }

        public static Bounce<T1, TResult> Recurse<T1, TResult>(T1 arg1)
        {
            return new Bounce<T1, TResult>(arg1);
        }

        public static Bounce<T1, TResult> ReturnResult<T1, TResult>(TResult result)
        {
            return new Bounce<T1, TResult>(result);
        }
    }

    public static partial class Trampoline
    {
        /// <summary>
        /// Extension forms for chaining, such as n.AndRecurse&lt;int, long&gt;(); one type
        /// parameter is absent from the argument and cannot be inferred, so both type arguments
        /// must be given, as they must for Recurse and ReturnResult.
        /// </summary>
        public static Bounce<T1, TResult> AndRecurse<T1, TResult>(this T1 arg1)
        {
            return new Bounce<T1, TResult>(arg1);
        }
        public static Bounce<T1, TResult> AndStop<T1, TResult>(this TResult result)
        {
            return new Bounce<T1, TResult>(result);
        }
    }

    public static partial class Trampoline
    {
        /// <summary>
        /// A factorial step (n, acc) =&gt; n &lt;= 1 ? ReturnResult(acc) : Recurse(n - 1, acc * n)
        /// goes from (3, 1) to (2, 3), then to (1, 6), and returns 6.
        /// </summary>
        public static Func<T1, T2, TResult> MakeTrampoline<T1, T2, TResult>(Func<T1, T2, Bounce<T1, T2, TResult>> function)
        {
            return (arg1, arg2) =>
            {
                T1 a = arg1;
                T2 b = arg2;
                while (true)
                {
                    var bounce = function(a, b);
                    if (bounce.HasResult) return bounce.Result;
                    a = bounce.Param1;
                    b = bounce.Param2;
                }
            };

        }

        public static Bounce<T1, T2, TResult> Recurse<T1, T2, TResult>(T1 arg1, T2 arg2)
        {
            return new Bounce<T1, T2, TResult>(arg1, arg2);
        }

        public static Bounce<T1, T2, TResult> ReturnResult<T1, T2, TResult>(TResult result)
        {
            return new Bounce<T1, T2, TResult>(result);
        }
    }

    public struct Bounce<T1, TResult>
    {
        /// <summary>
        /// default(Bounce) leaves _isStop false, so it acts as a recurse bounce carrying
        /// default(T1).
        /// </summary>
        private bool _isStop;
        private T1 _param1;
        private TResult _result;

        public bool HasResult => _isStop;

        public bool Recurse => !_isStop;

        /// <summary>
        /// Reading a parameter from a result bounce, or the result from a recurse bounce, throws
        /// InvalidOperationException, so each bounce exposes only the value it was built with.
        /// </summary>
        public T1 Param1
        {
            get
            {
                if (HasResult)
                    throw new InvalidOperationException("Attempting to get parameter from a stopping bounce.");

                return _param1;
            }
        }

        public TResult Result
        {
            get
            {
                if (Recurse)
                    throw new InvalidOperationException("Attempting to get result from a recursive bounce.");

                return _result;
            }
        }

        /// <summary>
        /// Chaining to this() sets every field to its default before one field and the flag are
        /// set.
        /// </summary>
        public Bounce(T1 param1) : this()
        {
            _param1 = param1;
            _isStop = false;
        }

        public Bounce(TResult result) : this()
        {
            _result = result;
            _isStop = true;
        }
    }
    /// <summary>
    /// Two-argument form of Bounce: holds either the next pair of arguments or the final result.
    /// </summary>
    public struct Bounce<T1, T2, TResult>
    {
        /// <summary>
        /// Same layout as the one-argument Bounce, with a second carried parameter that the
        /// two-argument MakeTrampoline passes back on each pass.
        /// </summary>
        private bool _isStop;
        private T1 _param1;
        private T2 _param2;
        private TResult _result;

        public bool HasResult => _isStop;

        public bool Recurse => !_isStop;

        public T1 Param1
        {
            get
            {
                if (HasResult)
                    throw new InvalidOperationException("Attempting to get parameter from a stopping bounce.");

                return _param1;
            }
        }

        public T2 Param2
        {
            get
            {
                if (HasResult)
                    throw new InvalidOperationException("Attempting to get parameter from a stopping bounce.");

                return _param2;
            }
        }

        public TResult Result
        {
            get
            {
                if (Recurse)
                    throw new InvalidOperationException("Attempting to get result from a recursive bounce.");

                return _result;
            }
        }

        public Bounce(T1 param1, T2 param2) : this()
        {
            _param1 = param1;
            _param2 = param2;
            _isStop = false;
        }

        public Bounce(TResult result) : this()
        {
            _result = result;
            _isStop = true;
        }
    }
}
