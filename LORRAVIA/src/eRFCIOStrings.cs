namespace LORRAVIA {
    /// <summary>
    /// Keys for product-specific strings; INVALID_STRING takes ordinal 0, so a default-initialised
    /// value never names a real string.
    /// </summary>
    public enum eRFCIOStrings {
        INVALID_STRING,

        /**
         * \brief This is the extension used for the setup files of the Dallatix software family.
         * 
         * Produces \a "rs5" in RFC5, \a "phz" in RS2 and \a "s2z" in Slide2.
         */
        RFC_STR_MAIN_FILE_EXTENSION,

        /**
         * \brief This is the name of the executable on the local disk. This name does not include the file extension, but includes the version number.
         * 
         * Produces \a "RFC5_v_5.029" in RFC5, \a "RS2_9.005" in RS2 and \a "Slide2.001" in Slide2.
         * \note There are no spaces in this name!
         */
        RFC_STR_NAME_VERSION_NO_SPACES,

        /**
         * \brief This is the name of the executable on the local disk without the version number.
         * 
         * Produces \a "RFC5" in RFC5, \a "RS2" in RS2 and \a "Slide2" in Slide2.
         */
        RFC_STR_NAME_NO_VERSION,

        /**
         * \brief This is the name used to locate the executable on the FTP web updates server.
         *
         * Produces \a "RFC5" in RFC5, \a "RS2" in RS2 and \a "Slide2" in Slide2.
         * 
         * \note This string is very important. If it is NULL, Dallatix cannot update your software online.
         */
        RFC_STR_NAME_WEB_UPDATE,

        /**
         * \brief This is the name of the mutex used to ensure only one instance of the executable is running per machine per user.
         * 
         * This name should be prefixed by the "Global\" string.
         * 
         * Produces \a "Global\\Dallatix_RFC5" in RFC5, \a "Global\\Dallatix_RS2" in RS2 and \a "Global\\Dallatix_Slide2" in Slide2.
         * 
         * \note This string is very important. If it is NULL, Dallatix cannot ensure only one instance of the software is launched.
         */
        RFC_STR_SINGLE_INSTANCE_MUTEX_NAME,

        /**
         * \brief This is the URL to the web updates server.
         * 
         * This string is used to download the updates. Same for all Dallatix software.
         */
        RFC_STR_WEB_UPDATES_URL,

        /**
         * \brief This is the URL to the web updates server to be used when the maintenance period of the licensee has expired.
         * 
         * This string is used to download the updates for RFC, RS and Slide. Same for all Dallatix software.
         */
        RFC_STR_WEB_UPDATES_MPLUS_EXPIRED_URL,

        /**
         * \brief This is the name of the HTML file on the system Help server.
         * 
         * Do not include extension with file name.
         * 
         * Returns something like  \a RFC_version_no_hyphens/RFC_version_no_hyphens (in RFC), \a webhelp/RS (in RS2), \a webhelp/Slide (in Slide)
         */
        RFC_STR_HELP_DEFAULT_TOPIC,

        /**
         * \brief This is the name of the registry key root for Dallatix.
         * 
         * This is a general key and the same for all products. Do not include the slash/backslash before or after the key.
         * 
         * For all products, returns \a Software\\EvriNia
         */
        RFC_STR_REGISTRY_DALLATIX_ROOT,

        /**
         * \brief This is the name of the registry key to find the installation path of the software.
         * For RS it is \a RS2, for RFC is \a RFC5
         */
        RFC_STR_REGISTRY_PROGRAM_PATH,
        /// <summary>
        /// New keys go at the end so that existing ordinals stay unchanged.
        /// </summary>
        RFC_STR_LOCAL_APPDATA_PATH
    }
}
