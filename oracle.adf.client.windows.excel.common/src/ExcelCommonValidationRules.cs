/*
 * Validates workbook metadata items (actions, expressions and control bindings) during a
 * validation pass. Each public override reads ctx.Value, dispatches on its runtime type, and
 * rethrows any ValidationException wrapped in a message that names the kind of item that failed.
 * Component actions and control bindings must sit under a worksheet, which is found by looking up
 * an ancestor context. Actions are then checked against the component's method list and, for
 * tables, against where the action is placed. Bindings are turned into a metadata object and
 * checked against the worksheet's page definition through another ValidateControlBinding overload.
 */
using System;
using System.Collections.Generic;
using oracle.adf.client.windows.common_internal.validation;
using oracle.adf.client.windows.common_internal.validation.rules;
using oracle.adf.client.windows.excel.common.uimetadata;
using oracle.adf.client.windows.excel.common.res;
using oracle.adf.client.windows.excel.common.compdef;
using oracle.adf.client.windows.excel.common.validation;

namespace oracle.adf.client.windows.excel.common
{
  /// <summary>
  /// Excel specific validation rules.
  /// </summary>
  public abstract class ExcelCommonValidationRules : ExcelValidationRules
  {
    #region Action

    private void LegalActionSetDialogGroup(ValidationContext ctx, ActionSetDialogGroup action)
    {
    }

    private void LegalActionSetConfirmGroup(ValidationContext ctx, ActionSetConfirmGroup action)
    {
    }

    private void LegalComponentAction(ValidationContext ctx)
    {
      WorksheetMetadata worksheetMd = GetWorksheetMetadataFromContext(ctx);
      if (worksheetMd == null)
      {
        throw new ValidationException(ExcelValidationResources.ComponentActionNotInWorksheetError);
      }

      // Both checks run before the cast below, so action.ComponentID and action.Method can be read
      // there.
      GlobalRules.ValidateNonNull(ctx, "ComponentID");
      GlobalRules.ValidateNonNull(ctx, "Method");

      ComponentAction action = ctx.Value as ComponentAction;
      WorksheetComponentMetadata componentMd = worksheetMd.FindComponent(action.ComponentID);
      if (componentMd == null)
      {
        throw new ValidationException(ExcelValidationResources.ComponentNotFoundInWorksheetError, action.ComponentID);
      }

      //Verify method name is valid
      List<string> methods = componentMd.ComponentMethods;
      if (methods == null)
      {
        throw new ValidationException(ExcelValidationResources.InvalidComponentActionError, ctx.ObjectType.Name, action.Method);
      }

      // The match ignores case, but the method name passed on is the one from the metadata. For
      // example, an action "upload" matches the listed "Upload", and "Upload" then reaches the
      // case-sensitive switch in LegalTableMethod.
      foreach (string method in methods)
      {
        if (method.Equals(action.Method, StringComparison.OrdinalIgnoreCase))
        {
          // Found a match
          LegalComponentAction(ctx, componentMd, method);
          return;
        }
      }

      throw new ValidationException(ExcelValidationResources.InvalidComponentActionError, ctx.ObjectType.Name, action.Method);
    }

    private void LegalComponentAction(ValidationContext ctx,WorksheetComponentMetadata compMd, string method)
    {
      // Only table components accept actions; any other component type with a matching method name
      // still fails here.
      if (compMd is TableMetadataSheetRow)
      {
        LegalTableMethod(ctx, compMd as TableMetadataSheetRow, method);
        return;
      }

      throw new ValidationException(ExcelValidationResources.InvalidComponentActionError, ctx.ObjectType.Name, method);
    }

    private void LegalTableMethod(ValidationContext ctx, TableMetadataSheetRow tableMd, string method)
    {
      //If parent is a table/row, method must be for the same table.
      ValidationContext parentCtx = ctx.LookupAncestorContext(typeof(WorksheetComponentMetadata));
      WorksheetComponentMetadata parentComponentMd = (parentCtx == null) ? null : parentCtx.Value as WorksheetComponentMetadata;
      bool inTable = (parentComponentMd != null && parentComponentMd.Id.Equals(tableMd.Id, StringComparison.OrdinalIgnoreCase));

      // The cases are compared case-sensitively, so they rely on the casing the metadata supplied.
      switch (method)
      {
        case "Upload":
        case "Initialize":
        case "DownloadForInsert":
        case "MarkAllRowsUnchanged":
        case "MarkAllRowsChanged":
        case "DeleteFlaggedRows":
        case "UnflagAllRows":
        case "FlagAllRows":
        case "DownloadFlaggedRows":
          //can be at the table-level or the worksheet-level, so no constraints
          break;
        // These row-level methods are rejected unless the action is nested in the table they
        // target.
        case "ClearCachedRowAttributes":
        case "RowDownSync":
        case "RowUpSync":
          if (!inTable)
          {
            throw new ValidationException(ExcelValidationResources.TableMethodNotInTableError, method, tableMd.Id);
          }
          break;
        case "DisplayRowErrors":
          if (!inTable)
          {
            throw new ValidationException(ExcelValidationResources.TableMethodNotInTableError, method, tableMd.Id);
          }
          break;
        // Accepted at any level, like the first group.
        case "Download":
        case "DisplayTableErrors":
          break;
        // A method that the component lists but this switch does not name is still reported as
        // invalid.
        default:
          throw new ValidationException(ExcelValidationResources.InvalidComponentActionError, ctx.ObjectType.Name, method);
      }
    }

