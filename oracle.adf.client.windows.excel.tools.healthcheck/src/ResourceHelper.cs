/*
 * Supplies the default culture and resolves assemblies that the runtime cannot find. It does this
 * by loading them from manifest resources embedded in the executing assembly.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace oracle.adf.client.windows.excel.tools.healthcheck
{
    /// <summary>
    /// Resource helper.
    /// </summary>
    internal sealed class ResourceHelper
    {
        private ResourceHelper()
        {
        }

        /// <summary>
        /// Default culture.
        /// </summary>
        internal static CultureInfo DefaultCulture
        {
            // Each access builds a new CultureInfo instance.
            get { return new CultureInfo("en-US"); }
        }

        /// <summary>
        /// Handler to load embedded assemblies, including satellite resource assemblies.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="args">args</param>
        /// <returns>the assembly</returns>
        internal static Assembly HandleResolveAssembly(object sender, ResolveEventArgs args)
        {
            Assembly thisExeAssembly = Assembly.GetExecutingAssembly();
            AssemblyName assemblyName = new AssemblyName(args.Name);
            string assemblyFile = assemblyName.Name + ".dll";

            // A satellite assembly with a specific culture is looked up under a culture folder
            // prefix, for example "fr\Name.resources.dll". A culture-neutral request stays
            // "Name.dll".
            if (assemblyName.CultureInfo != null && !assemblyName.CultureInfo.Equals(CultureInfo.InvariantCulture))
            {
                assemblyFile = StringHelper.SafeFormat(@"{0}\{1}", assemblyName.CultureInfo, assemblyFile);
            }

            // The resource name must match exactly. When no resource exists, null is returned so
            // the runtime's normal resolution failure proceeds.
            using (Stream stream = thisExeAssembly.GetManifestResourceStream(assemblyFile))
            {
                if (stream != null)
                {
                    byte[] assemblyData = new byte[stream.Length];
                    stream.Read(assemblyData, 0, assemblyData.Length);
                    // The assembly is loaded from the copied bytes rather than from a file on
                    // disk.
                    return Assembly.Load(assemblyData);
                }
                else
                {
                    return null;
                }
            }
        }
    }
}
