/*
 * Gives affect targets fixed identities. Three private empty readonly structs each report a
 * constant name, one boxed instance of each is exposed through static fields, and the comparer
 * treats any two targets with equal names as the same target.
 */
using System.Collections.Generic;

namespace LORRAVIA
{
    public delegate void FlagsChanged<T>(IEnumerable<T> removedFlags, IEnumerable<T> addedFlags);
}

namespace LORRAVIA.AppActions.Affect
{
    public class AffectTargetEqualityComparer : IEqualityComparer<IAffectTarget>
    {
        /// <summary>
        /// Equality and hashing use only Name, so separate instances that report the same name are
        /// treated as one key; a null target throws NullReferenceException.
        /// </summary>
        public bool Equals(IAffectTarget x, IAffectTarget y) => x.Name.Equals(y.Name);
        public int GetHashCode(IAffectTarget obj) => obj.Name.GetHashCode();
    }

    public static class AffectTargets
    {
        readonly struct _mesh : IAffectTarget { string IAffectTarget.Name => "_mesh"; }
        readonly struct _geometry : IAffectTarget { string IAffectTarget.Name => "_geometry"; }
        readonly struct _results : IAffectTarget { string IAffectTarget.Name => "_results"; }

        /// <summary>
        /// Each field holds a struct boxed once as IAffectTarget, so code comparing these fields by
        /// reference sees a stable identity.
        /// </summary>
        public static readonly IAffectTarget Mesh = new _mesh();
        public static readonly IAffectTarget Geometry = new _geometry();
        public static readonly IAffectTarget Results = new _results();
    }
}
