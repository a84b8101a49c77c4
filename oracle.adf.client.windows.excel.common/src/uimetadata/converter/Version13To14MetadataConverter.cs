/*
 * Upgrades metadata from version 13 to 14 by deleting every DataEntryGrid and ReadOnlyTable cell
 * component through UIMetadataUtil. Documents without a Workbook element pass through as the
 * unchanged input string. Progress messages and the two deletion counts are logged only when the
 * common logger is verbose.
 */
using System;
using System.Xml;
namespace oracle.adf.client.windows.excel.common.uimetadata.converter
{
    /**
     * Upgrade code from v13 to v14.
     * - Delete DataEntryGrid nodes.
     * - Delete ReadOnlyTable nodes.
     */
    
    public class Version13To14MetadataConverter : CodeBasedMetadataConverter
    {
        #region Constructors
        public Version13To14MetadataConverter()
            : base("13", "14")
        {
        }

        #endregion

        #region Methods
        public override bool ConvertMetadata()
        {
            // Read once and reused for every log message in this call.
            bool isVerbose = oracle.adf.client.windows.common.logging.Logger.CommonLogger.IsVerbose;
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(FromDoc);

            if (IsNewWorkbook(doc))
            {
                if (isVerbose)
                {
                    string msg1 = "Version13To14MetadataConverter.ConvertMetadata: called for new workbook, exiting.";
                    oracle.adf.client.windows.common.logging.Logger.CommonLogger.LogVerbose(msg1);
                }
                ToDoc = FromDoc;
                return true;
            }
            if (isVerbose)
            {
                string msg = "Version13To14MetadataConverter.ConvertMetadata: converting ...";
                oracle.adf.client.windows.common.logging.Logger.CommonLogger.LogVerbose(msg);
            }

            // Delete ALL DataEntryGrid nodes
            int numDeletedDEGs = UIMetadataUtil.DeleteCellComponentNodesByElementType(doc, "DataEntryGrid");
            // And ALL ReadOnlyTable nodes...
            int numDeletedROTs = UIMetadataUtil.DeleteCellComponentNodesByElementType(doc, "ReadOnlyTable");
            // The counts are the return values of the two delete calls above, reported together in
            // one message.
            if (isVerbose)
            {
                string msg =
                    String.Format("Version13To14MetadataConverter.ConvertMetadata: deleted {0} DEG components, {1} ROT components.",
                    numDeletedDEGs.ToString(), numDeletedROTs.ToString());
                oracle.adf.client.windows.common.logging.Logger.CommonLogger.LogVerbose(msg);
            }

            // The document is reserialized even when the delete calls removed nothing.
            ToDoc = WriteConvertedDoc(doc);
            return (ToDoc != null);
        }
        #endregion
    }
}
