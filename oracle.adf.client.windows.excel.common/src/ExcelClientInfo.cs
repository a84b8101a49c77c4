/*
 * Gives the shared ClientInfo base its fixed product names and file prefix for the Excel add-in.
 * Each property returns a constant string.
 */
using oracle.adf.client.windows.common;

namespace oracle.adf.client.windows.excel.common
{
    /// <summary>The Excel add-in as the running client (settings under %AppData%\Oracle\ADFdi).</summary>
    public sealed class ExcelClientInfo : ClientInfo
    {
        public override string ProductShortName
        {
            get { return "ADFdi"; }
        }

        public override string ProductLongName
        {
            get { return "Oracle ADF Desktop Integration Add-in for Excel"; }
        }

        /// <summary>
        /// Lower case, unlike ProductShortName.
        /// </summary>
        public override string FileNamePrefix
        {
            get { return "adfdi"; }
        }
    }
}
