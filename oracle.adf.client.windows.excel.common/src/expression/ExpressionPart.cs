using System;
using System.Collections.Generic;

using oracle.adf.client.windows.excel.common.res;
using oracle.adf.client.windows.common;

namespace oracle.adf.client.windows.excel.common.expression
{
  /// <summary>
  /// Represents an "<code>#{...}</code>" expression.
  /// </summary>
  public class ExpressionPart
  {
    /// <summary>
    /// Tells what type of "<code>#{...}</code>" expression this is.
    /// </summary>
    public enum PartType
    {
      /// <summary>
      /// Pattern not identified.
      /// </summary>
      Unknown = 0,

      /// <summary>
      /// Not a pattern.
      /// </summary>
      Literal,

      /// <summary>
      /// Control Binding Reference.
      /// </summary>
      ControlBinding,

      /// <summary>
      /// ADF Faces Components Reference
      /// </summary>
      Component,

      /// <summary>
      /// ADF Faces Components Reference to the current component
      /// </summary>
      ThisComponent,

      /// <summary>
      /// Resource Reference
      /// </summary>
      Resource,

      /// <summary>
      /// Worksheet Reference.
      /// </summary>
      Worksheet,

      /// <summary>
      /// Workbook Reference.
      /// </summary>
      Workbook
    };

    internal const string PatternStart = "#{";
    internal const string PatternEnd = "}";
    private const char PatternSeparator = '.';
    private const char PatternResourceKeyStart = '[';
    private const char PatternResourceKeyEnd = ']';
    /// <summary>
    /// Identifies the start of an "<code>#{...}</code>" expression
    /// </summary>
    public const char PatternNodeStart = '[';

    /// <summary>
    /// Identifies the end of an "<code>#{...}</code>" expression
    /// </summary>
    public const char PatternNodeEnd = ']';

    /// <summary>
    /// Identifies the end of a prefix.
    /// </summary>
    public const char PatternPrefixEnd = '*';
    /// <summary>
    /// Used to find the first split point, so a "[" directly after the leading key marks a resource
    /// expression, while a "." marks a key followed by a particle list.
    /// </summary>
    private static readonly char[] SplitChars = { PatternNodeStart, PatternSeparator };

    private const string ExpressionTypeBindings = "bindings";
    private const string ExpressionTypeComponents = "components";
    private const string ExpressionTypeThisComponent = "this";
    private const string ExpressionTypeWorksheet = "worksheet";
    private const string ExpressionTypeRow = "row";
    private const string ExpressionTypeWorkbook = "workbook";

    // Type#: Particle
    public const string ParticleThis = "this";
    /// <summary>
    /// Particle names are compared case-insensitively everywhere in this class, so "ROWCOUNT" and
    /// "rowCount" are treated the same.
    /// </summary>
    public const string ParticleRowCount = "rowCount";
    public const string ParticleCurrentRowIndex = "currentRowIndex";
    public const string ParticleCurrentRowMode = "currentRowMode";
    public const string ParticleErrors = "errors";
    public const string ParticleReadOnly = "readOnly";
    public const string ParticleInputValue = "inputValue";
    public const string ParticleSelectedValue = "selectedValue";
    public const string ParticleLabel = "label";
    public const string ParticleLabels = "labels";
    public const string ParticleItemCount = "itemCount";
    public const string ParticleRow = "row";
    public const string ParticleBindings = "bindings";
    public const string ParticleHints = "hints";
    public const string ParticleParameters = "params";

    // The items below are the current list of supported hint properties for dynamic column expressions.
    private static readonly string[] SupportedHints = { "label", "updateable", "mandatory", "dataType", "readOnly" };

    // The items below are the current list of supported properties for dynamic column expressions.
    public const string ParticleUpdateable = "updateable";
    public const string ParticleMandatory = "mandatory";
    public const string ParticleDataType = "dataType";

