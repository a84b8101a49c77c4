using oracle.adf.client.windows.excel.common.uimetadata;
using oracle.adf.client.windows.excel.common.compdef;

namespace oracle.adf.client.windows.excel.common
{
    /// <summary>
    /// This object is the model for the Worksheet meta data.
    /// </summary>
    public class WorksheetSettings
    {
        // Reference to the MetadataParser module used to parse the meta data file
        private WorksheetMetadata m_worksheetMetadata;

        /// <summary>
        /// Constructor class. This constructor will build the object using the
        /// worksheet meta data.
        /// </summary>
        public WorksheetSettings(WorksheetMetadata worksheetMD)
        {
            m_worksheetMetadata = worksheetMD;
        }

        public PageDefFile PageDefFile
        {
            get { return m_worksheetMetadata.Worksheet.PageDef; }
            // The worksheet is taken, changed and reassigned so the metadata holds the change.
            set { Worksheet tmp = m_worksheetMetadata.Worksheet; tmp.PageDef = value; m_worksheetMetadata.Worksheet = tmp; }
        }      
 
        /// <summary>
        /// Get/set the local Worksheet instance, which represents
        /// the desktop-saved worksheet content. The setter alone does not push
        /// this content on disk: the owner of this object is supposed to save
        /// meta-data caches to disk.
        /// </summary>
        public Worksheet Worksheet 
        {
            // Deserializes on each call, so changes to the result must go back through the setter
            // to be kept.
            get { return m_worksheetMetadata.Deserialize(typeof(Worksheet)) as Worksheet; }
            set { m_worksheetMetadata.Worksheet = value; }
        }
    } // WorksheetSettings
}
