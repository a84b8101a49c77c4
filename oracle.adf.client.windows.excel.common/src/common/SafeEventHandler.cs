using System;
using oracle.adf.client.windows.common.logging;

namespace oracle.adf.client.windows.common
{
    /// <summary>Runs event-handler code so that an exception is logged instead of escaping.</summary>
    public static class SafeEventHandler
    {
        public static void Invoke(Action handler)
        {
            try
            {
                handler();
            }
            catch (Exception ex)
            {
                Logger.CommonLogger.LogWarning(ex, "exception in an event handler");
            }
        }
    }
}
