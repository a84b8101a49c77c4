namespace oracle.adf.client.windows.common.internet.http
{
    /// <summary>
    /// The client's shared HTTPS connections, released when the client shuts down; this client's
    /// web application session keeps none, so there is nothing to release.
    /// </summary>
    public sealed class HttpsConnections
    {
        public static void ReleaseInstance()
        { }
    }
}