    /// <summary>
    /// Tells what type of "<code>#{...}</code>" expression this is.
    /// </summary>
    public enum SyntaxType
    {
      /// <summary>
      /// Pattern not identified.
      /// </summary>
      Unknown = 0,

      // ---------------------------------------------------
      // Components Syntax
      // ---------------------------------------------------

      /// <summary>
      /// [Table ID].rowCount
      /// </summary>
      ComponentTableRowCount,

      /// <summary>
      /// [Table ID].currentRowIndex
      /// </summary>
      ComponentTableCurrentRowIndex,

      /// <summary>
      /// [Table ID].errors
      /// </summary>
      ComponentTableErrors,

      /// <summary>
      /// component.currentRowMode
      /// </summary>
      ComponentDegCurrentRowMode,

      /// <summary>
      /// [Component ID].[Dynamic Prefix].readOnly
      ///
      /// where [Dynamic Prefix] == "??*"
      ///
      /// NOTE: This type is only supported when combined within
      ///       another child expressions.
      ///       For instance, when used with the FDFACES.RENDERER.TABLE
      ///       renderer, this syntax can be used for the "columns"
      ///       property - which implies that all the columns requesting this
      ///       syntax should follow the expression pattern but use a
      ///       different attribute set.
      /// </summary>
      ComponentDegColumnReadOnly,

      // ---------------------------------------------------
      // Bindings Syntax
      // ---------------------------------------------------

      /// <summary>
      /// [Attribute ID]
      /// </summary>
      BindingsValue,

      /// <summary>
      /// [LOV ID].label
      /// </summary>
      BindingsLabel,

      /// <summary>
      /// [LOV ID].itemCount
      /// </summary>
      BindingsListItemCount,

      /// <summary>
      /// [Table ID].rowCount
      /// </summary>
      BindingsTableRowCount,

      /// <summary>
      /// [Table ID].[Attribute ID][Attribute Suffix]
      ///
      /// where [Attribute Suffix] == "*"
      /// </summary>
      BindingsDynamicColumn,

      /// <summary>
      /// [Table ID].[Attribute ID][Attribute Suffix].[Hint Suffix]
      ///
      /// where [Attribute Suffix] == "*"
      /// and   [Hint Suffix] == "??*"
      /// </summary>
      BindingsDynamicColumnHint,

      // ---------------------------------------------------
      // Worksheet Syntax
      // ---------------------------------------------------

      /// <summary>
      /// errors
      /// </summary>
      WorksheetErrors,

      /// <summary>
      /// [ID].hints.[Hint] or [ID].hints.[Hint].[Property], where the property must be one of
      /// SupportedHints.
      /// </summary>
      BindingsHint,
      
      /// <summary>
      /// bindings.[ID] or bindings.[ID].inputValue, reached for "#{row.bindings...}" expressions.
      /// </summary>
      BindingsRowValue,

      /// <summary>
      /// [Component ID].readOnly or [Component ID].[Column ID].readOnly
      /// </summary>
      ComponentReadOnly,

      /// <summary>
      /// workbook.params.[Key]
      /// </summary>
      WorkbookParameter
    }

    private PartType m_partType = PartType.Unknown;
    private SyntaxType m_syntaxType = SyntaxType.Unknown;
    private string[] m_particles = null;
    private string m_part = null;
    private Expression m_parent = null;

    /// <summary>
    /// Constructor.
    /// </summary>
    protected ExpressionPart()
    {
    }

