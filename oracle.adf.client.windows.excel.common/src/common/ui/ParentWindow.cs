using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace oracle.adf.client.windows.common.ui
{
    /// <summary>
    /// The owner of the product's dialogs: the main window of the hosting process (null when it
    /// has none, so that a dialog has no owner).
    /// </summary>
    public static class ParentWindow
    {
        private static NativeWindow s_instance;

        public static IWin32Window GetInstance
        {
            get
            {
                if (s_instance == null)
                {
                    IntPtr handle;
                    using (Process process = Process.GetCurrentProcess())
                    {
                        handle = process.MainWindowHandle;
                    }
                    if (handle == IntPtr.Zero)
                    {
                        return null;
                    }
                    s_instance = new NativeWindow();
                    s_instance.AssignHandle(handle);
                }
                return s_instance;
            }
        }

        public static void ReleaseInstance()
        {
            if (s_instance != null)
            {
                s_instance.ReleaseHandle();
                s_instance = null;
            }
        }
    }
}
