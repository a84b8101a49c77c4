namespace oracle.adf.client.windows.excel.common.validation.attribute
{
  using oracle.adf.client.windows.common_internal.validation;
  using oracle.adf.client.windows.common_internal.validation.attribute;

  using System;

  /// <summary>
  /// Attribute class to perform ShouldValidateInsertComponent validation check
  /// </summary>
  [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
  public sealed class ShouldValidateInsertComponentAttribute : SupportsConfigValidationAttribute
  {
    /// <summary>
    /// Attribute constructor
    /// </summary>
    public ShouldValidateInsertComponentAttribute() :
      base(new SupportsConfigValidationAction(
        ExcelValidationRules.ShouldValidateInsertComponent))
    { }
  }

  /// <summary>
  /// Attribute class to perform LegalAction validation check
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
  public sealed class LegalActionAttribute : ValidationRuleAttribute
  {
    /// <summary>
    /// Attribute constructor
    /// </summary>
    public LegalActionAttribute()
    { }

    /// <summary>
    /// Method to call validation method to perform LegalAction validation check
    /// </summary>
    /// <param name="ctx">Validation context</param>
    protected override void Validate( ValidationContext ctx )
    {
      // Every Validate override forwards to the shared Instance, so a subclass assigned there
      // decides the actual rule. If Instance is still null, these calls throw
      // NullReferenceException.
      ExcelValidationRules.Instance.LegalAction( ctx );
    }
  }

  /// <summary>
  /// Attribute class to perform LegalClass validation check
  /// </summary>
  [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
  public sealed class LegalClassAttribute : ValidationRuleAttribute
  {
    /// <summary>
    /// Attribute constructor
    /// </summary>
    public LegalClassAttribute()
    { }

    /// <summary>
    /// Method to call validation method to perform LegalClass validation check
    /// </summary>
    /// <param name="ctx">Validation context</param>
    protected override void Validate( ValidationContext ctx )
    {
      // The class-name check throws ValidationException for a missing, overlong or malformed name.
      ExcelValidationRules.Instance.LegalClass( ctx );
    }
  }

  /// <summary>
  /// Attribute class to perform LegalExpressionIdentifier validation check
  /// </summary>
  [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
  public sealed class LegalExpressionIdentifierAttribute : ValidationRuleAttribute
  {
    /// <summary>
    /// Attribute constructor
    /// </summary>
    public LegalExpressionIdentifierAttribute()
    { }

    /// <summary>
    /// Attribute constructor
    /// </summary>
    /// <param name="sev">Identified severity</param>
    public LegalExpressionIdentifierAttribute( ValidationSeverity sev ) :
      base( sev )
    { }

    /// <summary>
    /// Method to call validation method to perform LegalExpressionIdentifier validation check
    /// </summary>
    /// <param name="ctx">Validation context</param>
    protected override void Validate( ValidationContext ctx )
    {
      // Severity is either the default or the one passed to the constructor. The rule itself
      // checks presence and a 50-character limit.
      ExcelValidationRules.Instance.LegalExpressionIdentifier( ctx );
    }
  }

  /// <summary>
  /// Attribute class to perform LegalExpression validation check
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
  public sealed class LegalExpressionAttribute : ValidationRuleAttribute
  {
    /// <summary>
    /// Attribute constructor
    /// </summary>
    public LegalExpressionAttribute()
    { }

    /// <summary>
    /// Method to call validation method to perform LegalExpression validation check
    /// </summary>
    /// <param name="ctx">Validation context</param>
    protected override void Validate( ValidationContext ctx )
    {
      // Applied at class level, so the context covers the whole component rather than a single
      // property.
      ExcelValidationRules.Instance.LegalExpression( ctx );
    }
  }

  /// <summary>
  /// Attribute class to perform LegalWorksheetTitle validation check
  /// </summary>
  [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
  public sealed class LegalWorksheetTitleAttribute : ValidationRuleAttribute
  {
    /// <summary>
    /// Attribute constructor
    /// </summary>
    public LegalWorksheetTitleAttribute()
    { }

    /// <summary>
    /// Method to call validation method to perform LegalWorksheetTitle validation check
    /// </summary>
    /// <param name="ctx">Validation context</param>
    protected override void Validate( ValidationContext ctx )
    {
      // The base implementation does nothing. Only a subclass that overrides LegalWorksheetTitle
      // adds a check.
      ExcelValidationRules.Instance.LegalWorksheetTitle( ctx );
    }
  }

  /// <summary>
  /// Attribute class to perform PageDefExists validation check
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
  public sealed class PageDefExistsAttribute : ValidationRuleAttribute
  {
    /// <summary>
    /// Attribute constructor
    /// </summary>
    public PageDefExistsAttribute()
    { }

    /// <summary>
    /// Method to call validation method to perform PageDefExists validation check
    /// </summary>
    /// <param name="ctx">Validation context</param>
    protected override void Validate( ValidationContext ctx )
    {
      // Applied at class level, like LegalExpression.
      ExcelValidationRules.Instance.PageDefExists( ctx );
    }
  }

  /// <summary>
  /// Attribute class to perform PageDefParamExists validation check
  /// </summary>
  [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
  public sealed class PageDefParamExistsAttribute : ValidationRuleAttribute
  {
    /// <summary>
    /// Attribute constructor
    /// </summary>
    public PageDefParamExistsAttribute()
    { }

    /// <summary>
    /// Method to call validation method to perform PageDefParamExists validation check
    /// </summary>
    /// <param name="ctx">Validation context</param>
    protected override void Validate( ValidationContext ctx )
    {
      // Applied to a single property that names a PageDef parameter.
      ExcelValidationRules.Instance.PageDefParamExists( ctx );
    }
  }

  /// <summary>
  /// Attribute class to perform ProjectExists validation check
  /// </summary>
  [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
  public sealed class ProjectExistsAttribute : ValidationRuleAttribute
  {
    /// <summary>
    /// Attribute constructor
    /// </summary>
    public ProjectExistsAttribute()
    { }

    /// <summary>
    /// Method to call validation method to perform ProjectExists validation check
    /// </summary>
    /// <param name="ctx">Validation context</param>
    protected override void Validate( ValidationContext ctx )
    {
      // Applied to the property that names the web project.
      ExcelValidationRules.Instance.ProjectExists( ctx );
    }
  }

  /// <summary>
  /// Attribute class to perform ValidateControlBinding validation check
  /// 
  /// Note: ValidBindingAttribute and ValidBinding are actually the same label, so if you
  /// use ValidBindingAttribute here you'll loop back and call ValidateControlBinding.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
  public sealed class ValidBindingAttribute : ValidationRuleAttribute
  {
    /// <summary>
    /// Attribute constructor
    /// </summary>
    public ValidBindingAttribute()
    { }

    /// <summary>
    /// Attribute constructor
    /// </summary>
    /// <param name="sev">Identified severity</param>
    public ValidBindingAttribute( ValidationSeverity sev ) :
      base( sev )
    { }

    /// <summary>
    /// Method to call validation method to perform ValidateControlBinding validation check
    /// </summary>
    /// <param name="ctx">Validation context</param>
    protected override void Validate( ValidationContext ctx )
    {
      // Calls the context overload, not the PageDef overload. Per the note above, using the
      // ValidBindingAttribute label here would loop back into this same check.
      ExcelValidationRules.Instance.ValidateControlBinding( ctx );
    }
  }

  /// <summary>
  /// Attribute class to perform ValidateNonNullOutputTextValue validation check
  /// </summary>
  [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
  public sealed class WarnOnEmptyOutputTextValueAttribute : ValidationRuleAttribute
  {
    /// <summary>
    /// Attribute constructor
    /// </summary>
    public WarnOnEmptyOutputTextValueAttribute() :
      base( ValidationSeverity.Warning )
    { }

    /// <summary>
    /// Method to call validation method to perform ValidateNonNullOutputTextValue validation check
    /// </summary>
    /// <param name="ctx">Validation context</param>
    protected override void Validate( ValidationContext ctx )
    {
      // This attribute always reports at Warning severity, so an empty output text value does not
      // block as an error would.
      ExcelValidationRules.Instance.ValidateNonNullOutputTextValue( ctx );
    }
  }

  /// <summary>
  /// Attribute class to perform ClassExistsInWebApp validation check
  /// </summary>
  [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
  public sealed class ClassExistsInWebAppAttribute : ValidationRuleAttribute
  {
    /// <summary>
    /// Attribute constructor
    /// </summary>
    public ClassExistsInWebAppAttribute()
    { }

    /// <summary>
    /// Method to call validation method to perform ClassExistsInWebApp validation check
    /// </summary>
    /// <param name="ctx">Validation context</param>
    protected override void Validate( ValidationContext ctx )
    {
      // The base implementation does nothing, so this check passes unless a subclass overrides
      // ClassExistsInWebApp.
      ExcelValidationRules.Instance.ClassExistsInWebApp( ctx );
    }
  }
}
