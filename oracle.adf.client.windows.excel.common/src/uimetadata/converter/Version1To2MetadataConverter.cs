/*
 * Rewrites a version-1 UI metadata XML document into the version-2 layout with an XSLT 1.0
 * stylesheet held as a constant string, and hands that text, with the version pair "1" and "2", to
 * the inherited converter. The default element template copies each element with its attributes
 * and keeps dispatching on its children, so the rename rules match at any depth. A renamed
 * element's contents go through the generic mode instead, which copies them as they are and
 * applies no further rules inside. Several elements, such as Worksheet, ActionSet, RowActions and
 * ToolbarMenu, are rebuilt rather than copied.
 */
using System.Collections.Generic;

namespace oracle.adf.client.windows.excel.common.uimetadata.converter
{
   /// <summary>
   /// UIMetadata converter
   /// UIMetadata model 1.0 to UIMetadata model 2.0
   /// </summary>
   public class Version1To2MetadataConverter : XSLTBasedMetadataConverter
   {
      /// <summary>
      /// XSL stylesheet used to convert the uimetadata model.
      /// </summary>
      ///
      /// The following schema model changes are made:
      /// - Workbook/SyncServletPath is renamed to Workbook/RemoteServletPath.
      /// - Workbook/PageDefs is removed. Add the following nodes.
      ///    - PageDef/PageDef added under each DataEntryGrid.
      ///    - PageDef/FileName added under each DataEntryGrid.
      ///    - Input parameters added under each DataEntryGrid.
      /// - Workbook/WebAppLoginPage is renamed to Workbook/ProtectedWebPage.
      /// - Workbook/WebAppSecurityPath is removed.
      /// - RowLimitWarning/Value is renamed to RowLimit/WarningMessage/Value.
      /// - RowLimit/Value is renamed to RowLimit/MaxRows/Value.
      /// - DataEntryGrid/RowActions/UpdateActionID is renamed to DataEntryGrid/RowActions/UpdateRowActionID.
      /// - DataEntryGrid/RowActions/InsertActionID is renamed to DataEntryGrid/RowActions/InsertRowActionID.
      /// - DataEntryGrid/RowActions/DeleteActionID is renamed to DataEntryGrid/RowActions/DeleteRowActionID.
      /// - DataEntryGrid/IDListBindingID is renamed to DataEntryGrid/IDListID.
      /// - DataEntryGrid/RowActions[@AllowRowUpdate] is renamed to DataEntryGrid/RowActions[@UpdateRowEnabled].
      /// - DataEntryGrid/RowActions[@AllowRowInsert] is renamed to DataEntryGrid/RowActions[@InsertRowEnabled].
      /// - DataEntryGrid/RowActions[@AllowFlaggedRowDelete] is renamed to DataEntryGrid/RowActions[@DeleteRowEnabled].
      /// - DataEntryGrid/Columns/Visible/Value is added after DataEntryGrid/Columns/InsertComponent.
      /// - Worksheet[@PageDef] is removed. Add the child elements PageDef/PageDef and PageDef/FileName.
      /// - LabelExpression is renamed to Label.
      /// - TitleLabelExpression is renamed to Title.
      /// - ValueExpression is renamed to Value.
      /// - HeaderLabelExpression is renamed to HeaderLabel.
      /// - ReadOnlyTable/TableBindID is renamed to ReadOnlyTable/TableID.
      /// - SetValueActionID/ID is renamed to SetValue/ActionId/ID.
      /// - SetValueParamID/ID is renamed to SetValue/AttributeID/ID.
      /// - ToolbarMenu[@ShowToolbar] is renamed to ToolbarMenu[@Enabled].
      /// - ActionSet/Dialog/DialogPage/Page is converted to ActionSet/Dialog/Page.
      /// - ActionSet/Confirm and ActionSet/Dialog and ActionSet/Alert and ActionSet/Status need order change.
      /// - ActionSet[@AbortOnFailure] is renamed to ActionSet/ActionOptions[@AbortOnFailure].
      /// - ActionSet[@InvokeOnlyIfPending] is renamed to ActionSet/ActionOptions[@InvokeOnlyIfPending].
      /// - ActionSet/Actions is renamed to ActionSet/ActionOptions/Actions.
      /// - ActionSet/FailureActionID is renamed to ActionSet/ActionOptions/FailureActionID.
      /// - ActionSet/SuccessActionID is renamed to ActionSet/ActionOptions/SuccessActionID.
      /// - CellComponent[@ElementType]="WorksheetMenuItem" needs to move from its existing parent to inside its Worksheet element.
      /// - CellComponent/WorksheetMenuItem is renamed to CellComponent/Worksheet/MenuItems.
      /// - CellComponent/WorksheetMenuItem[@Sequence] is removed.
      public const string XSL_STYLESHEET = @"<?xml version=""1.0"" encoding=""utf-8""?>
         <xsl:stylesheet version=""1.0"" xmlns:xsl=""http://www.w3.org/1999/XSL/Transform"">
            <xsl:output method=""xml"" indent=""yes""/>
            <xsl:template match=""/"">
               <xsl:apply-templates/>
            </xsl:template>

