namespace oracle.adf.client.windows.excel.tools.healthcheck
{
    /// <summary>
    /// Outcome of one health check item, from the neutral Info to the Failed state.
    /// </summary>
    internal enum HealthCheckResult
    {
        Info,
        Succeeded,
        Warning,
        Failed
    }
}
