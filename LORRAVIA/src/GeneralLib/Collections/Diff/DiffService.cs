using System.Collections.Generic;

namespace GeneralLib.Collections.Diff {
    public class DiffService {
        protected IDiffStrategy _diffStrat;

        /// <summary>
        /// Myers is the only strategy chosen here; subclasses can replace _diffStrat.
        /// </summary>
        public DiffService() {
            _diffStrat = new MyersDiffStrategy();
        }

        /// <summary>
        /// Find a difference between two lists in the form of a list of insertions, deletions, and retentions.
        /// </summary>
        public EditScript<T> FindDiff<T>(IList<T> list1, IList<T> list2) {
            return _diffStrat.FindDiff(list1, list2);
        }

    }
}