            <!-- 01. /Workbook/SyncServletPath ==> /Workbook/RemoteServletPath -->
            <xsl:template match=""//Workbook/SyncServletPath"">
               <xsl:element name=""RemoteServletPath"">
                  <xsl:apply-templates select=""@* | node()"" mode=""generic""/>
               </xsl:element>
            </xsl:template>

            <!-- 02. Remove <Workbook>/<PageDefs> -->
            <xsl:template match=""//Workbook/PageDefs""/>

            <!-- 03. /Workbook/WebAppLoginPage ==> /Workbook/ProtectedWebPage -->
            <xsl:template match=""//Workbook/WebAppLoginPage"">
               <xsl:element name=""ProtectedWebPage"">
                  <xsl:apply-templates select=""@* | node()"" mode=""generic""/>
               </xsl:element>
            </xsl:template>

            <!-- 04. Remove /Workbook/WebAppSecurityPath -->
            <xsl:template match=""//Workbook/WebAppSecurityPath""/>

            <!-- 05. RowLimitWarning/Value ==> RowLimit/WarningMessage/Value -->
            <xsl:template match=""//RowLimitWarning/Value"">
               <xsl:element name=""WarningMessage"">
                  <xsl:copy-of select="".""/>
               </xsl:element>
            </xsl:template>

            <!-- 06. RowLimit/Value ==> RowLimit/MaxRows/Value -->
            <xsl:template match=""//RowLimit/Value"">
               <xsl:element name=""MaxRows"">
                  <xsl:copy-of select="".""/>
               </xsl:element>
            </xsl:template>

            <!-- 07. DataEntryGrid/RowActions/UpdateActionID ==> DataEntryGrid/RowActions/UpdateRowActionID -->
            <xsl:template match=""//DataEntryGrid/RowActions/UpdateActionID"">
               <xsl:element name=""UpdateRowActionID"">
                  <xsl:apply-templates select=""@* | node()"" mode=""generic""/>
               </xsl:element>
            </xsl:template>

            <!-- 08. DataEntryGrid/RowActions/InsertActionID ==> DataEntryGrid/RowActions/InsertRowActionID -->
            <xsl:template match=""//DataEntryGrid/RowActions/InsertActionID"">
               <xsl:element name=""InsertRowActionID"">
                  <xsl:apply-templates select=""@* | node()"" mode=""generic""/>
               </xsl:element>
            </xsl:template>

            <!-- 09. DataEntryGrid/RowActions/DeleteActionID ==> DataEntryGrid/RowActions/DeleteRowActionID -->
            <xsl:template match=""//DataEntryGrid/RowActions/DeleteActionID"">
               <xsl:element name=""DeleteRowActionID"">
                  <xsl:apply-templates select=""@* | node()"" mode=""generic""/>
               </xsl:element>
            </xsl:template>

            <!-- 10. DataEntryGrid/IDListBindingID ==> DataEntryGrid/IDListID -->
            <xsl:template match=""//DataEntryGrid/IDListBindingID"">
               <xsl:element name=""IDListID"">
                  <xsl:apply-templates select=""@* | node()"" mode=""generic""/>
               </xsl:element>
            </xsl:template>

