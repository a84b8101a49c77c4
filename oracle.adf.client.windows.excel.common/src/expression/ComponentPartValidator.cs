/*
 * Checks one expression part that refers to a worksheet component, and throws a
 * ValidationException when the component can't be resolved or doesn't fit what the part asks of
 * it. Validate first finds the target component's metadata. For a Component part it looks up the
 * id in the first particle in the enclosing worksheet's metadata. For any other part type it uses
 * the nearest ancestor context holding component metadata. It then switches on the part's syntax
 * to a check that requires a particular metadata type. ExpressionValidator creates one instance
 * per part and passes itself in, so these checks can read its Column and
 * IsWorksheetTitleExpression.
 */
using System;
using oracle.adf.client.windows.excel.common.util;
using oracle.adf.client.windows.excel.common.compdef;
using oracle.adf.client.windows.excel.common.uimetadata;
using oracle.adf.client.windows.excel.common.res;
using oracle.adf.client.windows.common_internal.validation;

namespace oracle.adf.client.windows.excel.common.expression {
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "This class does not hold unmanaged resources.")]
    internal sealed class ComponentPartValidator : ExpressionPartValidator {

        public ComponentPartValidator(ExpressionValidator exprValidator, ValidationContext ctx, ExpressionPart part)
                : base(exprValidator, ctx, part) {
        }

        public override void Validate() {
            WorksheetComponentMetadata wcm = null;

            // Component parts name their component explicitly in Particles[0], so they need
            // worksheet metadata to search; ThisComponent parts take the else branch instead.
            if (m_part.Type == ExpressionPart.PartType.Component) {
                WorksheetMetadata wm = ExcelCommonValidationRules.GetWorksheetMetadataFromContext(m_ctx);
                if (wm == null) {
                    throw new ValidationException(ExcelValidationResources.IllegalExpressionPartContextError,
                            m_part.Value);
                }

                // Even when worksheet metadata exists, a worksheet's Title expression may not
                // refer to components.
                if (m_exprValidator.IsWorksheetTitleExpression) {
                    throw new ValidationException(ExcelValidationResources.IllegalExpressionPartContextError,
                            m_part.Value);
                }

                string compId = m_part.Particles[0];
                wcm = wm.FindComponent(compId);
                if (wcm == null) {
                    throw new ValidationException(ExcelValidationResources.ComponentNotFoundInWorksheetError,
                            compId);
                }
            } else {
                // The part refers to the component that encloses the expression, so the nearest
                // ancestor context of that type supplies it; outside any component there is
                // nothing to refer to.
                ValidationContext wcmCtx = m_ctx.LookupAncestorContext(typeof(WorksheetComponentMetadata));
                wcm = wcmCtx == null ? null : wcmCtx.Value as WorksheetComponentMetadata;
                if (wcm == null) {
                    throw new ValidationException(ExcelValidationResources.IllegalExpressionPartContextError,
                            m_part.Value);
                }
            }

            // The component is resolved at this point; each check below only tests whether its
            // metadata type, and for a column reference the column, fits the syntax.
            switch (m_part.Syntax) {
                case ExpressionPart.SyntaxType.ComponentDegColumnReadOnly:
                    ValidateDegColumnReadOnly(wcm);
                    break;

                case ExpressionPart.SyntaxType.ComponentDegCurrentRowMode:
                    ValidateDegCurrentRowMode(wcm);
                    break;

                case ExpressionPart.SyntaxType.ComponentReadOnly:
                    ValidateReadOnly(wcm);
                    break;

                case ExpressionPart.SyntaxType.ComponentTableCurrentRowIndex:
                    ValidateTableCurrentRowIndex(wcm);
                    break;

                case ExpressionPart.SyntaxType.ComponentTableErrors:
                    ValidateTableErrors(wcm);
                    break;

                case ExpressionPart.SyntaxType.ComponentTableRowCount:
                    ValidateTableRowCount(wcm);
                    break;

                // A syntax with no case here throws a plain Exception, not a ValidationException.
                default:
                    throw new Exception("unsupported expression syntax: " + m_part.Syntax);
            }
        }

        /// <summary>
        /// Where the column id sits depends on the form. An explicit Component part holds the table
        /// id at [0] and the column at [1], e.g. particles {"T1","C1"} look up C1 in T1. A
        /// ThisComponent part holds the column at [0], or holds no column at all.
        /// </summary>
        private void ValidateDegColumnReadOnly(WorksheetComponentMetadata compMd) {
            TableMetadata tableMd = compMd as TableMetadata;
            if (tableMd == null) {
                throw new ValidationException(ExcelValidationResources.IllegalExpressionPartContextError,
                        m_part.Value);
            }

            string colId = null;
            if (m_part.Type == ExpressionPart.PartType.ThisComponent) {
                // With a single particle the column is implied by the expression's own position,
                // so the expression must sit inside a Column context. No FindColumn lookup is done
                // in that case.
                if (m_part.Particles.Length == 1) {
                    Column thisColumn = m_exprValidator.Column;
                    if (thisColumn == null) {
                        throw new ValidationException(ExcelValidationResources.IllegalExpressionPartContextError,
                                m_part.Value);
                    }
                    return;
                } else {
                    colId = m_part.Particles[0];
                }
            } else {
                colId = m_part.Particles[1];
            }

            // A missing column is reported with both the column id and the table id.
            ColumnMetadata colMd = tableMd.FindColumn(colId);
            if (colMd == null) {
                throw new ValidationException(ExcelValidationResources.ColumnNotFoundInTableError,
                        colId, tableMd.Id);
            }
        }

        /// <summary>
        /// Only the component's type is checked; no particles are read.
        /// </summary>
        private void ValidateDegCurrentRowMode(WorksheetComponentMetadata compMd) {
            TableMetadata tableMd = compMd as TableMetadata;
            if (tableMd == null) {
                throw new ValidationException(ExcelValidationResources.IllegalExpressionPartContextError,
                        m_part.Value);
            }
        }

        /// <summary>
        /// The read-only syntax must name its component explicitly, and only cell input text, table
        /// and cell list components are accepted. Any other kind gets InvalidExpressionPartError
        /// rather than the context error.
        /// </summary>
        private void ValidateReadOnly(WorksheetComponentMetadata compMd) {
            if (m_part.Type == ExpressionPart.PartType.ThisComponent) {
                throw new ValidationException(ExcelValidationResources.IllegalExpressionPartContextError,
                        m_part.Value);
            }

            if (compMd is CellInputTextMetadata || compMd is TableMetadata || compMd is CellListMetadata) {
                // ok
                return;
            }

            throw new ValidationException(ExcelValidationResources.InvalidExpressionPartError,
                    m_part.Value);
        }

        /// <summary>
        /// Current row index, table errors and row count each accept only components whose metadata
        /// is a TableMetadataSheetRow; the particles are not checked.
        /// </summary>
        private void ValidateTableCurrentRowIndex(WorksheetComponentMetadata compMd) {
            TableMetadataSheetRow tableMd = compMd as TableMetadataSheetRow;
            if (tableMd == null) {
                throw new ValidationException(ExcelValidationResources.IllegalExpressionPartContextError,
                        m_part.Value);
            }
        }

        private void ValidateTableErrors(WorksheetComponentMetadata compMd) {
            TableMetadataSheetRow tableMd = compMd as TableMetadataSheetRow;
            if (tableMd == null) {
                throw new ValidationException(ExcelValidationResources.IllegalExpressionPartContextError,
                        m_part.Value);
            }
        }

        private void ValidateTableRowCount(WorksheetComponentMetadata compMd) {
            TableMetadataSheetRow tableMd = compMd as TableMetadataSheetRow;
            if (tableMd == null) {
                throw new ValidationException(ExcelValidationResources.IllegalExpressionPartContextError,
                        m_part.Value);
            }
        }
    }
}
