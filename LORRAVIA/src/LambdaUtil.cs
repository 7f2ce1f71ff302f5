/*
 * Binds one argument to a function or action and returns a parameterless delegate that calls it
 * later with that argument.
 */
using System;

namespace LORRAVIA
{
    public static class LambdaUtil
    {
        public static Func<TResult> Enclose<TArg, TResult>(Func<TArg, TResult> func, TArg arg)
        {
            return () => func(arg);
        }

        public static Action Enclose<TArg>(Action<TArg> action, TArg arg)
        {
            return () => action(arg);
        }
    }
}
