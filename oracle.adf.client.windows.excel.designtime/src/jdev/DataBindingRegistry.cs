using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using oracle.adf.client.windows.common;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.common.ui;
using oracle.adf.client.windows.common_internal.util;
using oracle.adf.client.windows.excel.designtime.pagedef;
using oracle.adf.client.windows.excel.designtime.res;

namespace oracle.adf.client.windows.excel.designtime.jdev
{
	/// <summary>
	/// Keeps a database of JDev PageDefinitionUsages
	/// </summary>
	internal sealed class DataBindingRegistry
	{
		private List<DataBindingRegistryFile> m_registryFiles = new List<DataBindingRegistryFile>();

		/// <summary>
		/// Created on first use; it records the usage ids already warned about so each warning
		/// appears only once.
		/// </summary>
		private Dictionary<string, PageDefinitionUsage> m_pageDefWarnings;
		private const string PageDefFileExtension = ".xml";
		private bool m_cpxWarningShown;

		private Dictionary<string, PageDefinitionUsage> m_usages; // List of all usages
		private JdevProject m_jdevProject;
		
		private bool m_loadingComplete;

		/// <summary>
		/// Constructor
		/// </summary>
		internal DataBindingRegistry(JdevProject project)
		{
			m_jdevProject = project;
			m_usages = new Dictionary<string, PageDefinitionUsage>();
		}

		/// <summary>Gets the PageDef for the specified usage id</summary>
		/// <param name="usageId">The ID of the PageDef usage</param>
		/// <returns>The page definition file for the specified usage id,
		/// possibly an empty page definition if not found</returns>
		/// If the specified usage ID is not found, a warning is displayed to the
		/// user, and an empty page definition file is returned.
		internal PageDef GetPageDefinition(string usageId)
		{
			if (usageId == null)
				return PageDef.CreateEmptyPageDef();
			if (!m_jdevProject.IsValid)
				return PageDef.CreateEmptyPageDef();

			// A missing usage shows the load-failure warning for registry files only once per
			// registry instance.
			PageDefinitionUsage usage = FindUsage(usageId);
			if (usage == null)
			{
				Logger.CommonLogger.LogVerbose("requested PageDefinitionUsage not found: {0}", usageId);
				ShowCpxWarning();
				return PageDef.CreateEmptyPageDef();
			}
			string filePath;
			try
			{
				filePath = CalculateFilePath(usage);
			}
			catch (PathTooLongException)
			{
				Logger.CommonLogger.LogVerbose("page definition usage with id: {0} has path that is too long, path: {1}", usage.Id, usage.Path);
				// A path that is too long gets its own page definition instead of the empty one.
				return PageDef.CreatePathTooLongPageDef(usage.Id, usage.Path);
			}
			// Did we find the page def file?
			if (filePath == null)
			{
				ReportPageDefNotFoundWarning(usage);
				return PageDef.CreateEmptyPageDef();
			}
			// Change the path extension for the page def file
			filePath = Path.ChangeExtension(filePath, PageDefFileExtension);
			return new PageDef(usage.Id, filePath);
		}

		/// <summary>
		/// Finds the given usage in the registry.
		/// Loading registry files is deferred until needed.
		/// </summary>
		private PageDefinitionUsage FindUsage(string usageId)
		{
			// Is it already loaded?
			PageDefinitionUsage result;
			// Files are loaded one at a time, stopping at the first that supplies the id. A later
			// file that defines the same id is therefore not consulted until a full load happens.
			if (m_usages.TryGetValue(usageId, out result))
			{
				return result;
			}
			// Once every file has been loaded, an unknown id returns null without touching the
			// disk again.
			if (m_loadingComplete)
				return null;
			
			// Load remaining registry files
			foreach (DataBindingRegistryFile file in m_registryFiles)
			{
				if (file.LoadPending)
				{
					file.Load();
					if (m_usages.TryGetValue(usageId, out result))
					{
						return result;
					}
				}
			}
			m_loadingComplete = true;
			
			return null;
		}

