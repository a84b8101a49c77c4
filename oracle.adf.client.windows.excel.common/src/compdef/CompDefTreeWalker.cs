using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.excel.common.export;

namespace oracle.adf.client.windows.excel.common.compdef
{
  /// <summary>
  /// This class is responsible for "perfectly" (no missed nodes) visiting a tree of 
  /// CompDef objects in the most generic way possible, calling a listener back on the 
  /// way down and up the tree. This class walks all reference types in CompDef
  /// graphs (CompDef and CompDef[]), and all simple types: String, bool, enum, etc.
  /// It is resilient in the face of changes to CompDef classes; any new properties,
  /// or any new types of CompDef-derived objects will be walked.
  /// </summary>
  public sealed class CompDefTreeWalker
  {
    /// <summary>
    /// Listener is mandatory; the walker has nothing to report without one, so null fails early.
    /// </summary>
    public CompDefTreeWalker(CompDefTreeWalkListener listener)
    {
      if (null == listener) throw new ArgumentNullException("listener");

      // Stored as a list of one; every event loops over it, so more listeners would need no other
      // change.
      Listeners = new List<CompDefTreeWalkListener>() { listener };
      // Hints choose which properties are visited, so the walk covers only properties that the
      // export hints expose for each type.
      HintsManager = new ExportHintsManager();
    }


    /// <summary>
    /// Walk the given CompDef looking for subcomponents.  Perform the following steps
    /// (for each returned CompDefTreeWalkListener object):
    /// 
    ///   BeginNode(top-level component DEF)
    ///   foreach DEF.PROPS(RefType)
    ///     WalkCompDef(PROP)
    ///   EndNode
    /// </summary>
    public void WalkCompDef(CompDef compDef, CompDef parentDef)
    {
      // A null root is an error, but null child properties and array slots never get here because
      // they are skipped or rejected beforehand.
      if (null == compDef)
        throw new ArgumentNullException("compDef");

      // cache for performance
      Type defType = compDef.GetType();

      // Events are strictly nested: BeginNode, then every property and child subtree, then EndNode
      // for the same node.
      BeginNode(compDef, defType, parentDef);

      // walk this def's properties
      ProcessProperties(compDef, defType);

      // EndNode uses the same parent as BeginNode so listeners can pair the two calls.
      EndNode(compDef, defType, parentDef);
    }


    /// <summary>
    /// Listeners that will get BeginNode/SimpleProp/EndNode events as we traverse
    /// the CompDef structure.  Currently this is one listener, but we could support
    /// multiple if it made sense -- for now a single one is simpler, avoids threading
    /// issues, and allows us to send this enumerable around rather than other side structures.
    /// </summary>
    private IEnumerable<CompDefTreeWalkListener> Listeners { get; set; }

    /// <summary>
    /// Fans out to every listener in list order.
    /// </summary>
    private void BeginNode(CompDef compDef, Type defType, CompDef parentDef)
    {
      foreach (CompDefTreeWalkListener listener in Listeners)
      {
        listener.BeginNode(compDef, defType, parentDef);
      }
    }

    /// <summary>
    /// Fans out to every listener in list order.
    /// </summary>
    private void EndNode(CompDef compDef, Type defType, CompDef parentDef)
    {
      foreach (CompDefTreeWalkListener listener in Listeners)
      {
        listener.EndNode(compDef, defType, parentDef);
      }
    }


