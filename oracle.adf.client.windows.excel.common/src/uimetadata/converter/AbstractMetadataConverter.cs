#region Imports


#endregion

namespace oracle.adf.client.windows.excel.common.uimetadata.converter
{
	public abstract class AbstractMetadataConverter
	{
		protected string m_fromDoc;
		protected string m_fromVersion;
		protected string m_toDoc;
		protected string m_toVersion;
        
		#region Constructors
        
		public AbstractMetadataConverter(
			string fromVersion, string toVersion)
		{
			m_fromVersion = fromVersion;
			m_toVersion = toVersion;
		}
        
		#endregion
		#region Properties
        
		public string FromDoc
		{
			get
			{
				return m_fromDoc;
			}
			set
			{
				m_fromDoc = value;
			}
		}
        
		public string ToVersion
		{
			get
			{
				return m_toVersion;
			}
		}
        
		public string ToDoc
		{
			get
			{
				return m_toDoc;
			}
			set
			{
				m_toDoc = value;
			}
		}
        
		#endregion
		#region Methods
        
		public abstract bool ConvertMetadata();
		public string FromVersion
		{
			get
			{
				return m_fromVersion;
			}
		}
        
		#endregion


	}
}
