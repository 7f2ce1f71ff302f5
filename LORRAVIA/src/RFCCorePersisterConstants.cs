/*
 * Holds a version label key and the version number 3.001 as constants. Because they are const,
 * referencing assemblies compile in copies of these values.
 */
namespace LORRAVIA {
    public static class RFCCorePersisterConstants {
        public const string RFC_CORE_FILE_VERSION_LABEL = "RFC_CORE_VERSION_LABEL";

        public const double RFC_CORE_FILE_VERSION = 3.001;
    }
}
