/*
 * An owner-drawn list box that shows page definition bindings, each as an icon followed by "id
 * (type)" text. Each Populate call first hooks the draw handler (once only), then sizes the icon
 * slot from the images in DesignerImages.BindingsImagesMap, then refills Items. The draw handler
 * reads the icon width and height that InitializeImages stored in fields, so images must be
 * initialized before any items are drawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using oracle.adf.client.windows.common;
using oracle.adf.client.windows.excel.designtime.jdev;

namespace oracle.adf.client.windows.excel.designtime.pagedef
{
	/// <summary>
	/// Represents list box that can house binding objects and manages their display
	/// </summary>
	internal sealed class BindingListBox : ListBox
	{
		/// <summary>
		/// Ensures DrawItem is subscribed only once; without it, every Populate call would add
		/// another handler and each item would be drawn several times.
		/// </summary>
		private bool m_initialized;

		/// <summary>
		/// Pixel sizes for the icon slot and its margins; the fixed item height is top margin +
		/// icon height + bottom margin, e.g. 1 + 16 + 1 = 18.
		/// </summary>
		private const int MaxImageHeight = 16;
		/// <summary>
		/// The current icon size, set by InitializeImages and read by the draw handler.
		/// </summary>
		private int m_imageHeight = MaxImageHeight;
		private const int MaxImageWidth = 16;
		private int m_imageWidth = MaxImageWidth;
		private const int ImageMarginXLeft = 1;
		private const int ImageMarginXRight = 1;
		private const int ImageMarginYTop = 1;
		private const int ImageMarginYBottom = 1;
		private const int TextMarginYTop = 1;

		/// <summary>Constructor</summary>
		public BindingListBox()
		{
		}

		/// <summary>
		/// Populates this list of bindings, replacing its contents as needed
		/// </summary>
		internal void Populate(PageDef pageDef, List<string> includes)
		{
			Initialize();
			InitializeImages();
			// BeginUpdate and EndUpdate stop repainting while the items are cleared and added
			// again.
			BeginUpdate();
			Items.Clear();
			// A null or empty include list means no filter. Otherwise the lowercased binding type
			// must be in the list, so a type "Tree" matches "tree", while an entry written "Tree"
			// never matches anything.
			bool addAll = (includes == null) || includes.Count == 0;
			if (pageDef != null)
			{
				foreach (PageDefBinding binding in pageDef.Bindings)
				{
					// A binding without an id is left out even when no filter is set.
					if (binding == null || binding.Id == null)
						continue;
					if (addAll || includes.Contains(binding.Type.ToLowerInvariant()))
						Items.Add(binding);
				}
			}
			// Makes the list box's own item text come from the Id property; the drawn text is
			// built separately in the draw handler.
			DisplayMember = PageDefBinding.PropertyName_Id;
			EndUpdate();
		}
		
		private void HandleListBoxDrawItem(object sender, DrawItemEventArgs e)
		{
			SafeEventHandler.Invoke(() => {
			                        	e.DrawBackground();

			                        	// No item to draw?
			                        	if (e.Index == -1 || e.Index >= Items.Count)
			                        	{
			                        		// An index of -1 occurs when the box draws with no
			                        		// item, for example when it is empty but focused; only
			                        		// the background and focus rectangle are drawn.
			                        		e.DrawFocusRectangle();
			                        		return;
			                        	}
			                        
			                        	PageDefBinding bnd = Items[e.Index] as PageDefBinding;
			                        	if (bnd == null) return;
			                        	string bndId = bnd.Id;
			                        	string bndType = bnd.Type;
			                        
			                        	// Prepare the displayed text 
			                        	string displayText = string.Format("{0} ({1})",
			                        	                                   bndId == null ? string.Empty : bndId,
			                        	                                   bndType == null ? string.Empty : bndType);
			                        
			                        	// Prepare the image
			                        	Image img = DesignerImages.BindingsImagesMap[bndType.ToLowerInvariant()] as Image;
			                        
			                        	// The drawing coordinates
			                        	int x = e.Bounds.Left;
			                        	int y = e.Bounds.Top;
			                        
			                        	// Draw the image
			                        	if (img != null)
			                        	{
			                        		e.Graphics.DrawImage(img,
			                        		                     x + ImageMarginXLeft,
			                        		                     y + ImageMarginYTop,
			                        		                     m_imageWidth,
			                        		                     m_imageHeight);
			                        	}
			                        
			                        	// The text starts after the full icon slot even when no
			                        	// image exists, so texts stay aligned; with a 16-pixel
			                        	// icon the text x is left + 1 + 16 + 1 = left + 18.
			                        	x += ImageMarginXLeft + m_imageWidth + ImageMarginXRight;
			                        
			                        	// Draw the text
			                        	Brush brush = ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
			                        	              	? SystemBrushes.HighlightText
			                        	              	: SystemBrushes.WindowText;
			                        	e.Graphics.DrawString(displayText, e.Font, brush, x, y + TextMarginYTop);
			                        
			                        	e.DrawFocusRectangle();
			                        	return;
			                        });
		}

		/// <summary>
		/// Handles initializations
		/// </summary>
		private void Initialize()
		{
			if (m_initialized) return;
			DrawMode = DrawMode.OwnerDrawFixed;
			DrawItem += HandleListBoxDrawItem;
			m_initialized = true;
		}

		/// <summary>
		/// Programmatically initializes images in this list
		/// </summary>
		private void InitializeImages()
		{
			m_imageWidth = MaxImageWidth;
			m_imageHeight = MaxImageHeight;
			Hashtable ht = DesignerImages.BindingsImagesMap;
			int maxHeight = 0;
			int maxWidth = 0;
			// The width and the height are chosen separately, each the largest value that does not
			// exceed 16. Images 12x12, 16x14 and 32x32 give 16x14; the 32x32 image is ignored here
			// but is still drawn scaled to 16x14. With no image under the limit, both values fall
			// back to 16.
			foreach (Image img in ht.Values)
			{
				if (img == null) continue;
				if (img.Width > maxWidth && img.Width <= MaxImageWidth) maxWidth = img.Width;
				if (img.Height > maxHeight && img.Height <= MaxImageHeight) maxHeight = img.Height;
			}
			m_imageWidth = maxWidth == 0 ? MaxImageWidth : maxWidth;
			m_imageHeight = maxHeight == 0 ? MaxImageHeight : maxHeight;
			ItemHeight = ImageMarginYTop + m_imageHeight + ImageMarginYBottom;
		}
	}
}
