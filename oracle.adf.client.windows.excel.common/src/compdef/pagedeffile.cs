using System;
using System.ComponentModel;
using System.Xml.Serialization;
using oracle.adf.client.windows.common_internal.design;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.excel.common.res;
using oracle.adf.client.windows.excel.common.validation.attribute;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// Define a reference to a crawled page definition file.
    /// </summary>
    [SupportsConfigValidation]
    [PageDefExists]
    [TypeConverter(typeof(PageDefFileConverter))]
    public class PageDefFile : CompDef
    {
        /// <summary>
        /// Sentinel stored in PageDef to mean that no page definition was chosen. IsNone compares
        /// against it ignoring case.
        /// </summary>
        public const string None = "[no page definition selected]";

        /// <summary>
        /// constructor for deserialization purposes
        /// </summary>
        public PageDefFile()
        { }

        /// <summary>
        /// The page definition name within ADF BC4J.
        /// </summary>
        [NoValidationRules("see PageDefExists")]
        public string PageDef
        {
            get; set;
        }

        /// <summary>
        /// Whether configuration has specified None as the Page Definition.
        /// </summary>
        /// <returns></returns>
        public bool IsNone()
        {
            // Equals with the constant as receiver returns false for a null PageDef instead of
            // throwing.
            return PageDefFile.None.Equals(this.PageDef, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The filename of the page definition must not be exported. It is only
        /// used when importing ADFLCXAP files.
        /// </summary>
        [ExportIgnore]
        [SupportsConfigValidation(false)]
        [ValidationComment("unused property")]
        public string Filename
        {
            get;
            set;
        }

        /// <summary>
        /// Equality uses only PageDef and compares case-sensitively, while IsNone ignores case.
        /// Filename is not part of equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            PageDefFile otherPageDef = obj as PageDefFile;
            if (otherPageDef == null)
            {
                return false;
            }
            return string.Equals(this.PageDef, otherPageDef.PageDef, StringComparison.Ordinal);
        }

        /// <summary>
        /// The hash is consistent with Equals: equal PageDef strings give equal hashes, and a null
        /// name hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            if (this.PageDef != null)
            {
                return this.PageDef.GetHashCode();
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Can return null when PageDef is unset. GetDisplaySummary is the variant that returns an
        /// empty string instead.
        /// </summary>
        public override string ToString()
        {
            return this.PageDef;
        }

        internal override string GetDisplaySummary()
        {
            return this.PageDef == null ? string.Empty : this.PageDef;
        }
    }
}
