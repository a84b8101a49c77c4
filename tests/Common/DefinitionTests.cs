using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using oracle.adf.client.windows.common_internal.validation;
using oracle.adf.client.windows.excel.common.compdef;
using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.excel.common.expression;
using oracle.adf.client.windows.excel.common.res;
using Xunit;

namespace Tests.Common
{
    /// <summary>
    /// The workbook definition's expressions and its XML form, through the library's own parser,
    /// validator, converter and generated schema.
    /// </summary>
    public class DefinitionTests
    {
        [Fact]
        public void ExpressionsAreParsedAndValidatedForTheirKind()
        {
            var parsed = new ExpressionParser(new ParameterExpression { Value = "Region: #{workbook.params.Region}" });
            Assert.False(parsed.IsLiteralExpression);
            Assert.Equal(new[] { ExpressionPart.PartType.Literal, ExpressionPart.PartType.Workbook },
                parsed.ExpressionParts.Select(p => p.Type).ToArray());

            new ExpressionValidator(new ValidationContext(new ParameterExpression { Value = "#{workbook.params.Region}" })).ValidateExpression();
            Assert.Throws<ValidationException>(() =>
                new ExpressionValidator(new ValidationContext(new LabelExpression("#{workbook.params.Region}"))).ValidateExpression());
            Assert.Throws<ValidationException>(() =>
                new ExpressionValidator(new ValidationContext(new LabelExpression("#{nothing.known}"))).ValidateExpression());
            Assert.Throws<ValidationException>(() =>
                new ExpressionValidator(new ValidationContext(new BooleanExpression { Value = "maybe" })).ValidateExpression());
        }

        [Fact]
        public void DefinitionXmlRoundTripsThroughTheSchemaWhichRejectsAStrayElement()
        {
            var sheet = new Worksheet(CompDefInit.New) { ExcelSheetName = "Orders" };
            var workbook = new Workbook(CompDefInit.New) { Worksheets = new[] { sheet } };
            string path = Path.GetTempFileName();
            try
            {
                var writer = new CompDefXmlConverter();
                writer.ConvertWorkbookToXml(workbook);
                writer.Save(path);

                Workbook read;
                using (var reader = new StreamReader(path))
                {
                    read = new CompDefXmlConverter(true).ConvertXmlToWorkbookDef(reader);
                }
                Assert.Equal(workbook.WorkbookID, read.WorkbookID);
                Assert.Equal("Orders", Assert.Single(read.Worksheets).ExcelSheetName);

                XDocument document = XDocument.Load(path);
                document.Root.Add(new XElement(document.Root.Name.Namespace + "stray"));
                document.Save(path);
                using (var reader = new StreamReader(path))
                {
                    Assert.Throws<ExcelCommonErrors.ImportSchemaValidationException>(() => new CompDefXmlConverter(true).ConvertXmlToWorkbookDef(reader));
                }
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
