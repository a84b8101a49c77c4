using System.Collections;
using System.Drawing;

namespace oracle.adf.client.windows.excel.designtime
{
	/// <summary>
	/// Images of the designer parts. The binding icons are blank 16x16 placeholders.
	/// </summary>
	internal static class DesignerImages
	{
		private static Hashtable s_bindingsImagesMap;

		/// <summary>Gets the icon of each binding type (lower case): tree, list, attributevalues, action</summary>
		internal static Hashtable BindingsImagesMap
		{
			get
			{
				if (s_bindingsImagesMap == null)
				{
					Hashtable map = new Hashtable();
					foreach (string type in new string[] { "tree", "list", "attributevalues", "action" })
						map[type] = new Bitmap(16, 16);
					s_bindingsImagesMap = map;
				}
				return s_bindingsImagesMap;
			}
		}
	}
}
