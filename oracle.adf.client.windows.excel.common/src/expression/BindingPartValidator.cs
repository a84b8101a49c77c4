/*
 * Checks one bindings expression part against the page definition of the worksheet found in the
 * validation context. Validate first confirms the context, then caches that page definition and
 * picks a per-syntax method by the part's syntax type. Each of those methods takes IDs from the
 * part's particles and builds a tree, tree-node, attribute, list or control-binding descriptor. It
 * hands that descriptor, with the cached page definition, to
 * ExcelValidationRules.Instance.ValidateControlBinding. Rejections surface as ValidationException
 * carrying the part's text, and the dynamic-column syntaxes also require the current column to be
 * a dynamic column.
 */
using System;

using oracle.adf.client.windows.excel;
using oracle.adf.client.windows.excel.common.uimetadata;
using oracle.adf.client.windows.excel.common.compdef;
using oracle.adf.client.windows.excel.common.res;
using oracle.adf.client.windows.excel.common.validation;
using oracle.adf.client.windows.common_internal.validation;


namespace oracle.adf.client.windows.excel.common.expression
{
  /// <summary>
  /// represents a {bindings} part, validates that binding ({bindings/table/something or {table/something"}}},
  /// context is ok, and the syntax is ok
  /// </summary>
  internal sealed class BindingPartValidator : ExpressionPartValidator
  {
    /// <summary>
    /// Page definition of the worksheet being validated; Validate assigns it before dispatching,
    /// and every per-syntax method passes it to ValidateControlBinding.
    /// </summary>
    private PageDefFile m_pdf;

    public BindingPartValidator(ExpressionValidator exprValidator, 
                                ValidationContext ctx, 
                                ExpressionPart part) 
      : base (exprValidator, ctx, part)
    {
    }

    public override void Validate()
    {

      // A bindings part is only legal where worksheet metadata can be found in the context,
      // because that metadata supplies the page definition used below.
      WorksheetMetadata wsmd = ExcelCommonValidationRules.GetWorksheetMetadataFromContext(m_ctx);
      if (wsmd == null)
        throw new ValidationException(ExcelValidationResources.IllegalExpressionPartContextError, m_part.Value);
      // Worksheet title expressions cannot contain bindings parts at all, even when worksheet
      // metadata is available.
      if(m_exprValidator.IsWorksheetTitleExpression)
        throw new ValidationException(ExcelValidationResources.IllegalExpressionPartContextError, m_part.Value);

      m_pdf = wsmd.Worksheet.PageDef;

      switch (m_part.Syntax)
      {
        case ExpressionPart.SyntaxType.BindingsDynamicColumn:
          ValidateDynamicColumn();
          break;

        case ExpressionPart.SyntaxType.BindingsDynamicColumnHint:
          ValidateDynamicColumnHint();
          break;

        case ExpressionPart.SyntaxType.BindingsHint:
          ValidateHint();
          break;

        case ExpressionPart.SyntaxType.BindingsLabel:
          ValidateLabel();
          break;

        case ExpressionPart.SyntaxType.BindingsListItemCount:
          ValidateListItemCount();
          break;

        case ExpressionPart.SyntaxType.BindingsRowValue:
          ValidateRowValue();
          break;

        case ExpressionPart.SyntaxType.BindingsTableRowCount:
          ValidateTableRowCount();
          break;

        case ExpressionPart.SyntaxType.BindingsValue:
          ValidateValue();
          break;

        // Syntax types not listed above raise a plain Exception rather than a ValidationException.
        default:
          throw new Exception("unsupported expression syntax: " + m_part.Syntax.ToString());
      }
    }
   
    /// <summary>
    /// returns true if the ordinal column occurs in a dynamic column.
    /// </summary>
    private bool InDynamicColumn
    {
      // True only when the validator's current column is a DynamicColumnBase whose DynamicColumn
      // flag is set; any other column type, or a null column, yields false.
      get
      {
        DynamicColumnBase col = m_exprValidator.Column as DynamicColumnBase;
        if (col == null || !col.DynamicColumn)
          return false;
        return true;
      }
    }

