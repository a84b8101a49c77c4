/*
 * Passes the metadata through an XSLT step that rebuilds every element with its attributes and
 * recurses into its children, under the version pair given by the caller.
 */
#region Imports


#endregion

namespace oracle.adf.client.windows.excel.common.uimetadata.converter
{
	public class GenericCopyConverter : XSLTBasedMetadataConverter
	{
		/// <summary>
		/// Only elements are matched here. Text falls to the built-in XSLT template and is copied,
		/// while comments and processing instructions are dropped.
		/// </summary>
		public const string XSL_STYLESHEET = @"<?xml version=""1.0"" encoding=""utf-8""?>
         <xsl:stylesheet version=""1.0"" xmlns:xsl=""http://www.w3.org/1999/XSL/Transform"">
            <xsl:output method=""xml"" indent=""yes""/>
            <!-- recursively copy attributes and child nodes -->
            <xsl:template match=""*"">
               <xsl:copy>
                  <xsl:copy-of select=""@*""/>
                  <xsl:apply-templates/>
               </xsl:copy>
            </xsl:template>
         </xsl:stylesheet>";
        
		#region Constructors
        
		public GenericCopyConverter(string fromVersion, string toVersion)
			: base(fromVersion, toVersion)
		{
			XSLStylesheet = XSL_STYLESHEET;
		}
        
		#endregion
	}
}
