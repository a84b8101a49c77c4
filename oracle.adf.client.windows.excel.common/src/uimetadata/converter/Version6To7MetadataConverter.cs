/*
 * Upgrades metadata from version 6 to 7 in two passes. The workbook pass replaces
 * Workbook/ProtectedWebPage with a new Login element that holds the page and a default WindowSize.
 * The action pass visits every ActionSet, ClickActionSet, DoubleClickActionSet and
 * SelectActionSet. For each, it strips InvokeOnlyIfPending from the ActionOptions child, moves
 * that child's Actions elements to the end of the action set, and gives each Actions of type
 * Dialog its own default WindowSize.
 */
#region Imports

using System;
using System.Xml;
using System.Collections.Generic;
using oracle.adf.client.windows.excel.common.util;

#endregion

namespace oracle.adf.client.windows.excel.common.uimetadata.converter
{
	public class Version6To7MetadataConverter : CodeBasedMetadataConverter
	{
		#region Constructors
        
		public Version6To7MetadataConverter()
			: base("6", "7")
		{
		}
        
		#endregion
        
		#region Methods
        
		public override bool ConvertMetadata()
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.LoadXml(FromDoc);
			ConvertWorkbook(doc);
			ConvertActionSets(doc);
			ToDoc = WriteConvertedDoc(doc);
			return (ToDoc != null);
		}
        
		private void ConvertWorkbook(XmlDocument doc)
		{
			XmlNode nodeWorkbook = doc.SelectSingleNode("//Workbook");
			if (nodeWorkbook == null)
			{
				return;
			}

            // When a Workbook is present, a missing ProtectedWebPage child stops the conversion
            // with an exception.
            XmlNode n = nodeWorkbook.SelectSingleNode("ProtectedWebPage");
            if (n == null)
                throw new ArgumentNullException("Workbook.ProtectedWebPage");

            XmlElement nodeLogin = doc.CreateElement("Login");
            XmlElement nodeProtectedWebPage = doc.CreateElement("ProtectedWebPage");
            nodeProtectedWebPage.InnerText = n.InnerText;
            nodeLogin.AppendChild(nodeProtectedWebPage);
            nodeLogin.AppendChild(CreateDefaultWindowSize(doc));
            // Login takes the old element's place, so it keeps the position ProtectedWebPage had
            // among the Workbook's children.
            nodeWorkbook.ReplaceChild(nodeLogin, n);
		}
        
		private void ConvertActionSets(XmlDocument doc)
		{
            String[] actionNames = {"ActionSet", "ClickActionSet", "DoubleClickActionSet", "SelectActionSet"};
		    foreach (String actionName in actionNames)
		    {
		        XmlNodeList nodeList = doc.SelectNodes("//" + actionName);
		        foreach (XmlNode node in nodeList)
		        {
		            ConvertActionSet(doc, node);
		        }
		    }
		}

        private void ConvertActionSet(XmlDocument doc, XmlNode actionSet)
        {
            XmlNode actionOptions = actionSet.SelectSingleNode("ActionOptions");
            // The Actions nodes are collected first and moved afterwards. Because each node
            // already belongs to the document, AppendChild moves it, which leaves ActionOptions in
            // place without them.
            List<XmlNode> nodes = ConvertActionOption(doc, actionOptions);
            foreach (XmlNode n in nodes)
            {
                actionSet.AppendChild(n);
            }
        }

        private static List<XmlNode> ConvertActionOption(XmlDocument doc, XmlNode actionOption)
        {
            // within ActionOption, I only found "InvokeOnlyIfPending" in really old projects from Legacy testing
            XmlAttributeCollection a = actionOption.Attributes;
            if (a["InvokeOnlyIfPending"] != null)
            {
                a.Remove(a["InvokeOnlyIfPending"]);
            }

            List<XmlNode> list = new List<XmlNode>();
            XmlNodeList nodes = actionOption.SelectNodes("Actions");
            if (nodes == null)
            {
                return list;
            }

            foreach (XmlNode n in nodes)
            {
                list.Add(n);
                String typeName = XmlUtils.GetXmlAttributeLocal(n, "type");
                // The comparison is exact and case-sensitive, so only a type of "Dialog" gets a
                // window size.
                if (!String.IsNullOrEmpty(typeName) && typeName.Equals("Dialog"))
                {
                    n.AppendChild(CreateDefaultWindowSize(doc));
                }
            }

            return list;
        }

        /// <summary>
        /// A new element is built on each call because one XmlElement can have only one parent.
        /// Every Login and Dialog action therefore gets its own WindowSize with Height 625 and
        /// Width 600.
        /// </summary>
        private static XmlElement CreateDefaultWindowSize(XmlDocument doc)
        {
            XmlElement nodeWindowSize = doc.CreateElement("WindowSize");
            XmlAttribute height = doc.CreateAttribute("Height");
            height.Value = 625.ToString();
            XmlAttribute width = doc.CreateAttribute("Width");
            width.Value = 600.ToString();
            nodeWindowSize.Attributes.Append(height);
            nodeWindowSize.Attributes.Append(width);
            return nodeWindowSize;
        }
        #endregion
	}
}
