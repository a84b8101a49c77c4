/*
 * Adds a file listener to the shared Logger so that every message the product logs also lands in a
 * per-session file, and removes old files from the same folder. Enable builds the folder and file
 * name from ClientInfo.Instance and registers the listener once; PurgeLogFiles only reads the
 * folder, so it works whether or not Enable ran.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace oracle.adf.client.windows.common.logging
{
    /// <summary>
    /// Keeps a log file of every session (Information level and above) in the user's local
    /// application data folder, under the client's short product name; PurgeLogFiles deletes the
    /// files older than a week.
    /// </summary>
    public sealed class AdfdiAlwaysOnLogger
    {
        private const int KeepDays = 7;

        private TextWriterTraceListener m_listener;

        private string LogFolder
        {
            get
            {
                return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ClientInfo.Instance.ProductShortName), "logs");
            }
        }

        public void Enable()
        {
            // A second call keeps the first file; when opening the file failed, the field is still
            // null and a later call tries again.
            if (m_listener != null)
            {
                return;
            }
            try
            {
                Directory.CreateDirectory(LogFolder);
                // The start time and process id make each session's name distinct, even for two
                // sessions started in the same second.
                string file = Path.Combine(LogFolder, string.Format("{0}-{1:yyyyMMdd-HHmmss}-{2}.log", ClientInfo.Instance.FileNamePrefix, DateTime.Now, Process.GetCurrentProcess().Id));
                m_listener = new TextWriterTraceListener(new StreamWriter(file, true) { AutoFlush = true });
                m_listener.TraceOutputOptions = TraceOptions.DateTime;
                Logger.CommonLogger.AddListener(m_listener);
            }
            catch (Exception ex)
            {
                Logger.CommonLogger.LogWarning(ex, "unable to start the always-on log");
            }
        }

        public void PurgeLogFiles()
        {
            if (!Directory.Exists(LogFolder))
            {
                return;
            }
            // Example: purging at noon on the 10th deletes a file last written at 11:00 on the 3rd
            // and keeps one written at 13:00.
            DateTime limit = DateTime.Now.AddDays(-KeepDays);
            foreach (string file in Directory.GetFiles(LogFolder, "*.log"))
            {
                // Each file is tried alone, so one that can't be deleted doesn't stop the rest;
                // that failure is logged only at Verbose.
                try
                {
                    if (File.GetLastWriteTime(file) < limit)
                    {
                        File.Delete(file);
                    }
                }
                catch (Exception ex)
                {
                    Logger.CommonLogger.LogVerbose(ex, "unable to delete the log file {0}", file);
                }
            }
        }
    }
}
