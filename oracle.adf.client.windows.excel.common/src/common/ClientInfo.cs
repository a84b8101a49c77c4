using System;
using System.Collections.Generic;

namespace oracle.adf.client.windows.common
{
    /// <summary>
    /// Describes the running client (product names, file name prefix) and keeps the errors
    /// reported while it runs headless. The host sets Instance at start-up.
    /// </summary>
    public abstract class ClientInfo
    {
        private readonly HeadlessInfo m_headless = new HeadlessInfo();

        public static ClientInfo Instance { get; set; }

        public abstract string ProductShortName { get; }

        public abstract string ProductLongName { get; }

        /// <summary>Prefix of the files the client writes (settings, logs).</summary>
        public abstract string FileNamePrefix { get; }

        public HeadlessInfo Headless
        {
            get { return m_headless; }
        }

        /// <summary>
        /// Headless mode: no window is shown; the errors that would have been shown are kept here.
        /// </summary>
        public sealed class HeadlessInfo
        {
            private readonly List<string> m_errors = new List<string>();

            public bool Enabled { get; set; }

            public int ErrorCount
            {
                get { lock (m_errors) { return m_errors.Count; } }
            }

            public void AddError(string error)
            {
                lock (m_errors) { m_errors.Add(error); }
            }

            public void ClearErrorsList()
            {
                lock (m_errors) { m_errors.Clear(); }
            }

            public string GetErrorsDump()
            {
                lock (m_errors) { return string.Join(Environment.NewLine, m_errors.ToArray()); }
            }
        }
    }
}
