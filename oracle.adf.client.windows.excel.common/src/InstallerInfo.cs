using Microsoft.Win32;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.common.win32;
using oracle.adf.client.windows.excel.common.res;

namespace oracle.adf.client.windows.excel.common
{
    /// <summary>
    /// How the add-in was installed, read from where Excel registers it: for all users (the local
    /// machine's registry), for the current user, or null when not registered (started another way).
    /// </summary>
    public sealed class InstallerInfo
    {
        private const string AddinsKey = @"Software\Microsoft\Office\Excel\Addins\";

        private static readonly InstallerInfo s_instance = new InstallerInfo();

        private InstallerInfo()
        { }

        public static InstallerInfo Instance
        {
            get { return s_instance; }
        }

        public string GetInstallationType()
        {
            string key = AddinsKey + (AddinConfiguration.Edition == AddinEdition.Runtime
                ? AddinConfiguration.AdfdiExcelAddinIdRuntime : AddinConfiguration.AdfdiExcelAddinIdDesigner);
            if (RegistryUtils.GetRegistryValue(Registry.LocalMachine, key, "Manifest") != null)
            {
                return AboutResources.InstallTypeAllUsers;
            }
            if (RegistryUtils.GetRegistryValue(Registry.CurrentUser, key, "Manifest") != null)
            {
                return AboutResources.InstallTypeCurrentUser;
            }
            return null;
        }

        public void LogInstallationType()
        {
            Logger.CommonLogger.LogInfo("Installation type: {0}", GetInstallationType());
        }
    }
}
