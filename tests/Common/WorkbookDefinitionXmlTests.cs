/*
 * Exports a workbook definition to XML, reads it back and exports it again, checking that both
 * files have the same text. It then checks the fragment form used for the metadata cache, and that
 * an element the schema does not allow makes import throw.
 */
using System.IO;
using System.Xml.Linq;
using oracle.adf.client.windows.common;
using oracle.adf.client.windows.excel.common.compdef;
using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.excel.common.res;
using Xunit;

namespace Tests.Common
{
    public class WorkbookDefinitionXmlTests
    {
        /// <summary>
        /// One parameter and one branding item give the round trip values to compare, alongside the
        /// root and home folder.
        /// </summary>
        private static Workbook NewWorkbook()
        {
            Workbook workbook = new Workbook(CompDefInit.New);
            workbook.WebAppRoot = "http://host:7101/app";
            workbook.ApplicationHomeFolder = @"C:\app";
            workbook.Parameters = new[] { new WorkbookParameter { Parameter = "empId" } };
            workbook.BrandingItems = new[] { new NameValuePair { Name = new StringExpression("Title"), Value = new StringExpression("Orders") } };
            return workbook;
        }

        [Fact]
        public void ExportedDefinitionPassesTheSchemaAndReadsBackTheSame()
        {
            // Both temporary files are deleted in finally, even when an assertion fails.
            string file = Path.GetTempFileName();
            string again = Path.GetTempFileName();
            try
            {
                CompDefXmlConverter exporter = new CompDefXmlConverter();
                exporter.ConvertWorkbookToXml(NewWorkbook());
                exporter.Save(file);

                Workbook read;
                using (StreamReader reader = new StreamReader(file))
                {
                    read = new CompDefXmlConverter().ConvertXmlToWorkbookDef(reader);
                }
                CompDefXmlConverter reExporter = new CompDefXmlConverter();
                reExporter.ConvertWorkbookToXml(read);
                reExporter.Save(again);

                Assert.Equal("http://host:7101/app", read.WebAppRoot);
                Assert.Equal("Orders", read.BrandingItems[0].Value.Value);
                // Identical text shows that reading and re-exporting the definition loses or adds
                // nothing.
                Assert.Equal(File.ReadAllText(file), File.ReadAllText(again));

                // the workbook-definition rows of the metadata cache hold the same object as a fragment
                string fragment = XmlHelper.SerializeXmlFragment(read);
                // A fragment has no XML declaration, so it can sit inside the metadata cell.
                Assert.DoesNotContain("<?xml", fragment);
                Workbook copy = (Workbook)XmlHelper.DeserializeXmlFragment(fragment, typeof(Workbook));
                // Serializing the deserialized copy gives the same fragment text back.
                Assert.Equal(fragment, XmlHelper.SerializeXmlFragment(copy));
                Assert.Equal("empId", copy.Parameters[0].Parameter);
            }
            finally
            {
                File.Delete(file);
                File.Delete(again);
            }
        }

        [Fact]
        public void DocumentOutsideTheSchemaIsRejected()
        {
            string file = Path.GetTempFileName();
            try
            {
                CompDefXmlConverter exporter = new CompDefXmlConverter();
                exporter.ConvertWorkbookToXml(NewWorkbook());
                exporter.Save(file);
                XDocument document = XDocument.Load(file);
                // The added element takes the root's namespace, so it falls inside the
                // definition's own vocabulary under a name the schema does not allow.
                document.Root.Add(new XElement(document.Root.Name.Namespace + "unknown-setting", "x"));
                document.Save(file);

                using (StreamReader reader = new StreamReader(file))
                {
                    var error = Assert.Throws<ExcelCommonErrors.ImportSchemaValidationException>(
                        () => new CompDefXmlConverter().ConvertXmlToWorkbookDef(reader));
                    // The schema error message begins with the ADFDI- code prefix.
                    Assert.StartsWith("ADFDI-", error.Message);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
