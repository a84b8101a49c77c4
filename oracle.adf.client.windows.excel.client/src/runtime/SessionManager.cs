/*
 * Keeps one process-wide set of login credentials, together with the names of the form elements
 * they fill. Each SetAutoLoginInfo call replaces the whole set.
 */
using oracle.adf.client.windows.excel.client.automation;

namespace oracle.adf.client.windows.excel.runtime
{
    /// <summary>The session settings shared by the workbooks: the credentials the login uses.</summary>
    internal static class SessionManager
    {
        /// <summary>
        /// Null until SetAutoLoginInfo first runs. Only this class can assign it.
        /// </summary>
        internal static AutoLoginInfo AutoLogin { get; private set; }

        internal static void SetAutoLoginInfo(string formElement, string userNameElement, string userName, string passwordElement, string password)
        {
            // A new object is built on each call, so this code does not change an object that was
            // read earlier.
            AutoLogin = new AutoLoginInfo
            {
                FormElement = formElement,
                UsernameElement = userNameElement,
                Username = userName,
                PasswordElement = passwordElement,
                Password = password
            };
        }
    }
}
