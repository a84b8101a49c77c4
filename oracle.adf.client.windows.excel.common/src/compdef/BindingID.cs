using System;
using System.ComponentModel;
using System.Xml.Serialization;

using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.validation.attribute;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// Abstract class for a binding id reference.  Supplies an editor for WYSIWYG editing of binding ids.
    /// </summary>
    [Editor(typeof(BindingEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [SupportsConfigValidation(false)]
    [ValidationComment("validation not supported - type never exposed in metadata")]
    public abstract class BindingID : CompDef {
        /// <summary>
        /// This is the name of the ID property, given as a string for validation attributes such as
        /// NonNull("ID").
        /// </summary>
        public const string IDPropertyName = "ID";

        /// <summary>
        /// Holds the binding id.  Setting the property does nothing in terms of setting a proper id in the Bindings section
        /// of the data control definition.  It is up to the caller to ensure proper bindings exist to do things like query,
        /// update, etc. the data control definition. 
        /// </summary>
        [XmlAttribute]
        [LocalizedDescription("BindingID.ID")]
        public string ID { get; set; }

        /// <summary>
        /// Makes sure we serialize our ID properly to the ExportDef file
        /// </summary>
        public override string ToString()
        {
            // Export writes the binding through ToString, so this returns only the ID. A null ID
            // yields null.
            return ID;
        }

        /// <summary>
        /// A whitespace-only ID counts as unset, the same as null.
        /// </summary>
        internal override bool IsDefault {
            get {
                return string.IsNullOrWhiteSpace(ID);
            }
        }

        /// <summary>
        /// A null ID gives an empty summary, which makes the callers' IsNullOrEmpty checks fall
        /// back to the type name.
        /// </summary>
        internal override string GetDisplaySummary() {
            return ID ?? string.Empty;
        }
    }

    /// <summary>
    /// Represents a binding to an Tree iterator binding (say the name of an af:tree that will
    ///  be used for context in operations).
    /// </summary>
    [TypeConverter(typeof(design.TreeBindingIDConverter))]
    [SupportsConfigValidation]
    [ValidBinding]
    public class TreeBindingID : BindingID {
        public TreeBindingID() { }

        /// <summary>
        /// The constructor with an id sets ID directly and does not check it against existing
        /// bindings.
        /// </summary>
        public TreeBindingID(string Id) { ID = Id; }
    }

    /// <summary>
    /// Represents a binding to a list iterator (say a af:selectOneChoice that you will get the selected
    /// value from to use for context in operations).
    /// </summary>
    [TypeConverter(typeof(design.ListBindingIDConverter))]
    [SupportsConfigValidation]
    [ValidBinding]
    public class ListBindingID : BindingID {
        public ListBindingID() { }

        public ListBindingID(string Id) { ID = Id; }
    }

    /// <summary>
    /// Represents a binding to an attribute binding (say an af:activeOutputText that 
    /// you will be getting data from to use in an operation).
    /// </summary>
    [TypeConverter(typeof(design.AttributeBindingIDConverter))]
    [SupportsConfigValidation]
    [ValidBinding]
    public class AttributeBindingID : BindingID {
        public AttributeBindingID() { }

        public AttributeBindingID(string Id) { ID = Id; }
    }

    /// <summary>
    /// Represnts a binding to an Action binding (say a invoke action).
    /// </summary>
    [TypeConverter(typeof(design.ActionBindingIDConverter))]
    [SupportsConfigValidation]
    [ValidBinding] 
    public class ActionBindingID : BindingID {
        /// <summary>
        /// Unlike the other binding id types, this one has only a parameterless constructor, so
        /// callers use an object initializer, as ADFmAction does.
        /// </summary>
        public ActionBindingID() { }
    }
}
