/*
 * Regroups a flat metadata document into a tree with XSLT, so that each Worksheet copied under the
 * Workbook receives the cell components that belong to it. A worksheet's key is the part of its
 * parent's Origin attribute before '!'. A CellComponent's child elements are copied under that
 * worksheet when the CellComponent's own Origin has the same prefix; for example, Origin values
 * "Sheet1!A1" and "Sheet1!C5" share the key "Sheet1". Child elements named Workbook or Worksheet
 * are never copied this way. Both versions are passed as null.
 */
#region Imports


#endregion

namespace oracle.adf.client.windows.excel.common.uimetadata.converter
{
	public class FlatToTreeMetadataConverter : XSLTBasedMetadataConverter
	{
		/// <summary>
		/// The generic mode copies the Workbook's own attributes and children unchanged, and the
		/// regrouped worksheets are appended after them.
		/// </summary>
		public const string XSL_STYLESHEET = @"<?xml version=""1.0"" encoding=""utf-8""?>
         <xsl:stylesheet version=""1.0"" xmlns:xsl=""http://www.w3.org/1999/XSL/Transform"">
            <xsl:output method=""xml"" indent=""yes"" encoding=""utf-8"" />
            <xsl:template match=""/"">
               <xsl:apply-templates select=""//Workbook""/>
            </xsl:template>
            <xsl:template match=""//Workbook"">
               <xsl:copy>
                  <xsl:apply-templates select=""@* | node()"" mode=""generic""/>
                  <xsl:apply-templates select=""//Worksheet"" mode=""sheet""/>
               </xsl:copy>
            </xsl:template>
            <xsl:template match=""//Worksheet"" mode=""sheet"">
               <xsl:variable name=""worksheetId"">
                  <xsl:value-of select=""substring-before(../@Origin, '!')""/>
               </xsl:variable>
               <xsl:copy>
                  <xsl:apply-templates select=""@* | node()"" mode=""generic""/>
                  <xsl:apply-templates select=""//CellComponent/*"" mode=""component"">
                     <xsl:with-param name=""wid"" select=""$worksheetId""/>
                  </xsl:apply-templates>
               </xsl:copy>
            </xsl:template>
            <xsl:template match=""//CellComponent/*"" mode=""component"">
               <xsl:param name=""wid""/>
               <xsl:if test=""substring-before(../@Origin, '!') = $wid"">
                  <xsl:if test=""(name() != 'Workbook') and (name() != 'Worksheet')"">
                     <xsl:copy-of select="".""/>
                  </xsl:if>
               </xsl:if>
            </xsl:template>
            <xsl:template match=""@* | node()"" mode=""generic"">
               <xsl:copy>
                  <xsl:apply-templates select=""@* | node()"" mode=""generic""/>
               </xsl:copy>
            </xsl:template>
         </xsl:stylesheet>";
        
		#region Constructors
        
		public FlatToTreeMetadataConverter()
			: base(null, null)
		{
			XSLStylesheet = XSL_STYLESHEET;
		}
        
		#endregion
	}
}
