/*
 * Holds a diff as a list of Edit2 entries, each an insert, a delete or an unchanged item. Index1
 * is the entry's position in the first list and Index2 its position in the second, with -1 on the
 * side where it does not exist. Entries are appended in whatever order the caller produces.
 * EditDistance and OnlyChanges both skip Equal entries, and ToString prints one aligned line per
 * entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GeneralLib.Collections.Diff {
    public static class EditScriptExtension {
        public static EditScript<T> ToEditScript<T>(this IEnumerable<Edit2<T>> source) {
            return new EditScript<T>(source);
        }
    }
    public class EditScript<T>: List<Edit2<T>> {
        /// <summary>
        /// Every entry that is not Equal counts one, so 2 deletions, 1 insertion and 5 unchanged
        /// items give a distance of 3.
        /// </summary>
        public int EditDistance => this.Count(x => x.Kind != Edit2Kind.Equal);

        public EditScript() : base() { }
        public EditScript(int capacity) : base(capacity) { }
        public EditScript(IEnumerable<Edit2<T>> collection) : base(collection) { }


        public void AddInsertion(int idx, T item) {
            this.Add(new Edit2<T> { Kind = Edit2Kind.Insert, Index1 = -1, Index2 = idx, Item = item });
        }

        public void AddDeletion(int idx, T item) {
            this.Add(new Edit2<T> { Kind = Edit2Kind.Delete, Index1 = idx, Index2 = -1, Item = item });
        }

        public void AddNoChange(int idx1, int idx2, T item) {
            this.Add(new Edit2<T> { Kind = Edit2Kind.Equal, Index1 = idx1, Index2 = idx2, Item = item });
        }


        /// <summary>
        /// Create a new edit script containing only the changes (e.g., not unchanged elements).
        /// </summary>
        public EditScript<T> OnlyChanges() {
            return this.Where(x => x.Kind != Edit2Kind.Equal).ToEditScript<T>();
        }

        public override string ToString() {
            // Both index columns share one width, set from the entry count's Digits() plus one, so
            // the lines align.
            int idxWidth = this.Count.Digits() + 1;
            return String.Join("\n", this.Select(
                x => Edit2KindToDisplayString(x.Kind) +
                    IndexToStringIfValid(x.Index1, idxWidth) + "  " +
                    IndexToStringIfValid(x.Index2, idxWidth) + "  " +
                    x.Item.ToString()));
        }

        public string Edit2KindToDisplayString(Edit2Kind kind) {
            switch (kind) {
                case Edit2Kind.Insert:
                    return "+";
                case Edit2Kind.Delete:
                    return "-";
                case Edit2Kind.Equal:
                    return " ";
            }
            // Reached only for a kind value other than the three handled above.
            return "?";
        }

        private string IndexToStringIfValid(int idx, int width) {
            // The -1 of the absent side prints as blanks of the same width, which keeps the
            // columns aligned.
            if (idx >= 0) { return idx.ToString().PadLeft(width); }
            return " ".PadLeft(width);
        }

    }
}
