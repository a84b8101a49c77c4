/*
 * Base for converters that upgrade metadata with a single XSLT stylesheet, which subclasses assign
 * in their constructors before ConvertMetadata runs it.
 */
#region Imports


#endregion

namespace oracle.adf.client.windows.excel.common.uimetadata.converter
{
	public abstract class XSLTBasedMetadataConverter : AbstractMetadataConverter
	{
		protected string m_xslStylesheet;
        
		#region Constructors
        
		public XSLTBasedMetadataConverter(string fromVersion, string toVersion)
			: base(fromVersion, toVersion)
		{
		}
        
		#endregion
        
		#region Methods
        
		public override bool ConvertMetadata()
		{
			ToDoc =
				  new XSLTransformer().Transform(XSLStylesheet, FromDoc);
			return (ToDoc != null);
		}
        
		#endregion
        
		#region Properties
        
		protected string XSLStylesheet
		{
			get
			{
				return m_xslStylesheet;
			}
			set
			{
				m_xslStylesheet = value;
			}
		}
        
		#endregion
	}
}
