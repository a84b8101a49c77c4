/*
 * Renames each InsertRowActionID directly under DataEntryGrid/RowActions to
 * InsertAfterRowActionID, copying its attributes and contents unchanged through the generic mode.
 * Every other element is copied with its attributes, so the version-4 document otherwise passes
 * through as it is.
 */
namespace oracle.adf.client.windows.excel.common.uimetadata.converter
{
   /// <summary>
   /// UIMetadata converter
   /// UIMetadata model 4.0 to UIMetadata model 5.0
   /// </summary>
   public class Version4To5MetadataConverter : XSLTBasedMetadataConverter
   {
      /// <summary>
      /// XSL stylesheet used to convert the uimetadata model.
      /// </summary>
      public const string XSL_STYLESHEET = @"<?xml version=""1.0"" encoding=""utf-8""?>
         <xsl:stylesheet version=""1.0"" xmlns:xsl=""http://www.w3.org/1999/XSL/Transform"">
            <xsl:output method=""xml"" indent=""yes""/>
            <xsl:template match=""/"">
               <xsl:apply-templates/>
            </xsl:template>

            <!-- 01. DataEntryGrid/RowActions/InsertRowActionID ==> DataEntryGrid/RowActions/InsertAfterRowActionID -->
            <xsl:template match=""//DataEntryGrid/RowActions/InsertRowActionID"">
               <xsl:element name=""InsertAfterRowActionID"">
                  <xsl:apply-templates select=""@* | node()"" mode=""generic""/>
               </xsl:element>
            </xsl:template>

            <!-- recursively copy the node itself and all attributes and child nodes -->
            <xsl:template match=""*"">
               <xsl:copy>
                  <xsl:copy-of select=""@*""/>
                  <xsl:apply-templates/>
               </xsl:copy>
            </xsl:template>

            <!-- recursively copy attributes and child nodes -->
            <xsl:template match=""@* | node()"" mode=""generic"">
               <xsl:copy>
                  <xsl:apply-templates select=""@* | node()"" mode=""generic""/>
               </xsl:copy>
            </xsl:template>
         </xsl:stylesheet>";

      /// <summary>
      /// Constructor.
      /// </summary>
      public Version4To5MetadataConverter()
         : base("4", "5")
      {
         // Hands the constant stylesheet to the inherited converter, whose base constructor
         // received "4" and "5". Example: an InsertRowActionID holding an ID child, inside the
         // RowActions of a DataEntryGrid, comes out with the same ID child under the name
         // InsertAfterRowActionID. An InsertRowActionID anywhere else keeps its name.
         XSLStylesheet = XSL_STYLESHEET;
      }

   }
}
