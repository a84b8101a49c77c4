/*
 * Reports the operating system as an informational health-check item. PerformSpecificCheck reads
 * the product version of kernel32.dll from the system directory and combines it with the Windows
 * product name from the registry, trying the plain key path first and then its Wow6432Node form.
 * It also logs the ReleaseId and BuildLabEx values. InitializeItemResult sets the default result
 * to Info, and PerformSpecificCheck raises it to Failed for server editions or for Windows 7 past
 * its end of support, or to Warning when that end is near. Two static helpers return the hardware
 * manufacturer from WMI and the OEM manufacturer from the registry.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Management;

namespace oracle.adf.client.windows.excel.tools.healthcheck
{
    /// <summary>
    /// OS checker
    /// </summary>
    internal sealed class OSChecker : ItemChecker
    {
        protected override string EnglishName
        {
            get { return "Operating System"; }
        }

        protected override string Name
        {
            get { return "Operating System"; }
        }

        internal OSChecker()
        {
        }

        /// <summary>
        /// Get hardware manufacturer.
        /// </summary>
        /// <returns>hardware manufacturer</returns>
        internal static string GetSystemManufacturer()
        {
            // Starting empty means the result is an empty string when WMI returns no instances or
            // fails at once. Each instance appends "Manufacturer (model: Model); ", so one
            // instance gives "A (model: B); ".
            string systemManufacturer = string.Empty;

            // A WMI failure, or a null Manufacturer or Model property whose ToString throws, lands
            // in the catch. Whatever text was built before the failure is still returned.
            try
            {
                ManagementClass mc = new ManagementClass("Win32_ComputerSystem");
                ManagementObjectCollection moc = mc.GetInstances();
                HealthCheckLogger.Logger.LogToReport("ManagementClass instances count: {0}", moc.Count);

                foreach (ManagementObject mo in moc)
                {
                    systemManufacturer += StringHelper.SafeFormat("{0} (model: {1}); ", mo["Manufacturer"].ToString(), mo["Model"].ToString());
                }
            }
            catch (Exception)
            {
                HealthCheckLogger.Logger.LogToReport("Could not get system info from Win32_ComputerSystem ManagementClass.");
            }

            return systemManufacturer;
        }

        /// <summary>
        /// Get OEM manufacturer.
        /// </summary>
        /// <returns>OEM manufacturer</returns>
        internal static string GetOEMManufacturer()
        {
            string subKeyName = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\OEMInformation";
            // The null default makes a null result mean that either the key or the value is
            // missing. There is no catch here, so a RegistryOperationFailedException from
            // RegistryHelper reaches the caller.
            object result = RegistryHelper.GetKeyValue(true, false, subKeyName, "Manufacturer", null);

            if (result == null)
            {
                HealthCheckLogger.Logger.LogToReport("OEM manufacturer not found.");
                return string.Empty;
            }

            return result.ToString();
        }

        protected override void InitializeItemResult()
        {
            // The base initialisation runs first, and the result is then reset to Info. Only the
            // failure and warning branches of PerformSpecificCheck change it later.
            base.InitializeItemResult();
            Item.Result = HealthCheckResult.Info;
        }

        protected override void PerformSpecificCheck()
        {
            try
            {
                string filePath;
                object val;

                HealthCheckLogger.Logger.LogToReport("System.Environment.OSVersion.VersionString is {0}.", Environment.OSVersion.VersionString);
                filePath = Path.Combine(Environment.SystemDirectory, "kernel32.dll");

                // If kernel32.dll is missing or has no product version, VersionString keeps its
                // earlier value, which is then wrapped by the product-name step below.
                if (File.Exists(filePath))
                {
                    HealthCheckLogger.Logger.LogToReport("kernel32.dll found. Getting file version info of kernel32.dll.");

                    FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(filePath);
                    if (versionInfo != null && !string.IsNullOrEmpty(versionInfo.ProductVersion))
                    {
                        HealthCheckLogger.Logger.LogToReport("Product version of kernel32.dll is {0}.", versionInfo.ProductVersion);
                        // Only major, minor and build are kept and the revision is dropped. For
                        // example, parts 10, 0 and 19041 give "10.0.19041".
                        Item.VersionString = StringHelper.SafeFormat("{0}.{1}.{2}", versionInfo.ProductMajorPart, versionInfo.ProductMinorPart, versionInfo.ProductBuildPart);
                    }
                    else
                    {
                        HealthCheckLogger.Logger.LogToReport("file version info of kernel32.dll not available.");
                    }
                }
                else
                {
                    HealthCheckLogger.Logger.LogToReport("kernel32.dll not found.");
                }

                string subKeyName = "SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion";

                // Check the 64-bit view first.
                val = RegistryHelper.GetKeyValue(true, false, subKeyName, "ProductName", null);

                // A null from the first lookup means the key or value was not found under the
                // plain path, so the Wow6432Node form of the same path is tried.
                if (val == null)
                {
                    // Check the 32-bit view.
                    val = RegistryHelper.GetKeyValue(true, true, subKeyName, "ProductName", null);
                }

                if (val != null)
                {
                    string osProductName = val.ToString();
                    // The product name wraps the kernel32 version, for example "Windows 10 Pro
                    // (10.0.19041)".
                    Item.VersionString = StringHelper.SafeFormat("{0} ({1})", osProductName, Item.VersionString);

                    // This is a case-sensitive substring test on the product name. A match marks
                    // the item Failed as not supported.
                    if (!osProductName.Contains("Server"))
                    {
                        HealthCheckLogger.Logger.LogToReport("Windows Server? No.");
                    }
                    else
                    {
                        Item.Result = HealthCheckResult.Failed;
                        Item.Comment = res.FormResources.NotSupportedFailureComment;
                        Item.EnglishComment = "Not supported";
                        Item.HelpText = StringHelper.SafeFormat(res.FormResources.OSNotSupportedFailureHelpText, osProductName);
                    }

                    // https://www.microsoft.com/en-us/windowsforbusiness/end-of-windows-7-support
                    // Windows 7 Home Basic/Home Premium/Professional/Ultimate*
                    // Date: 1/14/2020
                    if (osProductName.StartsWith("Windows 7"))
                    {
                        // The Windows 7 check runs after the server check, so its Failed or
                        // Warning values overwrite any fields set by that check.
                        DateTime now = DateTime.Now;
                        DateTime endOfSuppportDate = new DateTime(2020, 1, 14);
                        TimeSpan intervalBeforeEndOfSuppport = new TimeSpan(90, 0, 0, 0);

                        // If the local time is at or past the end date, the item is Failed. If the
                        // date falls within the next 90 days, it is a Warning. For example, 30
                        // days before the date, now plus 90 days lands 60 days past it, so the
                        // result is a Warning. At 120 days before, now plus 90 days is still 30
                        // days short, so the result is left unchanged.
                        if (now >= endOfSuppportDate)
                        {
                            Item.Result = HealthCheckResult.Failed;
                            Item.Comment = res.FormResources.SupportEndedFailureComment;
                            Item.EnglishComment = "Support ended";
                            Item.HelpText = StringHelper.SafeFormat(res.FormResources.OSSupportEndedFailureHelpText, osProductName);
                        }
                        else if (now.Add(intervalBeforeEndOfSuppport) >= endOfSuppportDate)
                        {
                            Item.Result = HealthCheckResult.Warning;
                            Item.Comment = res.FormResources.SupportEndingWarningComment;
                            Item.EnglishComment = "Support ending";
                            Item.HelpText = StringHelper.SafeFormat(res.FormResources.OSSupportEndingFailureHelpText, osProductName);
                        }
                    }
                }
                else
                {
                    HealthCheckLogger.Logger.LogToReport("Could not find ProductName for Windows.");
                }

                // ReleaseId and BuildLabEx are only logged and never change the result. Their
                // absence is reported as acceptable.
                val = RegistryHelper.GetKeyValue(true, false, subKeyName, "ReleaseId", null);

                if (val == null)
                {
                    val = RegistryHelper.GetKeyValue(true, true, subKeyName, "ReleaseId", null);
                }

                if (val != null)
                {
                    HealthCheckLogger.Logger.LogToReport("ReleaseId is {0}.", val.ToString());
                }
                else
                {
                    HealthCheckLogger.Logger.LogToReport("ReleaseId not found (OK).");
                }

                val = RegistryHelper.GetKeyValue(true, false, subKeyName, "BuildLabEx", null);

                if (val == null)
                {
                    val = RegistryHelper.GetKeyValue(true, true, subKeyName, "BuildLabEx", null);
                }

                if (val != null)
                {
                    HealthCheckLogger.Logger.LogToReport("BuildLabEx is {0}.", val.ToString());
                }
                else
                {
                    HealthCheckLogger.Logger.LogToReport("BuildLabEx not found (OK).");
                }
            }
            catch (Exception e)
            {
                // Any exception, including a RegistryOperationFailedException thrown by
                // RegistryHelper, skips the remaining steps. Item fields already set are kept.
                HealthCheckLogger.Logger.LogToReport(e, "Exception caught while checking for Windows version.");
            }
        }
    }
}
