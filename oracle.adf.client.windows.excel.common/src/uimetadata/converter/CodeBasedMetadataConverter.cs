/*
 * Base for converters that edit the metadata as an XmlDocument in code. It supplies serialization
 * back to a string and a check for documents without a Workbook element.
 */
#region Imports

using System.IO;
using System.Xml;
using System.Text;

#endregion

namespace oracle.adf.client.windows.excel.common.uimetadata.converter
{
	public abstract class CodeBasedMetadataConverter : AbstractMetadataConverter
	{
		#region Constructors
        
		public CodeBasedMetadataConverter(string fromVersion,
			string toVersion)
			: base(fromVersion, toVersion)
		{
		}
        
		#endregion
        
		#region Methods
        
		protected string WriteConvertedDoc(XmlDocument doc)
		{
			doc.PreserveWhitespace = true;
			XmlWriterSettings settings = new XmlWriterSettings();
			StringBuilder sb = new StringBuilder();
			XmlWriter w = XmlWriter.Create(sb, settings);
			doc.WriteTo(w);
			// Closing flushes the writer; reading the StringBuilder before this could give
			// incomplete output.
			w.Close();
			return sb.ToString();
		}
        
		protected bool IsNewWorkbook(XmlDocument doc)
		{
			// The // path searches the whole document, so a Workbook element at any depth counts
			// as an existing workbook.
			XmlNode nodeWorkbook = doc.SelectSingleNode("//Workbook");
			return (nodeWorkbook == null);
		}
        
		#endregion
	}
}