            <!-- 11. DataEntryGrid/RowActions[@AllowRowUpdate] ==> DataEntryGrid/RowActions[@UpdateRowEnabled] -->
            <!-- 12. DataEntryGrid/RowActions[@AllowRowInsert] ==> DataEntryGrid/RowActions[@InsertRowEnabled] -->
            <!-- 13. DataEntryGrid/RowActions[@AllowFlaggedRowDelete] ==> DataEntryGrid/RowActions[@DeleteRowEnabled] -->
            <!--     One template: of several with the same pattern only one would apply. -->
            <xsl:template match=""//DataEntryGrid/RowActions"">
               <xsl:copy>
                  <xsl:copy-of select=""@*[name()!='AllowRowUpdate' and name()!='AllowRowInsert' and name()!='AllowFlaggedRowDelete']""/>
                  <xsl:attribute name=""UpdateRowEnabled"">
                     <xsl:value-of select=""@AllowRowUpdate""/>
                  </xsl:attribute>
                  <xsl:attribute name=""InsertRowEnabled"">
                     <xsl:value-of select=""@AllowRowInsert""/>
                  </xsl:attribute>
                  <xsl:attribute name=""DeleteRowEnabled"">
                     <xsl:value-of select=""@AllowFlaggedRowDelete""/>
                  </xsl:attribute>
                  <xsl:for-each select=""*"">
                     <xsl:choose>
                        <xsl:when test=""name()='AllowRowUpdate'""/>
                        <xsl:when test=""name()='AllowRowInsert'""/>
                        <xsl:when test=""name()='AllowFlaggedRowDelete'""/>
                        <xsl:otherwise>
                           <xsl:apply-templates select="".""/>
                        </xsl:otherwise>
                     </xsl:choose>
                  </xsl:for-each>
               </xsl:copy>
            </xsl:template>

            <!-- 14. add DataEntryGrid/Columns/Visible/Value=true after //DataEntryGrid/Columns/InsertComponent -->
            <!-- This is a default value -->

            <!-- 15. Worksheet[@PageDef] ==> Worksheet/PageDef/PageDef + Worksheet/PageDef/FileName (.xml) -->
            <!-- 37. CellComponent[@ElementType]=""WorksheetMenuItem"" -->
            <!--     Find <Worksheet> with Origin same as CellComponent[@Origin] -->
            <!--     Insert CellComponent/WorksheetMenuItem into CellComponent/Worksheet after Events -->
            <!--     CellComponent/WorksheetMenuItem ==> CellComponent/Worksheet/MenuItems -->
            <xsl:template match=""//Worksheet"">
               <xsl:variable name=""pageDef"">
                  <xsl:value-of select=""@PageDef""/>
               </xsl:variable>
               <xsl:variable name=""worksheetId"">
                  <xsl:value-of select=""../@Origin""/>
               </xsl:variable>
               <xsl:copy>
                  <xsl:for-each select=""*"">
                     <xsl:choose>
                        <xsl:when test=""name()='PageDef'""/>
                        <xsl:otherwise>
                           <xsl:apply-templates select="".""/>
                        </xsl:otherwise>
                     </xsl:choose>
                  </xsl:for-each>
                  <xsl:element name=""PageDef"">
                     <xsl:element name=""PageDef"">
                        <xsl:value-of select=""$pageDef""/>
                     </xsl:element>
                     <xsl:element name=""FileName"">
                        <xsl:value-of select=""$pageDef""/>
                        <xsl:text>.xml</xsl:text>
                     </xsl:element>
                  </xsl:element>
                  <xsl:apply-templates select=""//WorksheetMenuItem"" mode=""menuItem"">
                     <xsl:with-param name=""wid"" select=""$worksheetId""/>
                  </xsl:apply-templates>
               </xsl:copy>
            </xsl:template>

            <!-- 16. LabelExpression ==> Label -->
            <xsl:template match=""//LabelExpression"">
               <xsl:element name=""Label"">
                  <xsl:apply-templates select=""@* | node()"" mode=""generic""/>
               </xsl:element>
            </xsl:template>

            <!-- 17. TitleLabelExpression ==> Title -->
            <xsl:template match=""//TitleLabelExpression"">
               <xsl:element name=""Title"">
                  <xsl:apply-templates select=""@* | node()"" mode=""generic""/>
               </xsl:element>
            </xsl:template>