    /// <summary>
    /// Process all properties of the given CompDef that will reach its subtree:
    /// 
    ///   foreach Property in exportHintsManager.Hints
    ///     if Prop is SimpleType
    ///       ProcessSimpleProperty(DEF.PROP)
    ///     else if Prop is RefType
    ///       if Prop is CompDef[]
    ///         foreach PropValueCompDef in PropArray
    ///           WalkCompDef(PropValueCompDef)
    ///       else
    ///         WalkCompDef(CompDefPropValue)
    /// </summary>
    private void ProcessProperties(CompDef compDef, Type defType)
    {
      // cache for performance
      List<ExportPropertyHint> propHints = HintsManager.GetHints(defType).Properties;

      // Properties are visited in hint order, which is also the order children are reported to
      // listeners.
      foreach (ExportPropertyHint propHint in propHints)
      {
        // Simple values are reported straight away and are never recursed into.
        if (propHint.IsSimpleType())
        {
          // simple props are easy - do the work on the way down
          ProcessSimpleProperty(compDef, defType, propHint.ReflectInfo);
        }
        else
        {
          // The declared property type decides the branch; the runtime type of the value is not
          // consulted.
          Type paramType = propHint.ReflectInfo.PropertyType;
          // Arrays are tested before the CompDef case; an array type is not itself a CompDef.
          if (paramType.IsArray)
          {
            ProcessArrayProperty(compDef, paramType, propHint);
          }
          else if (IsCompDef(paramType))
          {
            // some property of compDef holds a subcomponent reference
            // recurse WalkCompDef on this property value

            // declared type is comp-def or subclass, so a def will be returned
            CompDef subDef = (CompDef)propHint.ReflectInfo.GetValue(compDef, null);
            // Unset child references are skipped, so listeners never receive a null node from
            // here.
            if (subDef != null)
            {
              // traverse only if actually set (i.e., not null)
              WalkCompDef(subDef, compDef);
            }
          }
          else
          {
            // hmm, not detecting something -- log a message
            Logger.CommonLogger.LogVerbose("ignoring unexpected type, found: {0} for compdef: {1}",
              paramType.Name, compDef);
          }
        }
      }
    }


    #region Simple Properties


    /// <summary>
    /// Passes PropertyInfo rather than the value; each listener reads the value itself if it needs
    /// it.
    /// </summary>
    private void ProcessSimpleProperty(CompDef compDef, Type defType, PropertyInfo propertyInfo)
    {
      foreach (CompDefTreeWalkListener listener in Listeners)
      {
        listener.ProcessSimpleProperty(compDef, defType, propertyInfo);
      }
    }

    #endregion Simple Properties


    #region Array Properties


    /// <summary>
    /// Handle properties referring to array values.  Only arrays of CompDef
    /// are supported.
    /// </summary>
    private void ProcessArrayProperty(CompDef compDef, Type propType, ExportPropertyHint propHint)
    {
      // first call GetValue once
      object[] propValue = (object[])propHint.ReflectInfo.GetValue(compDef, null);
      // An unset array property produces no events at all, the same as an unset single reference.
      if (propValue == null)
      {

        return;
      }

      // the next processing branch depends on whether or not the array property type is of a 
      // CompDef subclass (class in our domain)
      Type elementType = propType.GetElementType();
      // Only arrays whose declared element type is a CompDef are walked; other arrays are logged
      // and skipped.
      if (IsCompDef(elementType))
      {
        // Cast the whole array to concrete (known) type
        CompDef[] paramValueArray = (CompDef[])propValue;
        // A null array element reaches WalkCompDef and throws ArgumentNullException, so arrays
        // must not contain null entries.
        foreach (CompDef subDef in paramValueArray )
        {
          WalkCompDef(subDef, compDef);
        }
      }
      else
      {
        // log if we see this unexpected case
        // (simple types are handled in the simple property case, so should only see 
        // arrays of all CompDef types here)

        Logger.CommonLogger.LogVerbose("skipping array of non-compdef types: {0} for compdef: {1}",
              propType.Name, compDef);           
        return;
      }
    }
    #endregion Array Properties

    // shared utilities

    private static bool IsCompDef(Type type)
    {
      // True for CompDef itself and for any subclass.
      return typeof(CompDef).IsAssignableFrom(type);
    }

    /// <summary>
    /// Created once per walker and reused for every node in the walk.
    /// </summary>
    private ExportHintsManager HintsManager { get; set; }
  }
}
