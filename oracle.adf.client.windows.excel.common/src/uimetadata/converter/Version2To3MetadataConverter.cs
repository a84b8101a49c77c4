/*
 * Upgrades version-2 UI metadata to version 3 with an XSLT 1.0 stylesheet, stored as a constant,
 * that changes only the Workbook element and copies everything else with its attributes. Inside
 * Workbook the output order is fixed: its attributes and any Resources children come first, then
 * five BrandingItems entries from the named addBrandingItems template, then every other child in
 * document order. BrandingItems already present in the input are skipped by the loop, so only the
 * five fixed entries appear in the result. Each entry is a Name/Value pair whose text sits in a
 * nested Value element.
 */
using System;

namespace oracle.adf.client.windows.excel.common.uimetadata.converter
{
   /// <summary>
   /// UIMetadata converter
   /// UIMetadata model 2.0 to UIMetadata model 3.0
   /// </summary>
   public class Version2To3MetadataConverter : XSLTBasedMetadataConverter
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

            <!-- 01. add /Workbook/BrandingItems after all optional /Workbook/Resources elements -->
            <xsl:template match=""//Workbook"">
               <xsl:copy>
                  <xsl:apply-templates select=""@*|node()[name()='Resources']""/>
                  <xsl:call-template name=""addBrandingItems""/>
                  <xsl:for-each select=""*"">
                     <xsl:choose>
                        <xsl:when test=""name()='Resources'""/>
                        <xsl:when test=""name()='BrandingItems'""/>
                        <xsl:otherwise>
                           <xsl:apply-templates select="".""/>
                        </xsl:otherwise>
                     </xsl:choose>
                  </xsl:for-each>
               </xsl:copy>
            </xsl:template>

            <xsl:template name=""addBrandingItems"">
               <xsl:element name=""BrandingItems"">
                  <xsl:element name=""Name"">
                     <xsl:element name=""Value"">Application Name</xsl:element>
                  </xsl:element>
                  <xsl:element name=""Value"">
                     <xsl:element name=""Value"">MyApplication</xsl:element>
                  </xsl:element>
               </xsl:element>
               <xsl:element name=""BrandingItems"">
                  <xsl:element name=""Name"">
                     <xsl:element name=""Value"">Application Version</xsl:element>
                  </xsl:element>
                  <xsl:element name=""Value"">
                     <xsl:element name=""Value"">1.0</xsl:element>
                  </xsl:element>
               </xsl:element>
               <xsl:element name=""BrandingItems"">
                  <xsl:element name=""Name"">
                     <xsl:element name=""Value"">Workbook Name</xsl:element>
                  </xsl:element>
                  <xsl:element name=""Value"">
                     <xsl:element name=""Value"">MyWorkbook</xsl:element>
                  </xsl:element>
               </xsl:element>
               <xsl:element name=""BrandingItems"">
                  <xsl:element name=""Name"">
                     <xsl:element name=""Value"">Workbook Version</xsl:element>
                  </xsl:element>
                  <xsl:element name=""Value"">
                     <xsl:element name=""Value"">1.0</xsl:element>
                  </xsl:element>
               </xsl:element>
               <xsl:element name=""BrandingItems"">
                  <xsl:element name=""Name"">
                     <xsl:element name=""Value"">Copyright</xsl:element>
                  </xsl:element>
                  <xsl:element name=""Value"">
                     <xsl:element name=""Value"">Copyright (c) 2007</xsl:element>
                  </xsl:element>
               </xsl:element>
            </xsl:template>

            <xsl:template match=""*"">
               <xsl:copy>
                  <xsl:copy-of select=""@*""/>
                  <xsl:apply-templates/>
               </xsl:copy>
            </xsl:template>

            <!-- recursively copy attributes and child nodes -->
            <xsl:template match=""@* | node()"">
               <xsl:copy>
                  <xsl:apply-templates select=""@* | node()""/>
               </xsl:copy>
            </xsl:template>
         </xsl:stylesheet>";

      /// <summary>
      /// Constructor
      /// </summary>
      public Version2To3MetadataConverter()
         : base("2", "3")
      {
         // Stores the stylesheet in the inherited XSLStylesheet member, after the base constructor
         // has received "2" and "3" as the source and target versions. Worked case: a Workbook
         // whose children are Resources, Worksheet and BrandingItems comes out as Resources, the
         // five generated BrandingItems, then Worksheet, and the input BrandingItems is gone. A
         // Workbook with no Resources child starts directly with the five generated entries.
         XSLStylesheet = XSL_STYLESHEET;
      }

   }
}