    /// <summary>
    /// Picks the most specific descriptor the IDs allow. With no attribute it checks the tree
    /// itself, or the named node when nodeID is given. With an attribute it checks that attribute
    /// under nodeID, which may be null. For example ("t1", null, "a1") checks attribute a1 through
    /// tree.GetTreeNodeAttribute(null, "a1"). An empty tree ID is rejected before any lookup.
    /// </summary>
    private void ValidateTreeBinding(String treeID, string nodeID, String attrID)
    {
      if (String.IsNullOrEmpty(treeID))
        throw new ValidationException(ExcelValidationResources.InvalidExpressionPartError, m_part.Value);

      TreeMD tree = new TreeMD(treeID);
      if( String.IsNullOrEmpty(attrID) )
      {
        if (String.IsNullOrEmpty(nodeID))
        {
          ExcelValidationRules.Instance.ValidateControlBinding(m_pdf, tree);
        }
        else
        {
          TreeNodeMD node = tree.GetTreeNode(nodeID);
          ExcelValidationRules.Instance.ValidateControlBinding(m_pdf, node);
        }
        return;
      }
      else
      {
        TreeNodeAttributeMD attr = tree.GetTreeNodeAttribute(nodeID, attrID);
        ExcelValidationRules.Instance.ValidateControlBinding(m_pdf, attr);
      }

    }
    /// <summary>
    /// Strips surrounding square brackets: "[emp]" gives "emp" and "[]" gives an empty string. An
    /// unbracketed particle such as "emp", or any particle shorter than two characters, gives null.
    /// </summary>
    private static String GetTreeNodeIdFromParticle(String particle)
    {
      if (String.IsNullOrEmpty(particle) || particle.Length < 2)
        return null;
      if(particle [0] == '[' &&
         particle [particle.Length-1] == ']')
          return particle.Substring (1, particle.Length -2);
      return null;
    }

    /// <summary>
    /// handles {bindings/table,{bindings/treeNode}
    /// </summary>
    private void ValidateDynamicColumn()
    {
      // Dynamic column expressions only make sense inside a dynamic column, so this is checked
      // before any particle is read.
      if (!InDynamicColumn)
        throw new ValidationException(ExcelValidationResources.DynamicColumnExpressionNotInDynamicColumnError);

      int partCount = m_part.Particles.Length;
      if (partCount == 4 ||
         (partCount == 3 && !m_part.Particles[2].Equals("inputValue", StringComparison.OrdinalIgnoreCase)))
       {
        String nodeId = GetTreeNodeIdFromParticle(m_part.Particles[1]);
       }

      // Particle 0 names the tree, and only the tree binding itself is checked here.
      String treeId = m_part.Particles[0];

      ValidateTreeBinding(treeId, null, null);            
    }

    /// <summary>
    /// handles {bindings/table,{bindings/treeNode},{hints}
    /// </summary>
    private void ValidateDynamicColumnHint()
    {
      // Same column requirement as ValidateDynamicColumn; after it, only the tree named by
      // particle 0 is validated.
      if (!InDynamicColumn)
        throw new ValidationException(ExcelValidationResources.DynamicColumnExpressionNotInDynamicColumnError);
      int partCount = m_part.Particles.Length;
      if (m_part.Particles[2].Equals("hints", StringComparison.OrdinalIgnoreCase))
      {
        String nodeId = GetTreeNodeIdFromParticle(m_part.Particles[1]);
      }

      String treeId = m_part.Particles[0];

      ValidateTreeBinding(treeId,null, null);
     
    }

    private void ValidateHint()
    {
      String particle0 = m_part.Particles[0];
      if (String.IsNullOrEmpty(particle0))
        throw new ValidationException(ExcelValidationResources.InvalidExpressionPartError, m_part.Value);

      // A three-particle hint refers to an attribute or list binding named by particle 0. Any
      // other length treats particle 0 as a tree and particle 2 as one of its attributes.
      if (m_part.Particles.Length == 3)
      {
        ValidateAttrOrListBinding(particle0);
        return;
      }

      String particle2 = m_part.Particles[2];
      if (String.IsNullOrEmpty(particle2))
        throw new ValidationException(ExcelValidationResources.InvalidExpressionPartError, m_part.Value);
      ValidateTreeBinding(particle0, null, particle2 );
    }

    private void ValidateLabel()
    {

      String particle0 = m_part.Particles[0];
      if (String.IsNullOrEmpty(particle0))
        throw new ValidationException(ExcelValidationResources.InvalidExpressionPartError, m_part.Value);

      // Two particles mean a plain control binding; longer parts name a tree in particle 0 and its
      // attribute in particle 2.
      if (m_part.Particles.Length == 2)
      {
        ValidateAttrOrListBinding(particle0);  // {bindings/cb_id}
        return;
      }
     
      String particle2 = m_part.Particles[2];
      if (String.IsNullOrEmpty (particle2))
          throw new ValidationException( ExcelValidationResources.InvalidExpressionPartError, m_part.Value);
      ValidateTreeBinding(particle0, null, particle2);

    }

