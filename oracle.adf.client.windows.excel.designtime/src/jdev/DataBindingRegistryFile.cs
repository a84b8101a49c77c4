using System;
using System.IO;
using System.Xml;
using oracle.adf.client.windows.common;
using oracle.adf.client.windows.common.logging;

namespace oracle.adf.client.windows.excel.designtime.jdev
{
	/// <summary>
	/// Represents a single Jdev DataBindingRegistry file (*.cpx).
	/// Lazily loads the contents of the file.
	/// </summary>
	internal sealed class DataBindingRegistryFile
	{
		
		private DataBindingRegistry m_registry;
		
		internal DataBindingRegistryFile(DataBindingRegistry registry, string path)
		{
			m_registry = registry;
			Path = path;
			// LoadPending stays true until Load completes, whether it succeeds or fails; callers
			// check it so each file is read at most once.
			LoadPending = true;
		}

		/// <summary>
		/// Gets full path to this page definition usage file
		/// </summary>
		internal string Path
		{
			get;
			private set;
		}

		/// <summary>
		/// Indicates whether this page definition usage file has already been read.
		/// </summary>
		internal bool LoadPending
		{
			get; private set;
		}


		/// <summary>
		/// Indicates whether loading this page definition usage file has succeeded.
		/// SHOULD NOT call this method before calling Load!
		/// </summary>
		internal bool LoadSucceeded
		{
			get; private set;
		}

		internal void Load()
		{
			Logger.CommonLogger.LogVerbose("Loading {0}", Path);
			try
			{
				XmlDocument docRegistry = new AdfdiXmlDocument();
				docRegistry.Load(Path);
				XmlNodeList docChildren = docRegistry.DocumentElement.ChildNodes;

				XmlNode puNode = null;
				foreach (XmlNode node in docChildren)
				{
					// The element name is compared case-sensitively and must be a direct child of
					// the root.
					if (node.Name.Equals("pageDefinitionUsages"))
					{
						puNode = node;
						break;
					}
				}

				if (puNode == null)
				{
					Logger.CommonLogger.LogVerbose("The .cpx file has no 'pageDefinitionUsages' node. File: {0}", Path);
					LoadSucceeded = false;
					return;
				}

				int numUsagesFound = 0;
				foreach (XmlNode usageNode in puNode.ChildNodes)
				{
					if (usageNode.NodeType != XmlNodeType.Element)
						continue;
					// Every element child is registered; any
					// exception aborts the rest of the file and marks the whole load as failed.
					PageDefinitionUsage pdu = PageDefinitionUsage.Create(usageNode);
					// A usage id seen again, from this or another file, replaces the earlier one.
					m_registry.RegisterUsage(pdu);
					numUsagesFound++;
				}
				LoadSucceeded = true;

				Logger.CommonLogger.LogVerbose("Finished reading registry file. Page definition usages found: {0}", numUsagesFound);
			}
			catch (Exception e)
			{
				Logger.CommonLogger.LogVerbose(e, "Loading failed: {0}", Path);
				LoadSucceeded = false;
			}

			// Reached on success and on failure alike, so a failed file is never retried.
			LoadPending = false;
		}
		
	}
}
