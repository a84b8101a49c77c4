using System;
using System.Linq;
using System.Windows.Forms;

using oracle.adf.client.windows.common;


namespace oracle.adf.client.windows.excel.common.util
{
  public static class CRCUtils
  {
    /// <summary>
    /// Lookup table for the reflected CRC-32 polynomial, one entry per byte value.
    /// </summary>
    private static UInt32 []s_polynomialTable;

    static CRCUtils()
    {
      s_polynomialTable = new UInt32[256];
      // Reflected form of the standard CRC-32 polynomial, processed least significant bit first.
      UInt32 polynomial = 0xEDB88320;

      for ( UInt32 byteNum = 0; byteNum < 256; byteNum++) 
      {        
        UInt32 crc = byteNum;

        for (UInt32 bit = 8; bit > 0; bit--) 
        {
          if ((crc & 1) == 1)
          {
             crc = (crc >> 1) ^ polynomial; 
          }
          else
          {
            crc = crc >> 1 ;
          }
        }
        s_polynomialTable[byteNum] = crc; 
      }
    }



    /// <summary>
    /// Starts at all ones and inverts at the end, per standard CRC-32; an empty array gives 0.
    /// </summary>
    public static UInt32 CreateCrc32(Byte[] bytes)
    {
      UInt32 crc = uint.MaxValue;
      for (int i = 0, len = bytes.Length; i < len; i++)
      {
        // Low byte of the running CRC xored with the input byte indexes the table; the rest shifts
        // down by 8.
        crc = (crc >> 8) ^ s_polynomialTable[(bytes[i]) ^ (crc & 0xff)];
      }
      return ~crc;

    }
    ///<summary>
    /// the CRC is a unsigned checksum value, as documented by the W3C; a UTF-8 byte array 
    /// is generated from the input text before the CRC is calculated.
    ///</summary>
    public static UInt32 CreateCrc32(String input)
    {      
      return CreateCrc32(EncodingUtils.GetUTF8Bytes(input));
    }

  }
}
