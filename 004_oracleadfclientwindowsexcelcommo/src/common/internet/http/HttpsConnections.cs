namespace oracle.adf.client.windows.common.internet.http
{
    /// <summary>
    /// The client's shared HTTPS connections; ReleaseInstance drops them so that their memory is
    /// freed when the client shuts down.
    /// </summary>
    public sealed class HttpsConnections
    {
        private static HttpsConnections s_instance;

        private HttpsConnections()
        { }

        public static void ReleaseInstance()
        {
            s_instance = null;
        }
    }
}