    private void LegalADFmAction(ValidationContext ctx, ADFmAction action)
    {
    }

    private void LegalWorksheetMethod(ValidationContext ctx, WorksheetMethod method)
    {
    }

    public override void LegalAction(ValidationContext ctx)
    {
      oracle.adf.client.windows.excel.common.compdef.Action action = ctx.Value as oracle.adf.client.windows.excel.common.compdef.Action;
      // Values that are null or not an Action are skipped without error.
      if (action == null)
        return;

      try
      {
        if (action is ActionSetDialogGroup)
        {
          LegalActionSetDialogGroup(ctx, action as ActionSetDialogGroup);
        }
        else if (action is ActionSetConfirmGroup)
        {
          LegalActionSetConfirmGroup(ctx, action as ActionSetConfirmGroup);
        }
        else if (action is ComponentAction)
        {
          LegalComponentAction(ctx);
        }
        else if (action is ADFmAction)
        {
          LegalADFmAction(ctx, action as ADFmAction);
        }
        else if (action is WorksheetMethod)
        {
          LegalWorksheetMethod(ctx, action as WorksheetMethod);
        }
        else
        {
          // This is a plain Exception, so the catch below does not wrap it and it propagates
          // unchanged.
          throw new Exception("unsupported action type: " + action.GetType().ToString());
        }
      }
      catch (ValidationException ve)
      {
        // Keeps the original exception as the inner one and includes its message in the wrapping
        // text.
        throw new ValidationException(ve, ExcelValidationResources.InvalidActionError, ctx.ObjectType.Name, ve.Message);
      }
    }

    #endregion

    #region Expression
    public override void LegalExpression(ValidationContext ctx)
    {
      try
      {
        // All parsing and checking of the expression is done by ExpressionValidator, which reads
        // the context.
        oracle.adf.client.windows.excel.common.expression.ExpressionValidator expressionValidator
          = new oracle.adf.client.windows.excel.common.expression.ExpressionValidator(ctx);
        expressionValidator.ValidateExpression();
      }
      catch (ValidationException ve)
      {
        throw new ValidationException(ve, ExcelValidationResources.InvalidExpressionError, ve.Message);
      }
    }
    #endregion

    #region ControlBinding
    public override void ValidateControlBinding(ValidationContext ctx)
    {
      BindingID bindingID = ctx.Value as BindingID;
      // A binding with a null or empty ID is treated as unset and is not validated.
      if (bindingID == null || string.IsNullOrEmpty(bindingID.ID))
        return;

      try
      {
        ValidateControlBinding(ctx, bindingID);
      }
      catch (ValidationException ve)
      {
        throw new ValidationException(ve, ExcelValidationResources.InvalidControlBindingIDError, ve.Message);
      }
    }

    private void ValidateControlBinding(ValidationContext ctx, BindingID bindingID)
    {
      WorksheetMetadata worksheetMd = GetWorksheetMetadataFromContext(ctx);
      if (worksheetMd == null)
      {
        throw new ValidationException(ExcelValidationResources.ControlBindingNotInWorksheetError);
      }

      // Each binding ID subtype is checked against this page definition as the matching metadata
      // kind: action, attribute, list or tree.
      PageDefFile pageDef = worksheetMd.Worksheet.PageDef;
      if (bindingID is ActionBindingID)
      {
        ValidateControlBinding(pageDef, new ActionMD(bindingID.ID));
        return;
      }

      if (bindingID is AttributeBindingID)
      {
        ValidateControlBinding(pageDef, new AttributeMD(bindingID.ID));
        return;
      }

      if (bindingID is ListBindingID)
      {
        ValidateControlBinding(pageDef, new ListMD(bindingID.ID));
        return;
      }

      if (bindingID is TreeBindingID)
      {    
        ValidateControlBinding(pageDef, new TreeMD(bindingID.ID));
        return;
      }

      // An unrecognised subtype throws a plain Exception, which bypasses the ValidationException
      // wrapping in the public overload.
      throw new Exception("unsupported control binding type: " + bindingID.GetType().ToString());
    }
    #endregion

    #region Utilities

    public static WorksheetMetadata GetWorksheetMetadataFromContext(ValidationContext ctx)
    {
      // Returns null when there is no worksheet ancestor or when its value is not a
      // WorksheetMetadata; callers turn that null into a "not in worksheet" error.
      ValidationContext worksheetCtx = ctx.LookupAncestorContext(typeof(WorksheetMetadata));
      return (worksheetCtx == null) ? null : worksheetCtx.Value as WorksheetMetadata;
    }

    #endregion
  }
}
