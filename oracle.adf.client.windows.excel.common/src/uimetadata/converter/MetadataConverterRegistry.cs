#region Imports

using System.Collections;

#endregion

namespace oracle.adf.client.windows.excel.common.uimetadata.converter
{
	public class MetadataConverterRegistry
	{
		private static MetadataConverterRegistry m_instance;
		private ArrayList m_converters;
        
		#region Methods
        
		public static MetadataConverterRegistry GetInstance()
		{
			if (m_instance == null)
			{
				m_instance = new MetadataConverterRegistry();
			}
			return m_instance;
		}
        
		#endregion
        
		#region Constructors
        
		private MetadataConverterRegistry()
		{
			m_converters = new ArrayList();
			InitializeRegistry();
		}
        
		#endregion
        
		#region Properties
        
		/// <summary>
		/// Returns the live list, so changes made by one caller affect every later user of the
		/// registry.
		/// </summary>
		public ArrayList Converters
		{
			get
			{
				return m_converters;
			}
		}
        
		#endregion
        
		#region Methods
        
		/// <summary>
		/// Fourteen converters, added in the order of the upgrade chain.
		/// </summary>
		private void InitializeRegistry()
		{
			m_converters.Add(new Version1To2MetadataConverter());
			m_converters.Add(new Version2To3MetadataConverter());
			m_converters.Add(new Version3To4MetadataConverter());
			m_converters.Add(new Version4To5MetadataConverter());
			m_converters.Add(new Version5To6MetadataConverter());
			m_converters.Add(new Version6To7MetadataConverter());
			m_converters.Add(new Version7To8MetadataConverter());
			m_converters.Add(new Version8To9MetadataConverter());
			m_converters.Add(new Version9To10MetadataConverter());
			m_converters.Add(new Version10To11MetadataConverter());
            m_converters.Add(new Version11To12MetadataConverter());
            m_converters.Add(new Version12To13MetadataConverter());
            m_converters.Add(new Version13To14MetadataConverter());
            m_converters.Add(new Version14To15MetadataConverter());
		}
        
		#endregion
	}
}
