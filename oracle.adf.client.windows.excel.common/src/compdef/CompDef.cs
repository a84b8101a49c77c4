using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using oracle.adf.client.windows.excel.common.compdef.design;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// Base of all serializable definitions. Derived types use Normalize for post-deserialization
    /// repair and SetDefaults for new instances.
    /// </summary>
    public abstract class CompDef
    {
        ////////////////////////////////////////////////////////////////////////
        // Methods
        ////////////////////////////////////////////////////////////////////////
        internal virtual bool IsDefault
        {
            // Overrides return true when an instance holds nothing beyond its defaults.
            // IsNullOrDefault then treats it like null.
            get { return false; }
        }

        /// <summary>
        /// Allows derived types to ensure a valid/normalized definition state.
        /// This is tailored for de-serialized definitions so it is called after de-serialization.
        /// Constructed instances do not require normalization since it is guaranteed properties are only set via
        /// a valid state.  
        /// </summary>
        internal virtual void Normalize() { }

        /// <summary>
        /// Initializes the definition state at construction and or post de-serialization based on the provided <code>CompDefInit</code> value.
        /// If a refresh is provided, then <code>Normalize()</code> is called.
        /// If new is provided then <code>Normalize()</code> and <code>SetDefaults()</code> are called (in that order).
        /// If none is provided then no methods are called.
        /// </summary>
        internal void Initialize(CompDefInit state)
        {
            // Normalize runs first so that SetDefaults overrides can dereference the
            // sub-components Normalize creates.
            if (state != CompDefInit.Empty)
            {
                Normalize();
            }
            if (state == CompDefInit.New)
            {
                SetDefaults();
            }
        }

        internal virtual void SetDefaults() { }

        internal static bool IsNullOrDefault(CompDef compDefObj)
        {
            return compDefObj == null || compDefObj.IsDefault;
        }

        /// <summary>
        /// Returns a textual summary to display when contained within a collection.
        /// </summary>
        internal virtual string GetDisplaySummary()
        {
            return String.Empty;
        }

        public override string ToString()
        {
            string summary = GetDisplaySummary();
            // An empty or whitespace-only summary falls back to object.ToString, which is the full
            // type name.
            if (!String.IsNullOrWhiteSpace(summary))
            {
                return summary;
            }
            return base.ToString();
        }

        ////////////////////////////////////////////////////////////////////////
        // Compatibility
        ////////////////////////////////////////////////////////////////////////
        internal virtual void ScanForCompatibility(CompatibilityScanContext context)
        { }
    }
}