            <!-- 18. ValueExpression ==> Value -->
            <xsl:template match=""//ValueExpression"">
               <xsl:element name=""Value"">
                  <xsl:apply-templates select=""@* | node()"" mode=""generic""/>
               </xsl:element>
            </xsl:template>

            <!-- 19. HeaderLabelExpression ==> HeaderLabel -->
            <xsl:template match=""//HeaderLabelExpression"">
               <xsl:element name=""HeaderLabel"">
                  <xsl:apply-templates select=""@* | node()"" mode=""generic""/>
               </xsl:element>
            </xsl:template>

            <!-- 20. ReadOnlyTable/TableBindID ==> ReadOnlyTable/TableID -->
            <xsl:template match=""//ReadOnlyTable/TableBindID"">
               <xsl:element name=""TableID"">
                  <xsl:apply-templates select=""@* | node()"" mode=""generic""/>
               </xsl:element>
            </xsl:template>

            <!-- should #21 and #22 be merged? -->
            <!-- 21. SetValueActionID/ID ==> SetValue/ActionId/ID -->
            <xsl:template match=""//SetValueActionID"">
               <xsl:element name=""SetValue"">
                  <xsl:element name=""ActionId"">
                     <xsl:apply-templates select=""@* | node()"" mode=""generic""/>
                  </xsl:element>
               </xsl:element>
            </xsl:template>

            <!-- 22. SetValueParamID/ID ==> SetValue/AttributeID/ID -->
            <xsl:template match=""//SetValueParamID"">
               <xsl:element name=""SetValue"">
                  <xsl:element name=""AttributeID"">
                     <xsl:apply-templates select=""@* | node()"" mode=""generic""/>
                  </xsl:element>
               </xsl:element>
            </xsl:template>

            <!-- 23. ToolbarMenu[@ShowToolbar] ==> ToolbarMenu[@Enabled] -->
            <xsl:template match=""//ToolbarMenu"">
               <xsl:copy>
                  <xsl:copy-of select=""@*[name()!='ShowToolbar']""/>
                  <xsl:attribute name=""Enabled"">
                     <xsl:value-of select=""@ShowToolbar""/>
                  </xsl:attribute>
                  <xsl:for-each select=""*"">
                     <xsl:choose>
                        <xsl:when test=""name()='ShowToolbar'""/>
                        <xsl:otherwise>
                           <xsl:apply-templates select="".""/>
                        </xsl:otherwise>
                     </xsl:choose>
                  </xsl:for-each>
               </xsl:copy>
            </xsl:template>

