/*
 * A tree node whose selection can be set recursively across its selectable children.
 */
using System.Collections.Generic;

namespace LORRAVIA {
    public interface ITreeMultiSelectableItem {
        void SetIsSelectedRecursively(bool val);
        IEnumerable<ITreeMultiSelectableItem> selectable_children { get; }
    }
}