    /// <summary>
    /// Copy construstor
    /// </summary>
    /// <param name="copy"></param>
    protected ExpressionPart(ExpressionPart copy)
    {
      // The particles array is shared with the copy rather than cloned, so both instances see the
      // same array.
      m_partType = copy.m_partType;
      m_syntaxType = copy.m_syntaxType;
      m_part = copy.m_part;
      m_particles = copy.m_particles;
      m_parent = copy.m_parent;
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="parent">parent expression</param>
    /// <param name="part">A substring from the parent expression</param>
    public ExpressionPart(Expression parent, string part)
    {
      m_parent = parent;
      m_part = part;
      // Parsing must run first: CheckSyntax branches on the part type and reads the particles it
      // sets.
      ParseExpressionPart();
      CheckSyntax();
    }

    /// <summary>
    /// Gets the expression type.
    /// </summary>
    public PartType Type
    {
      get
      {
        return m_partType;
      }
      set
      {
        m_partType = value;
      }
    }

    /// <summary>
    /// Gets the parent expression that owns this instance.
    /// </summary>
    public Expression Parent
    {
      get
      {
        return m_parent;
      }
    }

    /// <summary>
    /// Create an expression string in the form of: "#{[ALIAS][KEY]}"
    /// </summary>
    /// <param name="alias">alias</param>
    /// <param name="key">key</param>
    /// <returns>formatted string</returns>
    public static string CreateResourceExpressionString(string alias, string key)
    {
      return string.Format("{0}{1}{2}{3}{4}{5}",
                           PatternStart,
                           alias,
                           PatternResourceKeyStart,
                           key,
                           PatternResourceKeyEnd,
                           PatternEnd);
    }


    // ------------------------------------------------------------
    // Component Syntax
    // ------------------------------------------------------------

    /// <summary>
    /// Checks if the expression part is in the following Components
    /// expression syntax:
    /// <para>
    /// prefix.id.[rowCount | currentRowIndex | errors | readOnly]
    /// component.currentRowMode
    /// </para>
    /// <para>
    /// prefix.id.column_id.readOnly
    /// </para>
    /// </summary>
    private void CheckComponentSyntax()
    {
      // Particles here exclude the leading "components" key, so "#{components.T1.rowCount}" gives
      // { "T1", "rowCount" } and has length 2.
      switch (Particles.Length)
      {
        case 2:
          if (m_particles[1].Equals(ParticleRowCount, StringComparison.OrdinalIgnoreCase))
          {
            m_syntaxType = SyntaxType.ComponentTableRowCount;
          }
          else if (m_particles[1].Equals(ParticleCurrentRowIndex, StringComparison.OrdinalIgnoreCase))
          {
            m_syntaxType = SyntaxType.ComponentTableCurrentRowIndex;
          }
          else if (m_particles[1].Equals(ParticleCurrentRowMode, StringComparison.OrdinalIgnoreCase))
          {
            m_syntaxType = SyntaxType.ComponentDegCurrentRowMode;
          }
          else if (m_particles[1].Equals(ParticleErrors, StringComparison.OrdinalIgnoreCase))
          {
            m_syntaxType = SyntaxType.ComponentTableErrors;
          }
          else if(m_particles[1].Equals(ParticleReadOnly, StringComparison.OrdinalIgnoreCase))
          {
            m_syntaxType = SyntaxType.ComponentReadOnly;
          }
          break;

        case 3:
          if (m_particles[2].Equals(ParticleReadOnly, StringComparison.OrdinalIgnoreCase))
          {
            m_syntaxType = SyntaxType.ComponentDegColumnReadOnly;
          }
          break;
      }
    }

    /// <summary>
    /// Checks if the expression part is in the following Components
    /// expression syntax:
    /// <para>
    /// this.[rowCount | currentRowIndex | errors | readOnly]
    /// </para>
    /// <para>
    /// this.column_id.readOnly
    /// </para>
    /// </summary>
    private void CheckThisComponentSyntax()
    {
      switch (Particles.Length)
      {
        // The "this" key is already stripped, so a single particle is the property itself;
        // "#{this.rowCount}" gives { "rowCount" }.
        case 1:

          // Depending on the particle, determine if it's an expression type
          // we support (because we handle the this expression differently
          // during the preprocessing of the expression)

          if (m_particles[0].Equals(ParticleRowCount, StringComparison.OrdinalIgnoreCase))
          {
            m_syntaxType = SyntaxType.ComponentTableRowCount;
          }
          else if (m_particles[0].Equals(ParticleCurrentRowIndex, StringComparison.OrdinalIgnoreCase))
          {
            m_syntaxType = SyntaxType.ComponentTableCurrentRowIndex;
          }
          else if (m_particles[0].Equals(ParticleCurrentRowMode, StringComparison.OrdinalIgnoreCase))
          {
            m_syntaxType = SyntaxType.ComponentDegCurrentRowMode;
          }
          else if (m_particles[0].Equals(ParticleErrors, StringComparison.OrdinalIgnoreCase))
          {
            m_syntaxType = SyntaxType.ComponentTableErrors;
          }
          else if(m_particles[0].Equals(ParticleReadOnly, StringComparison.OrdinalIgnoreCase))
          {
            // Unlike CheckComponentSyntax, a bare readOnly on "this" is classified as the column
            // form, not ComponentReadOnly.
            m_syntaxType = SyntaxType.ComponentDegColumnReadOnly;
          }
          break;

        case 2:
          if (m_particles[1].Equals(ParticleReadOnly, StringComparison.OrdinalIgnoreCase))
          {
            m_syntaxType = SyntaxType.ComponentDegColumnReadOnly;
          }
          break;
      }
    }

    // ------------------------------------------------------------
    // Bindings/Row Syntax
    // ------------------------------------------------------------

    /// <summary>
    /// Checks if the expression part is in the following Bindings
    /// expression syntax:
    /// <para>
    /// prefix.id.[param | inputValue | selectedValue | label | itemCount | rowCount]
    /// </para>
    /// <para>
    /// prefix.tableId.attributeId"*"
    /// </para>
    /// <para>
    /// prefix.tableId.[prefixAttributeId]"*".[hints | hint]."STRING"
    /// </para>
    /// </summary>
    private void CheckBindingSyntax()
    {
      // A "row" key also yields ControlBinding, so "#{row.bindings.X}" arrives here with
      // "bindings" as its first particle and is handled as row syntax instead.
      if (m_particles.Length > 0 && m_particles[0].Equals(ExpressionTypeBindings, StringComparison.OrdinalIgnoreCase))
      {
        CheckRowSyntax();
        return;
      }

      switch (Particles.Length)
      {
        case 1:
          m_syntaxType = SyntaxType.BindingsValue;
          break;

        case 2:
          if (m_particles[1].Equals(ParticleInputValue, StringComparison.OrdinalIgnoreCase))
          {
            m_syntaxType = SyntaxType.BindingsValue;
          }
          else if (m_particles[1].Equals(ParticleSelectedValue, StringComparison.OrdinalIgnoreCase))
          {
            m_syntaxType = SyntaxType.BindingsValue;
          }
          else if (m_particles[1].Equals(ParticleLabel, StringComparison.OrdinalIgnoreCase))
          {
            m_syntaxType = SyntaxType.BindingsLabel;
          }
          else if (m_particles[1].Equals(ParticleItemCount, StringComparison.OrdinalIgnoreCase))
          {
            m_syntaxType = SyntaxType.BindingsListItemCount;
          }
          else if (m_particles[1].Equals(ParticleRowCount, StringComparison.OrdinalIgnoreCase))
          {
            m_syntaxType = SyntaxType.BindingsTableRowCount;
          }
          else if (m_particles[1].EndsWith(PatternPrefixEnd.ToString()))
          {
            m_syntaxType = SyntaxType.BindingsDynamicColumn;
          }
          else
          {
            // Any other two-particle form with no "*" suffix falls back to a plain value
            // reference.
            m_syntaxType = SyntaxType.BindingsValue;
          }
          break;

        case 3:
          if (m_particles[1].Equals(ParticleLabels, StringComparison.OrdinalIgnoreCase))
          {
            if (m_particles[2].EndsWith(PatternPrefixEnd.ToString()))
            {
              m_syntaxType = SyntaxType.BindingsDynamicColumnHint;
            }
            else
            {
              m_syntaxType = SyntaxType.BindingsLabel;
            }
          }
          else if (m_particles[2].Equals(ParticleInputValue, StringComparison.OrdinalIgnoreCase))
          {
            if (m_particles[1].EndsWith(PatternPrefixEnd.ToString()))
            {
              m_syntaxType = SyntaxType.BindingsDynamicColumn;
            }
            else
            {
              m_syntaxType = SyntaxType.BindingsValue;
            }
          }
          else if (m_particles[1].Equals(ParticleHints, StringComparison.OrdinalIgnoreCase))
          {
            if (m_particles[2].EndsWith(PatternPrefixEnd.ToString()))
            {
              m_syntaxType = SyntaxType.BindingsDynamicColumnHint;
            }
            else
            {
              m_syntaxType = SyntaxType.BindingsHint;
            }
          }
          else if (m_particles[2].EndsWith(PatternPrefixEnd.ToString()) &&
                   m_particles[1].StartsWith(PatternNodeStart.ToString()) &&
                   m_particles[1].EndsWith(PatternNodeEnd.ToString()))
          {
            m_syntaxType = SyntaxType.BindingsDynamicColumn;
          }
          // Three-particle forms matching none of these leave the syntax Unknown.
          break;
          
        case 4:
          if (m_particles[1].Equals(ParticleHints, StringComparison.OrdinalIgnoreCase))
          {
            // Hint properties outside SupportedHints leave the syntax Unknown rather than falling
            // back to another form.
            if (IsSupportedHint(m_particles[3]))
            {
              if (m_particles[2].EndsWith(PatternPrefixEnd.ToString()))
              {
                m_syntaxType = SyntaxType.BindingsDynamicColumnHint;
              }
              else
              {
                m_syntaxType = SyntaxType.BindingsHint;
              }
            }
          }
          else if (m_particles[2].Equals(ParticleHints, StringComparison.OrdinalIgnoreCase) &&
                   m_particles[1].StartsWith(PatternNodeStart.ToString()) &&
                   m_particles[1].EndsWith(PatternNodeEnd.ToString()) &&
                   m_particles[3].EndsWith(PatternPrefixEnd.ToString()))
          {
            m_syntaxType = SyntaxType.BindingsDynamicColumnHint;
          }
          else if (m_particles[3].Equals(ParticleInputValue) &&
                   m_particles[1].StartsWith(PatternNodeStart.ToString()) &&
                   m_particles[1].EndsWith(PatternNodeEnd.ToString()) &&
                   m_particles[2].EndsWith(PatternPrefixEnd.ToString()))
          {
            m_syntaxType = SyntaxType.BindingsDynamicColumn;
          }

          break;

        case 5:
          if (m_particles[2].Equals(ParticleHints, StringComparison.OrdinalIgnoreCase) &&
              IsSupportedHint(m_particles[4]) &&
              m_particles[1].StartsWith(PatternNodeStart.ToString()) &&
              m_particles[1].EndsWith(PatternNodeEnd.ToString()) &&
              m_particles[3].EndsWith(PatternPrefixEnd.ToString()))
          {
            m_syntaxType = SyntaxType.BindingsDynamicColumnHint;
          }
          break;
      }
    }

    /// <summary>
    /// Case-insensitive membership test against SupportedHints.
    /// </summary>
    private static bool IsSupportedHint(string hint)
    {
      foreach(string supportedHint in SupportedHints)
      {
        if (hint.Equals(supportedHint, StringComparison.OrdinalIgnoreCase))
        {
          return true;
        }
      }

      return false;
    }

    // ------------------------------------------------------------
    // Worksheet Syntax
    // ------------------------------------------------------------

    /// <summary>
    /// Checks if the expression part is in the following Worksheet
    /// expression syntax:
    /// <para>
    /// worksheet.[errors]
    /// </para>
    /// </summary>
    private void CheckWorksheetPartSyntax()
    {
      // One particle means "#{worksheet.X}".
      int particleCount = Particles.Length;

      // setting: worksheet
      // We'll only process the expressions syntax pattern if
      // the number of particles satisfy the pattern criteria

      // errors

      if (particleCount == 1)
      {
        if (m_particles[0].Equals(ParticleErrors, StringComparison.OrdinalIgnoreCase))
        {
          m_syntaxType = SyntaxType.WorksheetErrors;
        }
      }
    }

    // ------------------------------------------------------------
    // Workbook Syntax
    // ------------------------------------------------------------

    /// <summary>
    /// Checks if the expression part is in the following Workbook
    /// expression syntax:
    /// <para>
    /// workbook.params.key
    /// </para>
    /// </summary>
    private void CheckWorkbookPartSyntax()
    {
      // key="#{workbook.params.key}"

      int particleCount = Particles.Length;

      // Two particles are expected: "params" and the parameter key.
      if (particleCount == 2)
      {
        if (m_particles[0].Equals(ParticleParameters, StringComparison.OrdinalIgnoreCase))
        {
          m_syntaxType = SyntaxType.WorkbookParameter;
        }
      }
    }

    // ------------------------------------------------------------
    // Original Row Syntax
    // ------------------------------------------------------------

    /// <summary>
    /// Checks if the expression part is in the following Original Row
    /// expression syntax:
    /// <para>
    /// [prefix].bindings.id.inputValue
    /// </para>
    /// </summary>
    private void CheckRowSyntax()
    {
      int particleCount = Particles.Length;

      // We'll only process the expressions syntax pattern if
      // the number of particles satisfy the pattern criteria

      if (particleCount < 2)
        return;

      // Is this expression a row value?

      if (! m_particles[0].Equals(ExpressionTypeBindings, StringComparison.OrdinalIgnoreCase))
      {
        return;
      }

      switch (particleCount)
      {
        case 2:   // [prefix]->bindings->[lable|value|describedValue]
          m_syntaxType = SyntaxType.BindingsRowValue;
          break;

        case 3:   // [prefix]->bindings->[id].[lable|value|describedValue]
          if (m_particles[2].Equals(ParticleInputValue, StringComparison.OrdinalIgnoreCase))
          {
            m_syntaxType = SyntaxType.BindingsRowValue;
          }
          break;
      }
    }

    /// <summary>
    /// Checks the syntax of the expression ("#{}").
    /// </summary>
    private void CheckSyntax()
    {
      if (Type == PartType.Component)
      {
        CheckComponentSyntax();
        return;
      }

      if (Type == PartType.ThisComponent)
      {
        CheckThisComponentSyntax();
        return;
      }

      if (Type == PartType.ControlBinding)
      {
        CheckBindingSyntax();
        return;
      }

      if (Type == PartType.Worksheet)
      {
        CheckWorksheetPartSyntax();
        return;
      }

      if (Type == PartType.Workbook)
      {
        CheckWorkbookPartSyntax();
      }
    }


    #region Parsing
    /// <summary>
    /// Parses out a resource expression.
    /// </summary>
    /// <param name="alias">resource alias.</param>
    /// <param name="expression">all attributes to the right of the first dot in the mds expression.</param>
    /// <returns>true if parsing succeeded.</returns>
    private bool ParseResourceExpression(string alias, string expression)
    {
      if (string.IsNullOrEmpty(expression))
        return false;

      //last character should always be a ']'
      int index = expression.Length - 1;
      // The index is decremented past the closing bracket, so it then points at the last character
      // inside the brackets.
      if (expression[index--] != ']')
        return false;

      // With one character left, e.g. "0]", the single character is the whole key; a lone quote is
      // rejected.
      if (index == 0)
      {
        //just one more character, but it better not be a '
        if (expression[index] == '\'')
          return false;

        //We're going to make the assumption that it's a key expression, since the length
        //is so small.  Not adding a syntax type right now because no one needs the info it
        //would provide
        m_particles = new string[] { alias, expression.Substring(0, 1) };
      }

      //but this could also just be an index (ie [0]) instead of a string key (ie ['key'])
      if (expression[0] == '\'' && expression[index] == '\'')
      {
        // For "'ab']", index is 3, so Substring(1, 2) gives "ab". Empty quotes "'']" fail.
        expression = expression.Substring(1, index - 1);
        if (string.IsNullOrEmpty(expression))
          return false;
      }
      else
      {
        expression = expression.Substring(0, index + 1);
      }

      m_particles = new string[] { alias, expression };
      return true;
    }

    /// <summary>
    /// Parses out the expression to determine what type of expression we can deal with.
    /// </summary>
    private void ParseExpressionPart()
    {
      // Anything not wrapped in "#{" and "}" is a literal with no particles.
      if (!m_part.StartsWith(PatternStart) || !m_part.EndsWith(PatternEnd))
      {
        m_partType = PartType.Literal;
        m_particles = new string[0];
        return;
      }

      // For "#{bindings.A.B}" the length is 15 - (2 + 1) = 12, giving "bindings.A.B".
      string expr = m_part.Substring(PatternStart.Length, m_part.Length - (PatternStart.Length + PatternEnd.Length));
      int firstSplit = expr.IndexOfAny(SplitChars);

      bool bracketSplitChar = false;
      string key;
      if (-1 == firstSplit)
      {
        key = expr;
        expr = string.Empty;
      }
      else
      {
        bracketSplitChar = (expr[firstSplit] == '[');
        key = expr.Substring(0, firstSplit);
        expr = expr.Substring(firstSplit + 1);
      }

      if (bracketSplitChar)
      {
        // A failed resource parse leaves the type Unknown; particles may still be set by the
        // single-character branch.
        if (ParseResourceExpression(key, expr))
        {
          m_partType = PartType.Resource;
        }
      }
      else if (key.Equals(ExpressionTypeBindings, StringComparison.OrdinalIgnoreCase))
      {
        m_partType = PartType.ControlBinding;
        m_particles = ListFromString(expr);
      }
      else if (key.Equals(ExpressionTypeComponents, StringComparison.OrdinalIgnoreCase))
      {
        m_partType = PartType.Component;
        m_particles = ListFromString(expr);
      }
      else if (key.Equals(ExpressionTypeThisComponent, StringComparison.OrdinalIgnoreCase))
      {
        m_partType = PartType.ThisComponent;
        m_particles = ListFromString(expr);
      }
      else if (key.Equals(ExpressionTypeWorksheet, StringComparison.OrdinalIgnoreCase))
      {
        m_partType = PartType.Worksheet;
        m_particles = ListFromString(expr);
      }
      else if (key.Equals(ExpressionTypeWorkbook, StringComparison.OrdinalIgnoreCase))
      {
        m_partType = PartType.Workbook;
        m_particles = ListFromString(expr);
      }
      else if (key.Equals(ExpressionTypeRow, StringComparison.OrdinalIgnoreCase))
      {
        // The "row" key shares the ControlBinding type, with CheckBindingSyntax telling the two
        // apart by the first particle.
        m_partType = PartType.ControlBinding;
        m_particles = ListFromString(expr);
      }

      // Particles are never null after parsing, even for unrecognised keys, so the syntax checks
      // can read Length safely.
      if (m_particles == null)
      {
        m_particles = new string[0];
      }
    }

    /// <summary>
    /// Converts xml string to array of particles.
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private static string[] ListFromString(string value)
    {
      int sepIdx;
      int lastIdx = 0;
      int curIdx = 0;
      List<string> particles = new List<string>();

      while (-1 != (sepIdx = value.IndexOfAny(SplitChars, curIdx)))
      {
        char sepChar = value[sepIdx];
        if (sepChar == PatternSeparator)
        {
          particles.Add(value.Substring(lastIdx, sepIdx - lastIdx));
          lastIdx = curIdx = sepIdx + 1;
          continue;
        }

        // A "[" in the middle of a particle, such as "x[0]", is not treated as a group and
        // scanning simply continues.
        if (sepIdx != lastIdx)
        {
          curIdx = sepIdx + 1;
          continue;
        }

        curIdx = sepIdx + 1;
        sepIdx = value.IndexOf(PatternNodeEnd, sepIdx);
        // With no matching "]", scanning continues past the "[" and later dots still split.
        if (sepIdx == -1)
          continue;

        sepIdx++;
        // A group that ends the string is added by the final Add after the loop.
        if (sepIdx == value.Length)
        {
          break;
        }

        // A "]" not followed by "." leaves the group as part of a longer particle, and scanning
        // resumes after it.
        if ((sepIdx >= value.Length) || (value[sepIdx] != PatternSeparator))
        {
          curIdx = sepIdx;
          continue;
        }

        particles.Add(value.Substring(lastIdx, sepIdx - lastIdx));
        lastIdx = curIdx = sepIdx + 1;
        continue;
      }

      // The trailing text is always added, so an empty input gives one empty particle and a
      // trailing dot gives an empty last particle.
      particles.Add(value.Substring(lastIdx));
      return particles.ToArray();
    }
    #endregion

    /// <summary>
    /// Gets an array of particles that were found in the expression part.
    /// </summary>
    public string[] Particles
    {
      get { return m_particles; }
    }

    /// <summary>
    /// Get the value of the expression part.
    /// </summary>
    public string Value
    {
      get { return m_part; }
    }

    /// <summary>
    /// Gets the syntax type found for the expression part.
    /// </summary>
    public SyntaxType Syntax
    {
      get { return m_syntaxType; }
    }

    /// <summary>
    /// This expression part is a dynamic columns expression. This returns the properties
    /// set in this expression
    /// </summary>
    /// <returns></returns>
    public virtual DynamicColumnProperties GetDynamicColumnProperties()
    {
      return null;
    }

    /// <summary>
    /// The hint a "[ID].hints.[Hint]" expression reads (its last particle); null for any other
    /// expression.
    /// </summary>
    public string GetHintName()
    {
      return m_syntaxType == SyntaxType.BindingsHint && m_particles.Length > 0 ? m_particles[m_particles.Length - 1] : null;
    }

    /// <summary>
    /// True for the hints the product itself reads (SupportedHints); any other hint name is a
    /// custom property.
    /// </summary>
    public static bool IsReservedHint(string hint)
    {
      return IsSupportedHint(hint);
    }

  }

  public class DynamicColumnProperties
  {
    public string tableId;
    public string nodeId;
    public string prefix;
    public string attributeId;

    public DynamicColumnProperties(string t, string n, string p, string a)
    {
      this.tableId = t;
      this.nodeId = n;
      this.prefix = p;
      this.attributeId = a;
    }

    /// <summary>
    /// Compares table, node and prefix case-insensitively while ignoring attributeId, so columns
    /// from the same dynamic set match.
    /// </summary>
    public bool BaseMatches(DynamicColumnProperties props)
    {
      return CommonUtils.AreNullOrEqual(this.tableId, props.tableId, StringComparison.OrdinalIgnoreCase) &&
             CommonUtils.AreNullOrEqual(this.nodeId, props.nodeId, StringComparison.OrdinalIgnoreCase) &&
             CommonUtils.AreNullOrEqual(this.prefix, props.prefix, StringComparison.OrdinalIgnoreCase);
    }
  }
}
