using System;

namespace oracle.adf.client.windows.excel.common.uimetadata
{
    /// <summary>
    /// Object that has version data for metadata parser
    /// </summary>
    public class UIMetadataVersion
    {
        /// <summary>
        /// Schema version for this parser
        /// NOTE:
        /// Developer should always build code on nightly build and make sure unit test pass
        /// there, when they update schema to make sure they are using right version
        /// </summary>
        internal const string CURRENT_SCHEMA_VERSION = "15";

        /// <summary>
        /// The initial schema version the code change is based for.
        /// this is the baseline schema version starting with "6.0"
        /// </summary>
        internal const string INITIAL_SCHEMA_VERSION = "1";

        // New Apr-2007 schemas
        internal const string APR2007_SCHEMA_VERSION = "2";

        /// <summary>
        /// Use to represent unknown schema version
        /// </summary>
        internal const string UNKNOWN_SCHEMA_VERSION = "unknown";

        /// <summary>
        /// Schema version in metadata file
        /// </summary>
        private string m_schemaVersion;

        /// <summary>
        /// Constructor. Create an object with default version 
        /// </summary>
        public UIMetadataVersion()
        {
            // Setting default to unknow version. This is to support bug1 where customers
            // have already started filling metadata to spreadsheet based on wrong version.
            m_schemaVersion = UNKNOWN_SCHEMA_VERSION;
        }

        /// <summary>
        /// Create an object with the passed in version
        /// </summary>
        /// <param name="schemaVersion">Schema version</param>
        public UIMetadataVersion(string schemaVersion)
        {
            // Null is stored as given; no check against the known schema versions is made here.
            m_schemaVersion = schemaVersion;
        }

        /// <summary>
        /// Get or set schema version associated with this object
        /// </summary>
        public string SchemaVersion
        {
            // Returns the version exactly as stored, which may be UNKNOWN_SCHEMA_VERSION when the
            // default constructor was used.
            get
            {
                return m_schemaVersion;
            }

            // Any string is accepted, including null; comparison with CURRENT_SCHEMA_VERSION is
            // left to callers.
            set
            {
                m_schemaVersion = value;
            }
        }

    } // UIMetadataVersion
}