		private void ReportPageDefNotFoundWarning(PageDefinitionUsage pdu)
		{
			// Is this a new message?
			if (m_pageDefWarnings == null || !m_pageDefWarnings.ContainsKey(pdu.Id))
			{
				// Report the error
				MsgUtils.ReportWarning(DTErrors.WarningPagedefsFileNotFound.GetMessage(pdu.Id, pdu.Path));
				
				// Remember that is has been shown
				if (m_pageDefWarnings == null)
					m_pageDefWarnings = new Dictionary<string, PageDefinitionUsage>();
				m_pageDefWarnings[pdu.Id] = pdu;
			}
		}

		internal List<PageDefinitionUsage> GetUsageList()
		{
			if (!m_loadingComplete)
				LoadRemainingFiles();
			List<PageDefinitionUsage> result = new List<PageDefinitionUsage>(m_usages.Count);
			foreach (PageDefinitionUsage usage in m_usages.Values)
				result.Add(usage);

			// Listing usages also triggers the one-time warning naming every registry file that
			// failed to load.
			ShowCpxWarning();
			return result;
		}

		private void ShowCpxWarning()
		{
			// This runs only once; files that fail later are never reported.
			if (m_cpxWarningShown) return;
			List<string> failedFiles = new List<string>();
			foreach (DataBindingRegistryFile file in m_registryFiles)
			{
				if (!file.LoadSucceeded)
					failedFiles.Add(file.Path);
			}
			if (failedFiles.Count > 0)
			{
				StringBuilder sb = new StringBuilder();
				foreach (string fileName in failedFiles)
					sb.Append(fileName).Append(Environment.NewLine);
				MsgUtils.ReportWarning(null, DTErrors.DataBindingRegistryFileLoadingFailure.Message, sb.ToString());
			}
			m_cpxWarningShown = true;
		}

		private void LoadRemainingFiles()
		{
			foreach (DataBindingRegistryFile file in m_registryFiles)
			{
				if (file.LoadPending)
					file.Load();
			}
			m_loadingComplete = true;
		}

		/// <summary>
		/// Calculates a full file path for the given PageDefinitionUsage, using the appropriate
		/// content paths. If the file is not found, returns null.
		/// </summary>
		private string CalculateFilePath(PageDefinitionUsage pdu)
		{
			// Extract the file path that's stored in the usage. This is a dot-separated path.
			string relativeJavaPath = pdu.Path;
			// Change dots to backslashes
			relativeJavaPath = relativeJavaPath.Replace('.', Path.DirectorySeparatorChar);
			// Replace the file extension
			relativeJavaPath = Path.ChangeExtension(relativeJavaPath, PageDefFileExtension);

			// Check the register's path (ie the jpr/cpx ae under the public_html/WEB_INF/adfm directory)
			string fullPath = Path.Combine(m_jdevProject.AdfmSourcePath, relativeJavaPath);
			
			// The ADFM source path is checked first, and the first content path containing the
			// file wins.
			if (LongPathUtils.FileExists(fullPath))
				return fullPath;

			// Iterate through content paths. Use the first find
			foreach (string contentPath in m_jdevProject.JavaContentPaths)
			{
				fullPath = Path.Combine(contentPath, relativeJavaPath);

				if (LongPathUtils.FileExists(fullPath))
					return fullPath;
			}

			Logger.CommonLogger.LogVerbose("PageDefinitionUsage not found. usage ID: {0}, path: {1}",
						    pdu.Id, relativeJavaPath);
			return null;
		}

		/// <summary>Registers a cpx file to be loaded lazily later</summary>
		internal void AddFile(string path)
		{
			m_registryFiles.Add(new DataBindingRegistryFile(this, path));
			m_loadingComplete = false;
		}

		/// <summary>Registers a usage from one of the cpx files</summary>
		internal void RegisterUsage(PageDefinitionUsage pdu)
		{
			// A later registration with the same id overwrites the earlier one.
			m_usages[pdu.Id] = pdu;
		}
	}
}
