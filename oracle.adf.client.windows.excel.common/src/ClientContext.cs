using Microsoft.Office.Interop.Excel;
using System;

namespace oracle.adf.client.windows.excel.common
{
    /// <summary>
    /// Specifies a wrapper and accessor for the context of the ADF DI client currently running.
    /// </summary>
    /// <remarks>
    /// <para>
    /// ADF DI extends the Microsoft Excel client with support for live, integrated data models from ADF Components and Fusion Web Applications.
    /// </para>
    /// <para>
    /// An instance of this class represents the context of an ADF DI client running Excel. The class is a container that provides this
    /// context to the components of ADF DI that need it, including API and supporting code, as well.
    /// </para>
    /// </remarks>
    public sealed class ClientContext
    {
        private volatile static ClientContext s_instance;

        private Application m_application;

        private static readonly Object s_lock  = new Object();

        public static Application Application
        {
            // Current must be assigned before this is used; if it is still null, both the get and
            // the set throw.
            get { return Current.m_application; }
            set { Current.m_application = value;}
        }

        /// <summary>
        /// Gets or sets the thread-safe context instance of the ADF DI client currently running.
        /// </summary>
        /// <remarks>
        /// <para><b>Get:</b> gets the context of the ADF DI client currently running</para>
        /// <para><b>Set:</b> sets the context of the ADF DI client in the current application domain</para>
        /// </remarks>
        /// <see cref="oracle.adf.client.windows.excel.common.ClientContext" />
        public static ClientContext Current
        {
            get
            {
                ClientContext instance;
                // The lock adds nothing to the volatile read except ordering with the setter. Each
                // read returns whatever instance was last set.
                lock (s_lock)
                {
                    instance = s_instance;
                }
                return instance;
            }
            set
            {
                lock (s_lock)
                {
                    s_instance = value;
                }
            }
        }

        /// <summary>
        /// Creates an instance of ADF DI client that represents the current context of an ADF DI client running in Excel.
        /// </summary>
        /// <remarks>
        /// <para> 
        /// ADF DI uses a singleton version of this class to store the context of the current ADF DI client. You set the singleton
        /// through the <see cref="oracle.adf.client.windows.excel.common.ClientContext.Current" /> property.
        /// </para>
        /// </remarks>
        /// <param name="application">
        /// the <b>Application</b> object of the Excel instance on an ADF DI client  
        /// </param>
        /// <seealso cref="oracle.adf.client.windows.excel.common.ClientContext.Current" />
        public ClientContext(Application application)
        {
            // One instance is expected per application domain, published through Current.
            m_application = application;
        }
    }
}
