/*
 * Feeds hand-written metadata in an older schema through one converter at a time and checks the
 * converted XML element by element. Convert sets the input, requires the conversion to report
 * success and parses the output, so each test can query the result with LINQ to XML. Each test
 * covers a single step of the converter chain on its own, with nothing run before or after it.
 */
using System.Linq;
using System.Xml.Linq;
using oracle.adf.client.windows.excel.common.uimetadata.converter;
using Xunit;

namespace Tests.Common
{
    /// <summary>
    /// The UI metadata converters, each run on the metadata of an older schema version as the
    /// converter chain hands it on.
    /// </summary>
    public class MetadataConverterTests
    {
        private static XElement Convert(AbstractMetadataConverter converter, string fromDoc)
        {
            converter.FromDoc = fromDoc;
            Assert.True(converter.ConvertMetadata());
            // XElement.Parse throws on output that is not well-formed XML, so malformed output
            // also fails the test.
            return XElement.Parse(converter.ToDoc);
        }

        [Fact]
        public void Version1RowActionsToolbarAndSuccessActionKeepWhatTheyHold()
        {
            // The input uses the version 1 names: the Allow* attributes, DeleteActionID,
            // ShowToolbar, and failure and success IDs directly under ActionSet.
            XElement doc = Convert(new Version1To2MetadataConverter(),
                "<ADFDIExcelMetadata><CellComponent ElementType=\"DataEntryGrid\" ID=\"Emps\"><DataEntryGrid>" +
                "<RowActions AllowRowUpdate=\"true\" AllowRowInsert=\"false\" AllowFlaggedRowDelete=\"true\" Annotation=\"rows\">" +
                "<DeleteActionID><ID>Delete</ID></DeleteActionID></RowActions>" +
                "<ToolbarMenu ShowToolbar=\"true\" Annotation=\"menu\"/></DataEntryGrid></CellComponent>" +
                "<CellComponent ElementType=\"Button\" ID=\"Save\"><ActionSet>" +
                "<FailureActionID><ID>Rollback</ID></FailureActionID><SuccessActionID><ID>Commit</ID></SuccessActionID>" +
                "</ActionSet></CellComponent></ADFDIExcelMetadata>");

            // Single also checks that exactly one RowActions survives, so a duplicated element
            // fails the test here.
            XElement rowActions = doc.Descendants("RowActions").Single();
            Assert.Equal("true", (string)rowActions.Attribute("UpdateRowEnabled"));
            Assert.Equal("false", (string)rowActions.Attribute("InsertRowEnabled"));
            Assert.Equal("true", (string)rowActions.Attribute("DeleteRowEnabled"));
            Assert.Equal("rows", (string)rowActions.Attribute("Annotation"));
            // DeleteActionID comes back renamed as DeleteRowActionID, with its ID child unchanged.
            Assert.Equal("Delete", (string)rowActions.Element("DeleteRowActionID").Element("ID"));

            XElement toolbar = doc.Descendants("ToolbarMenu").Single();
            Assert.Equal("true", (string)toolbar.Attribute("Enabled"));
            Assert.Equal("menu", (string)toolbar.Attribute("Annotation"));

            // Both action IDs are expected under one shared ActionOptions element and are looked
            // up by name, so their order is not checked.
            XElement options = doc.Descendants("ActionOptions").Single();
            Assert.Equal("Rollback", (string)options.Element("FailureActionID").Element("ID"));
            Assert.Equal("Commit", (string)options.Element("SuccessActionID").Element("ID"));
        }

        [Fact]
        public void Version10WorksheetKeepsItsCacheDataContextsConverted()
        {
            // In version 10, CachedAttributes sits directly under Worksheet, and AttributeIDs sits
            // inside CacheDataContexts.
            XElement doc = Convert(new Version10To11MetadataConverter(),
                "<ADFDIExcelMetadata><CellComponent ElementType=\"Worksheet\"><Worksheet>" +
                "<CachedAttributes Attribute=\"1076\"/><CacheDataContexts><Cube Name=\"Sales\"/>" +
                "<AttributeIDs><Cube Attribute=\"Dimension1.Attribute1\"/></AttributeIDs></CacheDataContexts>" +
                "</Worksheet></CellComponent></ADFDIExcelMetadata>");

            XElement worksheet = doc.Descendants("Worksheet").Single();
            // The worksheet's own CachedAttributes is expected to move under a new RowData
            // element, keeping its value.
            Assert.Equal("1076", (string)worksheet.Element("RowData").Element("CachedAttributes").Attribute("Attribute"));
            XElement contexts = worksheet.Element("CacheDataContexts");
            Assert.NotNull(contexts);
            Assert.Equal("Sales", (string)contexts.Element("Cube").Attribute("Name"));
            // Checks that AttributeIDs is replaced, not copied, before the next line finds its
            // Cube child under CachedAttributes.
            Assert.Empty(contexts.Elements("AttributeIDs"));
            Assert.Equal("Dimension1.Attribute1", (string)contexts.Element("CachedAttributes").Element("Cube").Attribute("Attribute"));
        }
    }
}
