namespace oracle.adf.client.windows.excel.common.uimetadata.converter
{
   /// <summary>
   /// UIMetadata converter
   /// UIMetadata model 3.0 to UIMetadata model 4.0
   /// </summary>
   public class Version3To4MetadataConverter : GenericCopyConverter
   {
      /// <summary>
      /// Constructor
      /// </summary>
      public Version3To4MetadataConverter()
         : base("3", "4")
      {
      }
   }
}
