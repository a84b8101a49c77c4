using System.Reflection;

// The About dialog shows the library's copyright.
[assembly: AssemblyCopyright(oracle.adf.client.windows.common.CommonConstants.Copyright)]
