using System;
using System.Collections.Generic;
using System.Xml;
using oracle.adf.client.windows.common;
using oracle.adf.client.windows.common.ui;
using oracle.adf.client.windows.common.util;
using oracle.adf.client.windows.excel.designtime.res;

namespace oracle.adf.client.windows.excel.designtime.jdev
{
	/// <summary>Collection of misc. JDev utilities (static)</summary>
	internal static class JdevUtils
	{

		/// <summary>
		/// Displays the pick PageDefinitionUsage dialog with the specified page definition usage to be
		/// pre-selected in it
		/// </summary>
		/// <param name="project">JdevProject instance</param>
		/// <param name="usage">Receives the output PageDefinitionUsage object</param>
		/// <param name="currentUsageId">ID of the current page definition usage to be pre-selected</param>
		/// <returns>true if the PageDefinitionUsage were picked by the user, false otherwise</returns>
		public static bool PickPageDefinitionUsage(JdevProject project, out PageDefinitionUsage usage, string currentUsageId)
		{
			List<PageDefinitionUsage> choices = project.GetUsageList();

			string title = DTResources.JdevPickPagedefTitle;
			string prompt = DTResources.JdevPickPagedefPrompt;
			usage = GetCurrentPageDefinitionUsage(choices, currentUsageId);
			// The pre-selected usage is null when currentUsageId does not match; the comparison is
			// ordinal and case-sensitive.
			return Picker.PickItem(choices, "Id", title, prompt, ref usage);
		}
		
		private static PageDefinitionUsage GetCurrentPageDefinitionUsage(List<PageDefinitionUsage> choices,
		                                                                 string currentUsageId)
		{
			return choices.Find(delegate(PageDefinitionUsage pdu) {
			                    	return pdu != null && string.Equals(pdu.Id, currentUsageId, StringComparison.Ordinal);
			                    });
		}

		internal static XmlNode GetNode(XmlNodeList nodes, string nodeName, string attrName, string attrValue)
		{
			return GetNode(nodes, nodeName, attrName, attrValue, true);
		}
		
		internal static XmlNode GetNode(XmlNodeList nodes, string nodeName, string attrName, string attrValue, bool throwIfNotFound)
		{
			foreach (XmlNode node in nodes)
			{
				// Names and attribute values are compared case-sensitively. A matching element
				// without attributes would throw a NullReferenceException here.
				if (node.Name != null && node.Name.Equals(nodeName))
				{
					XmlNode attrNode = node.Attributes[attrName];
					
					if (attrNode != null && attrNode.Value != null && attrNode.Value.Equals(attrValue))
					{
						return node;
					}
				}
			}

			if (throwIfNotFound)
			{
				// The two-argument overload always throws when nothing matches, instead of
				// returning null.
				throw new JdevConfigException(string.Format("Expected node not found: <{0} {1}=\"{2}\"...",
				                                            nodeName, attrName, attrValue));
			}
			
			return null;
		}

		/// <summary>Concatenates two paths relative to the file</summary>
		internal static string ComputeJDevAbsolutePath(string basePath, string pathB)
		{
			// The Unix-style leading slash is removed before normalizing, because normalizing
			// works on the path as it is.
			string absPathB = CorrectUnixStyleAbsolutePath(pathB);

			// Normalize the relative path (that is, change all backslashes to forward slashes)
			absPathB = FileUtils.NormalizeJavaPath(absPathB);

			return FileUtils.CombinePaths(basePath, absPathB);
		}

		/// <summary>
		/// Side effect of Windows/Unix conflict:
		/// Page def files may contain absolute paths that look as if they came from Unix
		/// - for example: "/C:/foobar". This method strips the initial unix slash off these
		///  strings. Even though eliminating the unix slash is incorrect, it gets us close
		///  enough to the correct path for our purposes (the file is found).
		/// </summary>
		/// <param name="path">a path that may contain the unix absolute path slash</param>
		/// <returns>the unix absolute path slash will be removed, if found</returns>
		internal static string CorrectUnixStyleAbsolutePath(string path)
		{
			// Try to detect a file path that begins like "/C:/"    E.g. "/C:/dir1/file"
			// There are some relative file paths inside pagedef
			// files that begin with an initial '/'
			// E.g. paths like "<path>/D:/some/path/file.java"

			if (path == null || path.Length < 3)
			{
				return path;
			}

			// For example, "/C:/dir/file" becomes "C:/dir/file". Paths shorter than three
			// characters are returned unchanged.
			if (path[0] == '/' && path[2] == ':')
			{
				return path.Substring(1);
			}
			
			return path;
		}
	}
}
