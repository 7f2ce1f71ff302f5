/*
 * Lets an object expose, read-only, the named targets it affects.
 */
using System.Collections.Generic;

namespace LORRAVIA.AppActions.Affect {
    public interface IAffectTarget {
        string Name { get; }
    }

    public interface IAffects {
        IReadOnlyCollection<IAffectTarget> Affects { get; }
    }
}
