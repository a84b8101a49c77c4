/*
 * Wraps one TraceSource behind a single shared instance. Every Log* method funnels into the
 * private Log, which checks the source's switch before any formatting, joins the message with the
 * exception, writes one event and flushes. Listeners come from the configuration file, from
 * AddListener (the always-on log file) and from the optional console listener, which
 * EnableConsoleListener and ToggleConsole add and remove under a lock on the source.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace oracle.adf.client.windows.common.logging
{
    /// <summary>
    /// The product's log: a TraceSource named "oracle.adf.client.windows" (its level and listeners
    /// can be set in the application's configuration file; Information by default).
    /// </summary>
    public sealed class Logger
    {
        public const string SourceName = "oracle.adf.client.windows";

        /// <summary>
        /// The constructor is private, so this is the only instance; all callers share its source
        /// and listeners.
        /// </summary>
        private static readonly Logger s_commonLogger = new Logger(SourceName);

        private readonly TraceSource m_source;
        /// <summary>
        /// Null while console output is off; ToggleConsole uses it to know which state it is in.
        /// </summary>
        private ConsoleTraceListener m_consoleListener;

        private Logger(string name)
        {
            m_source = new TraceSource(name, SourceLevels.Information);
        }

        public static Logger CommonLogger
        {
            get { return s_commonLogger; }
        }

        /// <summary>
        /// Lets callers skip building a costly message that the switch would drop.
        /// </summary>
        public bool IsVerbose
        {
            get { return m_source.Switch.ShouldTrace(TraceEventType.Verbose); }
        }

        public bool IsInfo
        {
            get { return m_source.Switch.ShouldTrace(TraceEventType.Information); }
        }

        public bool IsWarning
        {
            get { return m_source.Switch.ShouldTrace(TraceEventType.Warning); }
        }

        public void LogVerbose(string fmt, params object[] args)
        {
            Log(TraceEventType.Verbose, null, fmt, args);
        }

        public void LogVerbose(Exception ex, string fmt, params object[] args)
        {
            Log(TraceEventType.Verbose, ex, fmt, args);
        }

        public void LogInfo(string fmt, params object[] args)
        {
            Log(TraceEventType.Information, null, fmt, args);
        }

        /// <summary>
        /// args is null here, so the message is written as is and braces in it need no escaping.
        /// </summary>
        public void LogWarning(string message)
        {
            Log(TraceEventType.Warning, null, message, null);
        }

        public void LogWarning(Exception ex, string message)
        {
            Log(TraceEventType.Warning, ex, message, null);
        }

        public void LogError(string message)
        {
            Log(TraceEventType.Error, null, message, null);
        }

        public void LogError(Exception ex)
        {
            Log(TraceEventType.Error, ex, null, null);
        }

        public void LogError(Exception ex, string message)
        {
            Log(TraceEventType.Error, ex, message, null);
        }

        /// <summary>Sends the messages to the console too (the command-line tools).</summary>
        public void EnableConsoleListener()
        {
            lock (m_source)
            {
                if (m_consoleListener == null)
                {
                    m_consoleListener = new PlainConsoleListener();
                    m_source.Listeners.Add(m_consoleListener);
                }
            }
        }

        /// <summary>Turns the console output on, or off when it is on.</summary>
        public void ToggleConsole()
        {
            lock (m_source)
            {
                if (m_consoleListener == null)
                {
                    // The lock is already held; EnableConsoleListener takes it again on the same
                    // thread, which a Monitor lock allows.
                    EnableConsoleListener();
                }
                else
                {
                    m_source.Listeners.Remove(m_consoleListener);
                    m_consoleListener.Dispose();
                    m_consoleListener = null;
                }
            }
        }

        /// <summary>The files the log is written to now.</summary>
        public IEnumerable<string> GetActiveLogOutputFilePaths()
        {
            List<string> paths = new List<string>();
            // Only listeners writing through a StreamWriter onto a FileStream count; the console
            // and other listeners are skipped.
            foreach (TraceListener listener in m_source.Listeners)
            {
                TextWriterTraceListener textListener = listener as TextWriterTraceListener;
                StreamWriter writer = textListener == null ? null : textListener.Writer as StreamWriter;
                FileStream file = writer == null ? null : writer.BaseStream as FileStream;
                if (file != null)
                {
                    paths.Add(file.Name);
                }
            }
            return paths;
        }

        internal void AddListener(TraceListener listener)
        {
            m_source.Listeners.Add(listener);
        }

        /// <summary>Writes each message to the console as it is, with no source or level header.</summary>
        private sealed class PlainConsoleListener : ConsoleTraceListener
        {
            /// <summary>
            /// TraceSource.TraceEvent with a message string calls this overload, so Log's events
            /// reach the console without the header the base class adds.
            /// </summary>
            public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
            {
                WriteLine(message);
            }
        }

        private void Log(TraceEventType level, Exception ex, string fmt, object[] args)
        {
            if (!m_source.Switch.ShouldTrace(level))
            {
                return;
            }

            // A null args writes fmt unformatted, while the params overloads pass an empty array
            // when called with no args, so those still go through SafeFormat. Example:
            // LogError(ex) has no text, so the event is ex.ToString() alone; LogError(ex, "Save
            // failed") gives the message, a line break, then ex.ToString().
            string text = fmt == null ? string.Empty : (args == null ? fmt : StringHelper.SafeFormat(fmt, args));
            if (ex != null)
            {
                text = text.Length == 0 ? ex.ToString() : text + Environment.NewLine + ex;
            }
            m_source.TraceEvent(level, 0, text);
            // Flushing after each event keeps file output current if the process ends abruptly.
            m_source.Flush();
        }
    }
}
