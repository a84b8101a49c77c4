/*
 * Abstract component definition that also implements IComponent, so it can be given a design-time
 * Site. It carries a design annotation that serves as its display summary. It follows the standard
 * dispose pattern, and raises Disposed only on an explicit Dispose call and never from the
 * finalizer.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.export;

namespace oracle.adf.client.windows.excel.common.compdef
{
    [SupportsConfigValidationAttribute(false), ValidationComment("validation not supported - abstract class")]
    public abstract class ComponentBase : CompDef, IComponent
    {
        ////////////////////////////////////////////////////////////////////////////
        // Design-Time Properties
        ////////////////////////////////////////////////////////////////////////////
        [XmlAttribute]
        [LocalizedCategory("Design")]
        [LocalizedDescription("Common.Annotation")]
        [SupportsConfigValidationAttribute(false)]
        public string Annotation { get; set; }

        //////////////////////////////////////////////////////////////////////////////
        // Utilities
        //////////////////////////////////////////////////////////////////////////////
        internal override string  GetDisplaySummary()
        {
 	         // A null annotation yields empty text, so CompDef.ToString falls back to object's
 	         // ToString.
 	         return Annotation ?? String.Empty;
        }

        ////////////////////////////////////////////////////////////////////////////
        // IComponent Implementation
        ////////////////////////////////////////////////////////////////////////////
        public event EventHandler Disposed;
        /// <summary>
        /// The Site is host state, so it is kept out of export, XML serialization, the property
        /// grid and validation.
        /// </summary>
        [ExportIgnore, XmlIgnore, Browsable(false), SupportsConfigValidationAttribute(false)]
        public System.ComponentModel.ISite Site { get; set; }

        ////////////////////////////////////////////////////////////////////////////
        // IDisposable Implementation
        ////////////////////////////////////////////////////////////////////////////
        public void Dispose()
        {
            Dispose(true /* disposing==true */);
            // Dispose has already run here, so the finalizer is suppressed and will not call
            // Dispose(false) later.
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            // On the finalizer path (disposing false) nothing is done, so Disposed is not raised
            // there.
            if (!disposing)
            {
                return;
            }
            // Checked because raising the event with no subscribers would throw a
            // NullReferenceException.
            if (Disposed != null)
            {
                Disposed(this, EventArgs.Empty);
            }
        }

        ~ComponentBase()
        {
            Dispose(false /* disposing==false */);
        }
    }
}
