/*
 * Checks that the expression parser splits text into a literal and a workbook-parameter part. It
 * also checks that the validator accepts a workbook parameter only in a parameter expression's
 * Value, rejecting it in a string expression and rejecting a lone "=".
 */
using System.Linq;
using oracle.adf.client.windows.common_internal.validation;
using oracle.adf.client.windows.excel.common.compdef;
using oracle.adf.client.windows.excel.common.expression;
using Xunit;

namespace Tests.Common
{
    public class ExpressionTests
    {
        [Fact]
        public void ExpressionIsSplitIntoItsParts()
        {
            // "Hello " becomes the Literal part, and #{workbook.params.empId} becomes a Workbook
            // part with WorkbookParameter syntax.
            var parsed = new ExpressionParser(new StringExpression("Hello #{workbook.params.empId}"));

            Assert.False(parsed.IsLiteralExpression);
            Assert.Equal(new[] { ExpressionPart.PartType.Literal, ExpressionPart.PartType.Workbook },
                parsed.ExpressionParts.Select(p => p.Type).ToArray());
            Assert.Equal(ExpressionPart.SyntaxType.WorkbookParameter, parsed.ExpressionParts[1].Syntax);
        }

        [Fact]
        public void WorkbookParameterIsAcceptedOnlyInAParameterExpression()
        {
            // The worksheet context is the parent, and each inner context names the property being
            // validated.
            var worksheet = new ValidationContext(null, null, new Worksheet(CompDefInit.New));
            var parameter = new ParameterExpression { Value = "#{workbook.params.empId}" };
            new ExpressionValidator(new ValidationContext(worksheet, "Value", parameter)).ValidateExpression();

            var text = new StringExpression("Hello #{workbook.params.empId}");
            var rejected = Assert.Throws<ValidationException>(() =>
                new ExpressionValidator(new ValidationContext(worksheet, "Title", text)).ValidateExpression());
            Assert.Contains("not a legal expression part", rejected.Message);

            Assert.Throws<ValidationException>(() =>
                new ExpressionValidator(new ValidationContext(worksheet, "Value", new StringExpression("="))).ValidateExpression());
        }
    }
}