    private void ValidateListItemCount()
    {
      String listId = m_part.Particles[0];
      if (String.IsNullOrEmpty(listId))
        throw new ValidationException(ExcelValidationResources.InvalidExpressionPartError, m_part.Value);

      // The list ID in particle 0 must resolve to a list binding in the page definition.
      ListMD list = new ListMD(listId);
      ExcelValidationRules.Instance.ValidateControlBinding(m_pdf,list);
    }


    private void ValidateRowValue()
    {      
      // For a row value the attribute ID sits in particle 1; the tree comes from the enclosing
      // table rather than from the part.
      String attrId = m_part.Particles[1];
      if (String.IsNullOrEmpty(attrId))
        throw new ValidationException(ExcelValidationResources.InvalidExpressionPartError, m_part.Value);

      /* the row value part is valid if the context is a table
       * we'll get the context, and if its a table and we have the attribute for the 
       * current column, we're good 
       */
      ValidationContext valCtx = m_ctx.LookupAncestorContext(typeof(TableMetadataSheetRow));
      // The nearest ancestor context holding a TableMetadataSheetRow supplies the table; without
      // one the part is in an illegal place.
      TableMetadataSheetRow tmsr = valCtx == null ? null : valCtx.Value as TableMetadataSheetRow;
      if (tmsr == null)
        throw new ValidationException(ExcelValidationResources.IllegalExpressionPartContextError, m_part.Value);

      // Only TableMetadata and ReadOnlyTreeTableMetadata carry a tree ID. Any other row type, or a
      // missing table or tree ID, leaves treeId null.
      string treeId = null;
      if (tmsr is TableMetadata)
      {
        Table t = (tmsr as TableMetadata).Table;
        if (t != null && t.TreeID != null)
          treeId = t.TreeID.ID;
      }
      else if (tmsr is ReadOnlyTreeTableMetadata)
      {
        ReadOnlyTreeTable t = (tmsr as ReadOnlyTreeTableMetadata).Table;
        if (t != null && t.TreeID != null)
          treeId = t.TreeID.ID;
      }

      // If the table's tree binding does not validate, the part is accepted without checking the
      // attribute. That includes a null treeId, which ValidateTreeBinding rejects. The attribute
      // is checked only once the tree itself is known to be valid.
      try
      {
        ValidateTreeBinding(treeId, null, null);
      }
      catch (ValidationException)
      {
        return;
      }

      ValidateTreeBinding(treeId, null, attrId);
    }

    private void ValidateTableRowCount()
    {
      String tableId = m_part.Particles[0];
      if (String.IsNullOrEmpty(tableId))
        throw new ValidationException(ExcelValidationResources.InvalidExpressionPartError, m_part.Value);

      // A table row count part is checked as a tree binding named by particle 0.
      ValidateTreeBinding(tableId, null, null);      
    }


    private void ValidateValue()
    {
      String attId = m_part.Particles[0];
      if (String.IsNullOrEmpty(attId))
        throw new ValidationException(ExcelValidationResources.InvalidExpressionPartError, m_part.Value);

      // A two-particle value part chooses the binding kind by its second particle, compared
      // case-insensitively. "inputValue" means an attribute binding, "selectedValue" a list
      // binding, and anything else raises a plain Exception.
      if (m_part.Particles.Length == 2)
      {
        string valueParticle = m_part.Particles[1];

        if (valueParticle.Equals("inputValue", StringComparison.OrdinalIgnoreCase))
        {
          ExcelValidationRules.Instance.ValidateControlBinding(m_pdf,new AttributeMD(attId));
        }
        else if (valueParticle.Equals("selectedValue", StringComparison.OrdinalIgnoreCase))
        {
          ExcelValidationRules.Instance.ValidateControlBinding(m_pdf, new ListMD(attId));
        }
        else
        {
          throw new Exception("unsupported binding part syntax: " + m_part.Value);
        }
        return;
      }

      // A one-particle value part, or one with three or more particles, accepts either an
      // attribute or a list binding.
      ValidateAttrOrListBinding(attId);
    }

    private void ValidateAttrOrListBinding(String cbID)
    {
      ControlBindingMD crb = new ControlBindingMD(cbID);
      ExcelValidationRules.Instance.ValidateControlBinding(m_pdf, crb);
      // The binding type is read only after the binding has passed ValidateControlBinding; any
      // type other than Attribute or List is rejected, and its name goes into the message.
      if (crb.BindingType != ControlBindingType.Attribute && crb.BindingType != ControlBindingType.List)
        throw new ValidationException(ExcelValidationResources.IllegalExpressionPartBindingTypeError, m_part.Value, crb.BindingType.ToString());

    }



  }
}