            <!-- 24. ActionSet/Dialog/DialogPage ==> ActionSet/Dialog/Page -->
            <xsl:template match=""//Dialog"" mode=""actionSet"">
               <xsl:copy>
                  <xsl:choose>
                     <xsl:when test=""DialogPage"">
                        <xsl:element name=""Page"">
                           <xsl:apply-templates select=""DialogPage/*"" mode=""generic""/>
                        </xsl:element>
                     </xsl:when>
                     <xsl:otherwise>
                        <xsl:apply-templates/>
                     </xsl:otherwise>
                  </xsl:choose>
               </xsl:copy>
            </xsl:template>

            <!-- 25. copy ActionSet/Confirm -->
            <!-- 26. copy ActionSet/Dialog -->
            <!-- 27. copy ActionSet/Alert -->
            <!-- 28. ActionSet/Actions ==> ActionSet/ActionOptions/Actions -->
            <!-- 29. ActionSet/FailureActionID ==> ActionSet/ActionOptions/FailureActionID -->
            <!-- 30. ActionSet/SuccessActionID ==> ActionSet/ActionOptions/SuccessActionID -->
            <!-- 31. ActionSet[@AbortOnFailure] ==> ActionSet/ActionOptions[@AbortOnFailure] -->
            <!-- 32. ActionSet[@InvokeOnlyIfPending] ==> ActionSet/ActionOptions[@InvokeOnlyIfPending] -->
            <!-- 33. remove ActionSet/BusyMessage -->
            <!-- 34. remove ActionSet/FormOptions -->
            <!-- 35. add ActionSet/Status/Message -->
            <!-- 36. add ActionSet/Status/Title -->
            <xsl:template match=""//ActionSet | //ClickActionSet | //DoubleClickActionSet | //SelectActionSet"">
               <xsl:copy>
                  <xsl:for-each select=""@*"">
                     <xsl:choose>
                        <xsl:when test=""name()='AbortOnFailure'""/>
                        <xsl:when test=""name()='InvokeOnlyIfPending'""/>
                        <xsl:otherwise>
                           <xsl:copy-of select="".""/>
                        </xsl:otherwise>
                     </xsl:choose>
                  </xsl:for-each>
                  <xsl:copy-of select=""Confirm""/>
                  <xsl:apply-templates select=""Dialog"" mode=""actionSet""/>
                  <xsl:copy-of select=""Alert""/>
                  <xsl:element name=""ActionOptions"">
                     <xsl:if test=""string-length(@AbortOnFailure) != 0"">
                        <xsl:attribute name=""AbortOnFailure"">
                           <xsl:value-of select=""@AbortOnFailure""/>
                        </xsl:attribute>
                     </xsl:if>
                     <xsl:if test=""string-length(@InvokeOnlyIfPending) != 0"">
                        <xsl:attribute name=""InvokeOnlyIfPending"">
                           <xsl:value-of select=""@InvokeOnlyIfPending""/>
                        </xsl:attribute>
                     </xsl:if>
                     <xsl:element name=""Actions"">
                        <xsl:apply-templates select=""Actions/*""/>
                     </xsl:element>
                     <xsl:element name=""FailureActionID"">
                        <xsl:apply-templates select=""FailureActionID/*""/>
                     </xsl:element>
                     <xsl:element name=""SuccessActionID"">
                        <xsl:apply-templates select=""SuccessActionID/*""/>
                     </xsl:element>
                  </xsl:element>
                  <xsl:element name=""Status"">
                     <xsl:element name=""Title""/>
                     <xsl:element name=""Message"">
                        <xsl:apply-templates select=""BusyMessage""/>
                     </xsl:element>
                  </xsl:element>
               </xsl:copy>
            </xsl:template>

            <!-- 37. CellComponent[@ElementType]=""WorksheetMenuItem"" -->
            <!--     Find <Worksheet> with Origin same as CellComponent[@Origin] -->
            <!--     Insert CellComponent/WorksheetMenuItem into CellComponent/Worksheet after Events -->
            <!--     CellComponent/WorksheetMenuItem ==> CellComponent/Worksheet/MenuItems -->
            <!-- SEE rule #15 -->

            <!-- 38. Remove CellComponent/WorksheetMenuItem[@Sequence] -->
            <xsl:template match=""//WorksheetMenuItem"" mode=""menuItem"">
               <xsl:param name=""wid""/>
               <xsl:if test=""../@Origin = $wid"">
                  <xsl:element name=""MenuItems"">
                     <xsl:attribute name=""ID"">
                      <xsl:value-of select=""@ID""/>
                     </xsl:attribute>
                     <xsl:apply-templates select=""ClickActionSet""/>
                  </xsl:element>
               </xsl:if>
            </xsl:template>

            <!-- 39. Remove CellComponent[@ElementType]=""WorksheetMenuItem"" -->
            <xsl:template match=""//*[@ElementType='WorksheetMenuItem']""/>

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
      /// Constructor
      /// </summary>
      public Version1To2MetadataConverter()
         : base("1", "2")
      {
         // Assigns the stylesheet to the inherited XSLStylesheet member. Worked case: a Worksheet
         // with PageDef="orders" whose parent has Origin="A1" loses any PageDef child and gains
         // PageDef/PageDef "orders" and PageDef/FileName "orders.xml". It then gains one MenuItems
         // element, with the ID and ClickActionSet, for each WorksheetMenuItem anywhere whose
         // parent Origin is also "A1". ActionSet children come out as Confirm, Dialog, Alert,
         // ActionOptions, Status, and AbortOnFailure and InvokeOnlyIfPending move to ActionOptions
         // only when non-empty. The renamed RowActions and ToolbarMenu attributes are always
         // written, and are empty if the source lacks them.
         XSLStylesheet = XSL_STYLESHEET;
      }
   }
}
