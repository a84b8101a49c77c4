using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using oracle.adf.client.windows.common.logging;
using res = oracle.adf.client.windows.excel.common.res;

namespace oracle.adf.client.windows.excel.common.compdef.cache
{
    /// <summary>
    /// A util class with helper methods that perform the pre-processing of UIDef worksheets for tamperCheck
    /// - 1. gets UIDef content from metadata worksheets
    /// - 2. filter out non-agnostic UIDef contents
    /// - 3. compute a unique hash value for the UIDef metadata
    /// </summary>
    static class CompDefTamperCheckHelper
    {
        /// <summary>
        /// These are environment-specific paths that differ between deployments; they are blanked
        /// so the same definitions hash the same everywhere.
        /// </summary>
        private static String[] WorkbookNodesToFilter = new String[] { "WebAppRoot", "ApplicationHomeFolder", "WebPagesFolder", "Project" };
        private const string WorkbookXpathPrefix = "/Workbook/";

        /// <summary>
        /// Given the workbook and worksheet definition caches, pre-process them and generate a unique hash
        /// </summary>
        /// <param name="workbookDefCache">workbook definition cache</param>
        /// <param name="orderedWorksheetDefCacheList">ordered worksheet definition caches</param>
        /// <returns>the hash value as string</returns>
        internal static string ComputeHashCode(WorkbookDefCache workbookDefCache, List<WorksheetDefCache> orderedWorksheetDefCacheList)
        {
            StringBuilder stringBuilder = new StringBuilder();
            string workbookXml = GetFilteredWorkbookXml(workbookDefCache);
            if (String.IsNullOrEmpty(workbookXml)) {
                throw new res.ExcelCommonErrors.MetadataEmptyOrNullException();
            }

            stringBuilder.Append(workbookXml);
            foreach (var worksheetDefCache in orderedWorksheetDefCacheList) {
                stringBuilder.Append(worksheetDefCache.Xml);
                foreach (var cellCompDefCache in worksheetDefCache.ValidComponents) {
                    // The type is prefixed so that identical XML under different component types
                    // still hashes differently.
                    stringBuilder.Append(cellCompDefCache.CanonicalCacheType).Append(cellCompDefCache.Xml);
                }
            }

            Logger.CommonLogger.LogVerbose("metadata for hash extraction success");
            return ComputeSHA256Hash(stringBuilder.ToString()); //Compute a unique hash
        }

        /// <summary>
        /// Return a string representation of the workbook component definition.
        /// </summary>
        /// <param name="workbookDefCache"></param>
        /// <returns></returns>
        private static string GetFilteredWorkbookXml(WorkbookDefCache workbookDefCache) {
            XmlElement compDefElement = workbookDefCache.GetXml();

            try {
                //Filter non-agnostic workbook element fields
                foreach (string nodeName in WorkbookNodesToFilter) {
                    string xpath = WorkbookXpathPrefix + nodeName;
                    XmlNode node = compDefElement.SelectSingleNode(xpath);
                    if (node != null) {
                        // The element is kept and only its text is emptied, so the structure stays
                        // the same in the hashed XML.
                        node.InnerText = String.Empty;
                    }
                }

                return compDefElement.OuterXml;

            } catch (Exception exception) {
                Logger.CommonLogger.LogVerbose(exception, "Exception while filtering Workbook xml");
                // A null result here makes the caller throw an empty-metadata error.
                return null;
            }
        }

        /// <summary>
        /// Given a String, computes its SHA256Hash
        /// </summary>
        /// <param name="data">given string to compute</param>
        /// <returns>the computed unique hash</returns>
        private static string ComputeSHA256Hash(string data)
        {
            byte[] stringBytes = new UTF8Encoding().GetBytes(data);
            try
            {
                using (SHA256Managed sha256 = new SHA256Managed())
                {
                    byte[] sha256Bytes = sha256.ComputeHash(stringBytes);
                    StringBuilder hex = new StringBuilder();

                    //construct sha256 string
                    foreach (byte part in sha256Bytes)
                    {
                        // Uppercase hex, two characters per byte, so the 32-byte digest becomes 64
                        // characters.
                        hex.Append(part.ToString("X2"));
                    }
                    return hex.ToString();
                }
            }
            catch (InvalidOperationException exception)
            {
                Logger.CommonLogger.LogWarning(exception, "Exception while computing metadata hash. Returning a placeholder hash...");
                // Returned instead of throwing, so a hash that could not be computed never matches
                // a real one.
                return "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFUNABLETOCOMPUTEHASH";
            }
        }
    }
}
