/*
 * Two small enums classify searchable properties; each enum's first member is 0.
 */
namespace LORRAVIA {
    public enum SearchablePropertyKind {
        Default,
        Selector,
        Collection
    }

    public enum SearchableSelectorLocation {
        InDeclaringClass,
        InSearchEngine
    }
}
