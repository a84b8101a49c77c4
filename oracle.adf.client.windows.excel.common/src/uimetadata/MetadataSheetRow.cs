namespace oracle.adf.client.windows.excel.common.uimetadata
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using System.ComponentModel;

    using Excel = Microsoft.Office.Interop.Excel;

    using oracle.adf.client.windows;
    using oracle.adf.client.windows.common;
    using oracle.adf.client.windows.common.logging;
    using oracle.adf.client.windows.common.ui;
    using oracle.adf.client.windows.excel.common.util;
    using oracle.adf.client.windows.common_internal.validation.attribute;
    using oracle.adf.client.windows.excel.common;

    /// <summary>
    /// Base class for worksheet rows containing design-time UI Metadata.
    /// </summary>
    public class MetadataSheetRow
    {
        /// <summary>
        /// 0x7FFE is 32766, the largest per-cell text length accepted here; XML of this length or
        /// more is moved to a separate row and split.
        /// </summary>
        private const int MaxCharsPerCellMax = 0x7FFE; // Excel 2007 XML Spec limit; subject to config override
        /// <summary>
        /// Configured values below this floor are treated as invalid, so the split never produces a
        /// flood of tiny cells.
        /// </summary>
        private const int MaxCharsPerCellMin = 100;    // sanity check for configged value
        private const string MaxCharsPerCellKey = "MaxCharsPerCell";
        private const string ConfigGroupExcelCommon = "oracle.adf.client.windows.excel.common";
        private const string ConfigSection = "uimetadata.metadatasheetrow";
        private Excel.Range m_sheetRow;
        private static readonly int MaxCharsPerCell;

        static MetadataSheetRow()
        {
            // The configured value is used only when it lies in [MaxCharsPerCellMin,
            // MaxCharsPerCellMax]; anything else, including a missing item, leaves the default of
            // 0x7FFE.
            int maxCharsConfig = ConfigurationUtils.GetItem(ConfigGroupExcelCommon, ConfigSection, MaxCharsPerCellKey, MaxCharsPerCellMax);
            if (maxCharsConfig >= MaxCharsPerCellMin && maxCharsConfig <= MaxCharsPerCellMax)
            {
                MaxCharsPerCell = maxCharsConfig;
                if (Logger.CommonLogger.IsVerbose)
                {
                    Logger.CommonLogger.LogVerbose(string.Format("MetadataSheetRow.static.ctor: overriding {0} with config file item, new value={1}", MaxCharsPerCellKey, maxCharsConfig), new object[0]);
                }
            }
            else
            {
                MaxCharsPerCell = MaxCharsPerCellMax;
                if (Logger.CommonLogger.IsVerbose)
                {
                    Logger.CommonLogger.LogVerbose(string.Format("MetadataSheetRow.static.ctor: ignoring config file item for {0}, value out of range ({1})", MaxCharsPerCellKey, maxCharsConfig), new object[0]);
                }
            }
        }

        /// <summary>
        /// MetadataSheetRow ctor
        /// </summary>
        /// <param name="sheetRow">a range spanning the Row</param>
        public MetadataSheetRow(Excel.Range sheetRow)
        {
            // The wrapper holds the interop range itself, so every property reads and writes the
            // live worksheet cells rather than a snapshot.
            m_sheetRow = sheetRow;
        }

        /// <summary>
        /// Copy ctor
        /// </summary>
        /// <param name="copy">model to copy from</param>
        public MetadataSheetRow(MetadataSheetRow copy)
        {
            // Both instances share the same range, so writes made through one are seen through the
            // other.
            m_sheetRow = copy.m_sheetRow;
        }

        #region Designtime Component UI Metadata Properties

        /// <summary>
        /// Methods supported by the Workbook Mapping Component
        /// </summary>
        [SupportsConfigValidationAttribute(false)]
        [ValidationComment("this property is equivalent to enum/static")]
        public virtual List<string> ComponentMethods => null;

        /// <summary>
        /// The Component type of the current row
        /// </summary>
        [ValidationComment("this property is const/static")]
        [SupportsConfigValidationAttribute(false)]
        public String ElementType
        {
            get
            {
                Excel.Range cell = this.ElementTypeCell;
                // An empty type cell reads as null rather than as an empty string.
                if (cell == null || cell.Value2 == null)
                {
                    return null;
                }

                return cell.Value2.ToString();
            }

            set
            {
                Excel.Range cell = this.ElementTypeCell;
                if (cell != null)
                {
                    cell.Value2 = value;
                }
            }
        }

        /// <summary>
        /// key to this Component
        /// </summary>
        public virtual string Id => null;

        /// <summary>
        /// test if component is validly deserializable
        /// </summary>
        [SupportsConfigValidationAttribute(false)]
        [ValidationComment("utility property only referenced by DT")]
        public bool IsValid => !ExcelOMUtils.IsRef(this.OriginCell);

        /// <summary>
        /// The top left cell where the ADF datatable data should reside on the worksheet
        /// </summary>
        public Excel.Range Origin
        {
            get
            {
                // The origin cell stores a reference formula, not the data cell itself, so it is
                // resolved through ExcelOMUtils.
                Excel.Range xlRange = this.OriginCell;
                if (xlRange == null)
                {
                    return null;
                }

                return ExcelOMUtils.GetRangeFromReference(xlRange);
            }
        }

        /// <summary>
        /// the location of the Worksheet component on the Excel Worksheet.
        /// </summary>
        [ValidationComment("wrapper property - all validation is covered by Origin property")]
        [SupportsConfigValidationAttribute(false)]
        public string OriginAddress
        {
            get
            {
                Excel.Range cell = this.OriginCell;
                // Only a formula is treated as an address; a plain value in the origin cell yields
                // null.
                if (cell != null && (bool)cell.HasFormula)
                {
                    object formulaText = cell.Formula;
                    if (formulaText != null)
                    {
                        return formulaText.ToString();
                    }
                }

                return null;
            }

            set
            {
                Excel.Range cell = this.OriginCell;
                if (cell != null)
                {
                    cell.Formula = value;
                }
            }
        }

        /// <summary>
        /// the worksheet on which the Worksheet component exists.
        /// </summary>
        [SupportsConfigValidationAttribute(false)]
        [ValidationComment("wrapper property - all validation is covered by Origin property")]
        public string WorksheetName => ExcelOMUtils.GetSheetNameFromRangeRefFormula(this.OriginCell);

        /// <summary>
        /// the serialized model containing metadata for design time UI support for actioning this worksheet row.
        /// </summary>
        internal string Xml
        {
            get
            {
                // Callers of Xml never receive null, while DeserializeMetadata passes
                // GetMetadataXml's result through unchanged.
                return (this.GetMetadataXml() ?? string.Empty);
            }

            set
            {
                this.SetMetadataXml(value);
            }
        }

        #endregion

        /// <summary>
        /// Delete the Row from Excel.
        /// </summary>
        public void Delete()
        {
            Excel.Range xmlCell = this.XmlCell;
            // A formula in the XML cell means the XML lives in a separate ComponentXml row, which
            // is removed first so it is not left orphaned.
            if ((bool)xmlCell.HasFormula)
            {
                object value = xmlCell.Formula;
                if (value != null)
                {
                    this.DeleteComponentXmlRow(xmlCell);
                }
            }

            // The component's own row is deleted last, after the overflow row it refers to has
            // been found and removed.
            ExcelOMUtils.DeleteCellRow(this.OriginCell);
        }

        public object Deserialize(Type type)
        {
            return DeserializeMetadata(type);
        }

        public void Serialize(object obj)
        {
            SerializeMetadata(obj);
        }

        internal Excel.Range SheetRow => this.m_sheetRow;

        /**
         * Get the ElementType Cell from the xlSheetContainerRow
         **/
        private Excel.Range ElementTypeCell => this.SheetRow.Cells[1, UIMetadataMgr.ElementTypeColumn] as Excel.Range;

        /**
         * Get the Component Origin cell from the xlSheetContainerRow
         **/
        private Excel.Range OriginCell => this.SheetRow.Cells[1, UIMetadataMgr.OriginColumn] as Excel.Range;

        /**
         * Get the ComponentXml cell from the xlSheetContainerRow
         **/
        private Excel.Range XmlCell => this.SheetRow.Cells[1, UIMetadataMgr.XmlColumn] as Excel.Range;

        protected void SerializeMetadata(object obj)
        {
            SetMetadataXml(XmlHelper.SerializeXmlFragment(obj));
        }

        protected object DeserializeMetadata(Type type)
        {
            return XmlHelper.DeserializeXmlFragment(GetMetadataXml(), type);
        }

        /// <summary>
        /// Initialize a new ComponentXml that can contain a large amount of XML
        /// The Origin cell formula will be updated to reference the newly created ComponentXml worksheet row.
        /// </summary>
        /// <param name="xmlCell">The Metadata Cell referenced by the Origin Cell of the component</param>
        /// <returns>the range of the newly created ComponentXml's ComponentXml cell.</returns>
        private Excel.Range CreateComponentXmlRow(Excel.Range xmlCell)
        {
            // create the new worksheet row
            Excel.Range newMdRow = UIMetadataMgr.FindNextUnusedRow(xmlCell.Worksheet);
            // The new row is typed "ComponentXml" so that it is recognised as an overflow row and
            // not as a component.
            MetadataSheetRow cxmlMdSheetRow = new MetadataSheetRow(newMdRow);
            cxmlMdSheetRow.ElementType = "ComponentXml";
            newMdRow = newMdRow.Cells[1, UIMetadataMgr.XmlColumn] as Excel.Range;
            // Any stale value is cleared before SplitString fills the cell.
            newMdRow.Value2 = null;

            // update the element container spreadsheet cell to point to the newly created range 
            xmlCell.Formula = ExcelOMUtils.CreateCellRefFormula(newMdRow);
            return newMdRow;
        }

        /// <summary>
        /// Delete the ComponentXml row
        /// </summary>
        /// <param name="xmlCell">the xmlCell for which its excel range will be deleted.</param>
        private void DeleteComponentXmlRow(Excel.Range xmlCell)
        {
            ExcelOMUtils.DeleteCellRow(ExcelOMUtils.GetRangeFromReference(xmlCell));
        }

        private void SetMetadataXml(string xml)
        {
            Excel.Range xmlCell = this.XmlCell;
            // Strictly less than the limit: XML of exactly MaxCharsPerCell characters already goes
            // to the overflow path.
            if (xml.Length < MaxCharsPerCell)
            {
                if ((bool)xmlCell.HasFormula)
                {
                    if (xmlCell.Formula != null)
                    {
                        // Short XML moving back inline drops the old overflow row, and the plain
                        // value below replaces the reference formula.
                        DeleteComponentXmlRow(xmlCell);
                    }
                }

                xmlCell.Value2 = xml;
            }
            else
            {
                Excel.Range rngCell;
                if ((bool)xmlCell.HasFormula)
                {
                    if (xmlCell.Formula != null)
                    {
                        // An existing overflow row is reused instead of a new one being allocated
                        // on every save.
                        rngCell = ExcelOMUtils.GetRangeFromReference(xmlCell);
                    }
                    else
                    {
                        rngCell = this.CreateComponentXmlRow(xmlCell);
                    }
                }
                else
                {
                    rngCell = this.CreateComponentXmlRow(xmlCell);
                }

                // SplitString spreads the text over cells starting at rngCell, each chunk at most
                // MaxCharsPerCell long; for example 70,000 chars with the 32766 limit give three
                // chunks.
                ExcelOMUtils.SplitString(xml, rngCell, MaxCharsPerCell);
            }
        }

        private string GetMetadataXml()
        {
            string xml;
            Excel.Range xmlCell = this.XmlCell;
            // A formula here always means the XML is split across the referenced overflow row.
            if ((bool)xmlCell.HasFormula)
            {
                Excel.Range rngCell = ExcelOMUtils.GetRangeFromReference(xmlCell);
                xml = ExcelOMUtils.JoinString(rngCell);
            }
            else
            {
                object oval = xmlCell.Value2;
                // An empty cell deserialises from an empty string, never from null.
                xml = (oval == null) ? string.Empty : oval.ToString();
            }

            return xml;
        }
    }
}
