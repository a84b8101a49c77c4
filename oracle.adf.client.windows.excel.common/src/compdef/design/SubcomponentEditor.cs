/*
 * Property-grid editor that lets the user switch a column subcomponent between the five types in
 * s_treeTypes by picking one from a list. With no current value, a new default instance of the
 * picked type is returned. When the type changes, the new subcomponent is built from the settings
 * it shares with the old one: the value text, double-click actions and read-only expression, as
 * far as each pair of types supports them. The grid row is then expanded through reflection so the
 * new subcomponent's properties can be seen. Picking the same type, or cancelling, returns the
 * base editor's result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using oracle.adf.client.windows.common;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.common.ui;
using oracle.adf.client.windows.common_internal.design;
using oracle.adf.client.windows.excel.common.res;

namespace oracle.adf.client.windows.excel.common.compdef.design
{
    /// <summary>
    /// Custom <see cref="UITypeEditor"/> for <see cref="Subcomponent"/> that allows more than one type.
    /// See also <see cref="SubcomponentConverter"/> which
    /// handles conversion of <see cref="Subcomponent"/>.
    /// </summary>
    internal sealed class SubcomponentEditor : ModalUITypeEditor
    {
        /// <summary>
        /// Each entry needs a matching case in both CreateSubcomponent overloads, which otherwise
        /// throw NotSupportedException. ListOfValues, which SubcomponentConverter handles, is not
        /// offered here.
        /// </summary>
        private static readonly List<SubcomponentType> s_treeTypes = new List<SubcomponentType>
                                                                         {
                                                                             new SubcomponentType(typeof (InputText)),
                                                                             new SubcomponentType(typeof (InputDateDef)),
                                                                             new SubcomponentType(typeof (OutputText)),
                                                                             new SubcomponentType(typeof (TreeNodeList)),
                                                                             new SubcomponentType(typeof(ModelDrivenColumnComponent))
                                                                         };

        /// <summary>
        /// Small data structure to hold data for "picker" dialog.
        /// </summary>
        private sealed class SubcomponentType
        {
            /// <summary>
            /// The picker is told to use the member named "Name"; InnerType is the type that a
            /// chosen entry resolves to.
            /// </summary>
            internal SubcomponentType(Type innerType)
            {
                Name = SubcomponentConverter.GetTypeDisplayName(innerType);
                InnerType = innerType;
            }

            public string Name
            {
                get;
                private set;
            }

            internal Type InnerType
            {
                get;
                private set;
            }
        }


        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // currentType is null for a null value, so any pick counts as a change.
            Type currentType = (value == null) ? null : value.GetType();
            Type newType = currentType;
            SubcomponentType typeData = null;
            string title = PropertyEditorResources.ChooseComponentTitle;
            string prompt = PropertyEditorResources.ChooseComponentPrompt;
            if (Picker.PickItem(s_treeTypes, "Name", title, prompt, ref typeData))
            {
                // On a true result, typeData holds the picked entry.
                newType = typeData.InnerType;
                if (value == null)
                {
                    return CreateSubcomponent(newType);
                }
                // Picking the current type falls through to the base editor, and the existing
                // object is left as it is.
                if (newType != currentType)
                {
                    Subcomponent answer = CreateSubcomponent(newType, value as Subcomponent);
                    // Expansion runs only after a type switch on an existing value, not for a
                    // newly created one.
                    ExpandPropertyIfNeeded(provider);
                    return answer;
                }
            }
            return base.EditValue(context, provider, value);
        }


        /// <summary>
        /// Default instances are built with CompDefInit.New, and a type outside the five cases
        /// throws.
        /// </summary>
        private static Subcomponent CreateSubcomponent(Type type)
        {
            if (type == typeof(InputText))
            {
                return new InputText(CompDefInit.New);
            }
            if (type == typeof (InputDateDef))
            {
                return new InputDateDef(CompDefInit.New);
            }
            if (type == typeof (OutputText))
            {
                return new OutputText(CompDefInit.New);
            }
            if (type == typeof (TreeNodeList))
            {
                return new TreeNodeList(CompDefInit.New);
            }
            if (type == typeof (ModelDrivenColumnComponent))
            {
                return new ModelDrivenColumnComponent(CompDefInit.New);
            }
            throw new NotSupportedException("Unexpected type: " + type);
        }

        /// <summary>
        /// Works in two steps: first it pulls the shared settings out of the old object, then it
        /// builds the new type from them. Settings the old type lacks stay null; for example,
        /// InputDateDef and TreeNodeList supply no double-click actions.
        /// </summary>
        private static Subcomponent CreateSubcomponent(Type newType, Subcomponent source)
        {
            Type oldType = source.GetType();
            StringExpression valueExpr = null;
            ActionSet dblClickActions = null;
            BooleanExpression readOnlyExpr = null;
            if (oldType == typeof(InputText))
            {
                InputText inputSource = (InputText)source;
                valueExpr = inputSource.Value;
                dblClickActions = inputSource.DoubleClickActionSet;
                readOnlyExpr = inputSource.ReadOnly;
            }
            else if (oldType == typeof(InputDateDef))
            {
                InputDateDef inputSource = (InputDateDef)source;
                valueExpr = inputSource.Value;
                readOnlyExpr = inputSource.ReadOnly;
            }
            else if (oldType == typeof(OutputText))
            {
                OutputText outputSource = (OutputText)source;
                valueExpr = outputSource.Value;
                dblClickActions = outputSource.DoubleClickActionSet;
                // OutputText has no read-only setting of its own, so it is carried as a constant
                // true expression. An OutputText switched to InputText, for example, becomes
                // read-only.
                readOnlyExpr = new BooleanExpression(true);
            }
            else if (oldType == typeof(TreeNodeList))
            {
                TreeNodeList treeSource = (TreeNodeList)source;
                // A tree list keeps its text in List, which is copied into a new StringExpression.
                // A null List gives a null Value.
                valueExpr = new StringExpression { Value = (treeSource.List != null) ? treeSource.List.Value : null };
                readOnlyExpr = treeSource.ReadOnly;
            }
            else if (oldType == typeof (ModelDrivenColumnComponent))
            {
                var modelDrivenSource = (ModelDrivenColumnComponent) source;
                valueExpr = modelDrivenSource.Value;
                dblClickActions = modelDrivenSource.DoubleClickActionSet;
                readOnlyExpr = modelDrivenSource.ReadOnly;
            }
            else
            {
                throw new NotSupportedException(
                    String.Format("Unexpected CreateSubcomponent request: old type: {0}, new type: {1}",
                                  oldType, newType));
            }
            if (newType == typeof(InputText))
            {
                // Each target takes only the settings it supports. InputDateDef drops the
                // double-click actions, and OutputText drops the read-only expression.
                return CreateInputText(valueExpr, dblClickActions, readOnlyExpr);
            }
            if (newType == typeof(InputDateDef))
            {
                return CreateInputDateDef(valueExpr, readOnlyExpr);
            }
            if (newType == typeof(OutputText))
            {
                return CreateOutputText(valueExpr, dblClickActions);
            }
            if (newType == typeof(TreeNodeList))
            {
                // Only the text of the value expression is carried over; CreateTreeNodeList wraps
                // it in a TreeNodeAttributeExpression.
                return CreateTreeNodeList(valueExpr.Value, readOnlyExpr);
            }
            if (newType == typeof (ModelDrivenColumnComponent))
            {
                return CreateModelDrivenColumnComponent(valueExpr, dblClickActions, readOnlyExpr);
            }            
            throw new NotSupportedException(
                String.Format("Unexpected CreateSubcomponent request: old type: {0}, new type: {1}",
                              oldType, newType));
        }

        private static OutputText CreateOutputText(StringExpression valueExpr, ActionSet actionSet)
        {
            OutputText newOutputText = new OutputText(CompDefInit.New);
            newOutputText.Value = valueExpr;
            // A null action set leaves the new object's default DoubleClickActionSet in place
            // instead of overwriting it.
            if (actionSet != null)
            {
                newOutputText.DoubleClickActionSet = actionSet;
            }
            return newOutputText;
        }

        private static TreeNodeList CreateTreeNodeList(string valueExprString, BooleanExpression readOnlyExpr)
        {
            TreeNodeList newTreeList = new TreeNodeList(CompDefInit.New);
            newTreeList.List = new TreeNodeAttributeExpression(valueExprString);
            // ReadOnly is assigned as given, even when it is null.
            newTreeList.ReadOnly = readOnlyExpr;
            return newTreeList;
        }

        private static InputText CreateInputText(StringExpression valueExpr, ActionSet actionSet, BooleanExpression readOnlyExpr)
        {
            InputText newInputText = new InputText(CompDefInit.New);
            newInputText.Value = valueExpr;
            if (actionSet != null)
            {
                newInputText.DoubleClickActionSet = actionSet;
            }
            newInputText.ReadOnly = readOnlyExpr;
            return newInputText;
        }

        private static InputDateDef CreateInputDateDef(StringExpression valueExpr, BooleanExpression readOnlyExpr)
        {
            return new InputDateDef(CompDefInit.New) {Value = valueExpr, ReadOnly = readOnlyExpr};
        }

        private static ModelDrivenColumnComponent CreateModelDrivenColumnComponent(StringExpression valueExpr, 
                                                                                   ActionSet actionSet, 
                                                                                   BooleanExpression readOnlyExpr)
        {
            ModelDrivenColumnComponent newModelDriven = new ModelDrivenColumnComponent(CompDefInit.New);
            newModelDriven.Value = valueExpr;
            if (actionSet != null)
            {
                newModelDriven.DoubleClickActionSet = actionSet;
            }
            newModelDriven.ReadOnly = readOnlyExpr;
            return newModelDriven;
        }

        /// <summary>
        /// Expands the property-grid row so that the new subcomponent's properties appear. It acts
        /// only when the provider is the Windows Forms internal PropertyDescriptorGridEntry,
        /// checked by full type name. It reads that class's Expandable and Expanded properties by
        /// reflection and sets Expanded to true only if the row is expandable and not yet expanded.
        /// Any other provider, or any failure, is just logged.
        /// </summary>
        private static void ExpandPropertyIfNeeded(IServiceProvider provider)
        {
            try
            {
                if (provider == null)
                {
                    Logger.CommonLogger.LogVerbose("exit: provider is null");
                    return;
                }
                Type providerType = provider.GetType();
                if (providerType.FullName != "System.Windows.Forms.PropertyGridInternal.PropertyDescriptorGridEntry")
                {
                    Logger.CommonLogger.LogVerbose("exit: provider type is: {0}", providerType.FullName);
                    return;
                }
                object[] paramArray = new object[0];
                System.Reflection.PropertyInfo propInfo = providerType.GetProperty("Expandable");
                if (((bool)propInfo.GetGetMethod().Invoke(provider, paramArray)) == false)
                {
                    Logger.CommonLogger.LogVerbose("exit: Expandable is false");
                    return;
                }
                propInfo = providerType.GetProperty("Expanded");
                if (((bool)propInfo.GetGetMethod().Invoke(provider, paramArray))== false)
                {
                    propInfo.GetSetMethod().Invoke(provider, new object[] { true });
                }
            }
            catch (NullReferenceException ex)
            {
                Logger.CommonLogger.LogVerbose(ex, "exit: exception during property expansion");
            }
            catch (Exception e)
            {
                Logger.CommonLogger.LogVerbose("exit: exception during property expansion: {0} {1}",
                                            e.GetType().Name, e.Message);
            }
        }
    }
}
