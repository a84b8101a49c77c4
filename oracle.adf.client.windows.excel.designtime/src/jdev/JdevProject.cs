using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using oracle.adf.client.windows.common;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.excel.designtime.pagedef;

namespace oracle.adf.client.windows.excel.designtime.jdev
{
	/// <summary>
	/// A JDev project read from its project file (.jpr). Paths in the file are relative to it:
	/// &lt;value n="adfmSourcePath" v="adfmsrc"/&gt; holds the .cpx files and page definitions;
	/// &lt;list n="javaContentPaths"&gt;&lt;url path="src"/&gt;...&lt;/list&gt; holds more page definitions.
	/// </summary>
	internal sealed class JdevProject
	{
		private const string ValueElement = "value";
		private const string ListElement = "list";
		private const string NameAttribute = "n";
		private const string AdfmSourcePathName = "adfmSourcePath";
		private const string JavaContentPathsName = "javaContentPaths";
		private const string RegistryFilePattern = "*.cpx";

		private readonly DataBindingRegistry m_registry;
		private readonly List<string> m_javaContentPaths = new List<string>();

		/// <summary>Reads the project file and registers the .cpx files under its ADFM source path</summary>
		internal JdevProject(string projectFilePath)
		{
			m_registry = new DataBindingRegistry(this);
			try
			{
				XmlDocument doc = new AdfdiXmlDocument();
				doc.Load(projectFilePath);
				string projectDir = Path.GetDirectoryName(Path.GetFullPath(projectFilePath));
				XmlNodeList settings = doc.DocumentElement.ChildNodes;

				XmlNode adfmNode = JdevUtils.GetNode(settings, ValueElement, NameAttribute, AdfmSourcePathName);
				AdfmSourcePath = JdevUtils.ComputeJDevAbsolutePath(projectDir, adfmNode.Attributes["v"].Value);
				XmlNode contentNode = JdevUtils.GetNode(settings, ListElement, NameAttribute, JavaContentPathsName, false);
				if (contentNode != null)
				{
					foreach (XmlNode url in contentNode.ChildNodes)
					{
						if (url.Attributes != null && url.Attributes["path"] != null)
							m_javaContentPaths.Add(JdevUtils.ComputeJDevAbsolutePath(projectDir, url.Attributes["path"].Value));
					}
				}

				foreach (string cpxFile in Directory.GetFiles(AdfmSourcePath, RegistryFilePattern, SearchOption.AllDirectories))
					m_registry.AddFile(cpxFile);
				IsValid = true;
			}
			catch (Exception e)
			{
				Logger.CommonLogger.LogVerbose(e, "Cannot read the project file: {0}", projectFilePath);
			}
		}

		/// <summary>Gets whether the project file was read</summary>
		internal bool IsValid
		{
			get; private set;
		}

		/// <summary>Gets the absolute ADFM source path (the .cpx files and page definitions)</summary>
		internal string AdfmSourcePath
		{
			get; private set;
		}

		/// <summary>Gets the absolute Java content paths, searched for page definitions after the ADFM source path</summary>
		internal IEnumerable<string> JavaContentPaths
		{
			get { return m_javaContentPaths; }
		}

		/// <summary>Gets every page definition usage of the project</summary>
		internal List<PageDefinitionUsage> GetUsageList()
		{
			return m_registry.GetUsageList();
		}

		/// <summary>Gets the page definition of a usage id (an empty one if not found)</summary>
		internal PageDef GetPageDefinition(string usageId)
		{
			return m_registry.GetPageDefinition(usageId);
		}
	}
}
