/*
 * Defines the COM surface of the add-in's automation object. The interface is dual, so late-bound
 * IDispatch clients and vtable clients can both call it, and its methods take only strings, ints,
 * bools and one AutoLoginInfo. AutoLoginInfo gets an AutoDual class interface, so its five
 * properties are exposed to COM clients. The host example reads this interface by reflection to
 * call its methods from command-line strings.
 */
using System.Runtime.InteropServices;

namespace oracle.adf.client.windows.excel.client.automation
{
    /// <summary>
    /// What a COM client (such as a test framework driving Excel) sees of the add-in's automation
    /// object: AdfdiAutomationProxy shows its clients only this interface.
    /// </summary>
    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAdfdiAutomationProxy
    {
        void Login();
        void Logout();
        void ToggleStatusViewer();
        bool IsStatusViewerOpen();
        void InvokeButton(string buttonID);
        void InvokeWorksheetCommand(string commandID);
        void InvokeWorksheetRibbonCommand(string commandID);
        void RaiseCellDoubleClickEvent(string cellAddress);
        void InvokeDoubleClickActionSet(string cellAddress);
        void RegisterWebDialogClick(string page, string elementId);
        void RegisterWebDialogTextEntry(string page, string elementId, string value);
        void RegisterMdlpDialogChoice(int row, bool accept);
        void SetHeadlessMode(bool headless);
        int GetHeadlessErrorCount();
        void ResetHeadlessErrorCount();
        void AssertNoHeadlessErrors();
        string GetWorksheetStatusSummary();
        string[] GetWorksheetStatusMessages();
        string[] GetCurrentRowStatusMessages();
        string GetWebAppRoot();
        void SetWebAppRoot(string webAppRoot);
        string GetVersion();
        string GetServerVersion();
        void StartTestMode();
        void StopTestMode();
        /// <summary>
        /// Takes the credentials as five separate strings; SetAutoLogin below takes the same five
        /// kinds of value bundled in an AutoLoginInfo.
        /// </summary>
        void SetAutoLoginInfo(string formElement, string userNameElement, string userNameValue, string passwordElement, string passwordValue);
        void SetAutoLogin(AutoLoginInfo autoLoginInfo);
        string GetWorkbookMode();
        void LogInfo(string callerID, string message);
        void SetAppHomeOverride(string appHomeFolder);
        void SetWebAppRootOverride(string webAppRoot);
    }

    /// <summary>The credentials the runtime's login form is filled with when it logs in by itself.</summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual)]
    public sealed class AutoLoginInfo
    {
        /// <summary>
        /// All five properties are plain strings with no checks, and the host example fills them in
        /// this order from its arguments.
        /// </summary>
        public string FormElement { get; set; }

        public string UsernameElement { get; set; }

        public string Username { get; set; }

        public string PasswordElement { get; set; }

        public string Password { get; set; }
    }
}
