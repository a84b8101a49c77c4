namespace oracle.adf.client.windows.excel.common.validation
{
  using System;
  using oracle.adf.client.windows.excel.common.compdef;
  using oracle.adf.client.windows.excel.common.compdef.cache;
  using oracle.adf.client.windows.excel.common.res;
  using oracle.adf.client.windows.common_internal.validation;
  using oracle.adf.client.windows.common_internal.validation.rules;

  /// <summary>
  /// Validation apis for the ADF Desktop Integration component definition schema
  /// </summary>
  public abstract class ExcelValidationRules
  {
    /// <summary>
    /// Exposed through Lock for callers that coordinate replacing Instance. This class never takes
    /// the lock itself.
    /// </summary>
    private static readonly Object s_lock = new Object();

    /// <summary>
    /// Stays null until a concrete subclass is assigned through Instance. Every validation
    /// attribute dereferences it, so it must be set before any validation runs.
    /// </summary>
    private static ExcelValidationRules s_instance;

    /// <summary>
    /// Validation method to validate project existence
    /// </summary>
    /// <param name="ctx">Validation context</param>
    public abstract void ProjectExists( ValidationContext ctx );

    /// <summary>
    /// Validation method to validate PageDef existence
    /// </summary>
    /// <param name="ctx">Validation context</param>
    public abstract void PageDefExists( ValidationContext ctx );

    /// <summary>
    /// Validation method to validate ControlBinding element is legal action
    /// </summary>
    /// <param name="ctx">Validation context</param>
    public abstract void LegalAction( ValidationContext ctx );

    /// <summary>
    /// Validation method to validate Component element has a valid binding
    /// defined in a PageDefinition. This method will look for an identifer in the
    /// Component condiguration to locate an unique binding element in a PageDef. If 
    /// the binding is not valid an error condition exists.
    /// </summary>
    /// <param name="ctx">Validation context</param>
    public abstract void ValidateControlBinding( ValidationContext ctx );

    /// <summary>
    /// Validation method to validate Component element has a valid binding
    /// defined in a PageDefinition. This method will look for an identifer in the
    /// Component condiguration to locate an unique binding element in a PageDef. If 
    /// the binding is not valid an error condition exists.
    /// </summary>
    /// <param name="pageDef">PageDef for source of the binding</param>
    /// <param name="cbMD">The binding to validate</param>
    public abstract void ValidateControlBinding( PageDefFile pageDef,
                                                 ControlBindingMD cbMD );

    /// <summary>
    /// Validation method to validate referenced PageDef element context is a valid parameter
    /// </summary>
    /// <param name="ctx">Validation context</param>
    public abstract void PageDefParamExists( ValidationContext ctx );

    /// <summary>
    /// Validation method to validate expression string.
    /// </summary>
    /// <param name="ctx">Validation context</param>
    public abstract void LegalExpression( ValidationContext ctx );

    /// <summary>
    /// Validation method to validate Component element is set.
    /// </summary>
    /// <param name="ctx">Validation context</param>
    public abstract void ValidateNonNullOutputTextValue( ValidationContext ctx );

    /// <summary>
    /// Validation method to validate ADF expression identifier
    /// </summary>
    /// <param name="ctx">Validation context</param>
    public virtual void LegalExpressionIdentifier( ValidationContext ctx )
    {
      // The null check runs first, so the length check only ever sees a value that is present.
      GlobalRules.ValidateNonNull( ctx );
      // Expression identifiers are capped at 50 characters.
      GlobalRules.ValidateMaxLength( ctx, 50 );
    }

    /// <summary>
    /// Validation method to validate Java class name
    /// </summary>
    /// <param name="ctx">Validation context</param>
    public virtual void LegalClass( ValidationContext ctx )
    {
      GlobalRules.ValidateNonNull( ctx );
      GlobalRules.ValidateMaxLength( ctx, 2000 );
      // Splitting on '.' gives one entry per package segment. For example, "com.acme.Foo" gives 3
      // entries, "Foo" gives 1 and is rejected, and "com..Foo" or ".Foo" yields an empty entry.
      String[] path = ctx.Value.ToString().Split( new Char[] { '.' } );
      // check that there is at least one package, and that class is not of 
      // form '.foo'. some class of 1-character long expected, otherwise on '.'
      // an exception is raised.
      if ( path.Length < 2 )
        throw new ValidationException( ExcelValidationResources.IllegalJavaClassnameError );
      // check that class path does not have empty entries, e.g., '..'
      foreach ( String pkg in path )
      {
        // An empty entry comes from a leading, trailing or doubled dot.
        if ( pkg.Length == 0 )
          throw new ValidationException( ExcelValidationResources.IllegalJavaClassnameError );
        // Any space inside a segment makes the name illegal.
        if ( pkg.IndexOf( ' ' ) != -1 )
          throw new ValidationException( ExcelValidationResources.IllegalJavaClassnameError );
      }
    }
    /// <summary>
    /// Stub function to provide a custom webapp check for class name existence
    /// </summary>
    public virtual void ClassExistsInWebApp( ValidationContext ctx ) { }
    /// <summary>
    /// Stub function to provide a custom webapp check for worksheet title validity
    /// </summary>
    public virtual void LegalWorksheetTitle( ValidationContext ctx ) { }

    /// <summary>
    /// Check if insert component should be validated
    /// </summary>
    /// <param name="ctx">Validation context</param>
    /// <returns>True or false</returns>
    internal static bool ShouldValidateInsertComponent( ValidationContext ctx )
    {
      // Insert validation only applies to components nested under an EditableColumn. Without one
      // the check is skipped.
      ValidationContext edtColCtx =
        ctx.LookupAncestorContext( typeof( EditableColumn ) );
      if ( edtColCtx == null )
      {
        return false;
      }
      EditableColumn edtColMD = edtColCtx.Value as EditableColumn;
      // A column whose insert reuses the update component has nothing separate to validate for
      // insert.
      if ( edtColMD == null || edtColMD.InsertUsesUpdate )
      {
        return false;
      }
      // The column must itself sit inside a table definition. Otherwise there are no row actions
      // to consult.
      ValidationContext tblCtx =
        edtColCtx.LookupAncestorContext( typeof( TableDefCache ) );
      if ( tblCtx == null )
      {
        return false;
      }
      TableDefCache tblMD = tblCtx.Value as TableDefCache;
      // Only tables with insert rows enabled need their insert components checked.
      if ( tblMD == null || !tblMD.TableDef.RowActions.InsertRowEnabled )
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Singleton instance used to access set of global validation methods
    /// </summary>
    public static ExcelValidationRules Instance
    {
      // Neither accessor locks. Callers that swap the instance while others read it should hold
      // Lock.
      get { return s_instance; }
      set { s_instance = value; }
    }

    /// <summary>
    /// Singleton instance semaphore
    /// </summary>
    public static Object Lock
    {
      get { return s_lock; }
    }
  }
}
