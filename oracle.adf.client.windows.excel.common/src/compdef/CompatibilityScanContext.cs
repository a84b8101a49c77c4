/*
 * Carries the state passed into CompDef.ScanForCompatibility. The workbook feature registry is
 * fixed at construction. The worksheet definition cache is settable, and ComponentAction throws
 * NotSupportedException when it is still null during a scan.
 */
using oracle.adf.client.windows.excel.common.compdef.cache;

namespace oracle.adf.client.windows.excel.common.compdef
{
    using System.Xml.Serialization;
    using oracle.adf.client.windows.excel.common.compdef.compatibility;
    using oracle.adf.client.windows.excel.common.export;

    sealed class CompatibilityScanContext
    {
        internal CompatibilityScanContext(WorkbookFeatures featuresMgr)
        {
            WorkbookFeatures = featuresMgr;
        }

        ////////////////////////////////////////////////////////////////////////
        // Properties
        ////////////////////////////////////////////////////////////////////////
        internal WorkbookFeatures WorkbookFeatures
        {
            get;
            private set;
        }

        internal WorksheetDefCache WorksheetDefCache
        {
            get;
            set;
        }
    }    
}
