namespace oracle.adf.client.windows.excel.common.util
{
  using System;
  using System.Collections.Generic;
  using System.Text;
  using oracle.adf.client.windows.common.logging;
  using oracle.adf.client.windows.excel.common;
  using oracle.adf.client.windows.excel.om.api;

  /// <summary>
  /// Useful static methods for manipulating Excel worksheet.
  /// </summary>
  public static class TempExcelUtils
  {
    /// <summary>
    /// Maximum number of characters a single cell can hold (32767).
    /// </summary>
    private const int MaxCellValueSize = 0x7FFF; // 32767

    private static string ExcelCellStringValue( string value )
    {
      // A leading apostrophe makes the cell keep the text literally rather than parse it as a
      // number or formula. For example, "=A1" is stored as text. Null and empty values pass
      // through unchanged so the cell is cleared.
      return !String.IsNullOrEmpty( value ) ? "'" + value : value;
    }

    private static object[] Get1dRange( om.api.ExcelRange range, bool asValue )
    {
      if ( range == null )
      {
        throw new ArgumentNullException( "range" );
      }
      object[] resultVals = null;
      object rVals = null;
      if ( asValue )
      {
        rVals = range.Value2;
      }
      else
      {
        // Some cells may have malformed formulas, which may throw..
        // In that case, fall back to getting the raw value.
        try
        {
          // Reading Formula can throw on malformed cells. The failure is logged and a null entry
          // is returned instead.
          rVals = range.Formula;
        }
        catch ( Exception e )
        {
          rVals = null;
          Logger.CommonLogger.LogVerbose( e,
                                          "unable to get formula, range=" + range.AbsoluteAddress );
        }
      }
      if ( rVals is object[,] )
      {
        object[,] inVals = rVals as object[,];
        // Cell counts along each dimension. A 1x3 row range gives rowCount 1 and columnCount 3, and the
        // result holds 3 values read along row 1.
        int rowCount = inVals.GetUpperBound( 0 ) - inVals.GetLowerBound( 0 ) + 1;
        int columnCount = inVals.GetUpperBound( 1 ) - inVals.GetLowerBound( 1 ) + 1;
        int cellCount = ( columnCount == 1 ) ? rowCount : columnCount;
        resultVals = new object[ cellCount ];
        for ( int j = 1; j <= cellCount; j++ )
        {
          // Indexing starts at 1 because Excel returns 1-based arrays. A column range reads down
          // column 1, a row range reads across row 1.
          resultVals[ j - 1 ] = ( columnCount == 1 ) ? inVals[ j, 1 ] : inVals[ 1, j ];
        }
      }
      else
      {
        // A single cell, or a failed formula read, yields a one-element array.
        resultVals = new object[ 1 ];
        resultVals[ 0 ] = rVals;
      }
      return resultVals;
    }

    /// <summary>
    /// Return 1 dimensional array reference of formulas (converted to object [] type)
    /// </summary>
    /// <param name="range">Range to operate on</param>
    /// <returns>array of objects of the formulas of the range</returns>
    public static object[] Get1dRangeFormulas( om.api.ExcelRange range )
    {
      return Get1dRange( range, false );
    }

    /// <summary>
    /// Static method to return the worksheet name for a cell reference formula
    /// </summary>
    /// <param name="cell">Cell to operate on</param>
    /// <returns>Worksheet name or empty string if unable to parse</returns>
    public static String GetSheetNameFromRangeRefFormula( om.api.ExcelRange cell )
    {
      String rangeRef = cell.GetCellRangeReferenceFormula();
      if ( String.IsNullOrEmpty( rangeRef ) )
        return String.Empty;
      String worksheet;
      String rng;
      ExcelRangeStringUtils.ParseRangeRefFormula( rangeRef, out worksheet, out rng );
      return worksheet;
    }

    /// <summary>
    /// Static method to join text in a range of columns
    /// </summary>
    /// <param name="cellStart">Cell to operate on</param>
    /// <param name="cellCount">Number of columns to join</param>
    /// <returns>Joined string</returns>
    public static String JoinColumns( om.api.ExcelRange cellStart,
                                      int cellCount )
    {
      if ( cellStart == null )
      {
        throw new ArgumentNullException( "cellStart" );
      }
      if ( cellCount < 1 )
      {
        throw new ArgumentOutOfRangeException( "cellCount", "cellCount must be > 0" );
      }
      int cellRow = cellStart.SheetRow;
      int cellCol = cellStart.SheetColumn;
      ExcelWorksheet worksheet = cellStart.Worksheet;
      // One row spanning cellCount columns. A start at column 5 with count 3 covers columns 5 to
      // 7.
      om.api.ExcelRange range = worksheet.GetRange( cellRow, cellCol, cellRow, cellCol + cellCount - 1 );
      StringBuilder data = new StringBuilder();
      object[] cellVals = Get1dRange( range, true );
      int offset = 0;
      foreach ( object cellVal in cellVals )
      {
        // Empty cells add nothing to the joined text.
        if ( cellVal != null )
        {
          if ( cellVal is string )
          {
            data.Append( cellVal as string );
          }
          else
          {
            // offset tracks the column of the current value so the error names the exact cell.
            throw new ArgumentException( String.Format( "found non-string value in worksheet: {0} at {1},{2}: {3}",
                                                         worksheet.Name,
                                                         cellRow,
                                                         cellCol + offset,
                                                         cellVal ) );
          }
        }
        ++offset;
      }
      return data.ToString();
    }

    /// <summary>
    /// Static method to join string in a range of cells
    /// </summary>
    /// <param name="cellData">Cell to operate on</param>
    /// <returns>Joined string</returns>
    public static String JoinString( om.api.ExcelRange cellData )
    {
      if ( cellData == null )
      {
        return null;
      }
      om.api.ExcelRange curCell = cellData;
      StringBuilder data = new StringBuilder();
      Object val;
      // Reading stops at the first empty cell. SplitString writes an empty cell after multi-cell
      // data to mark the end.
      while ( ( val = curCell.Value2 ) != null )
      {
        data.Append( val );
        curCell = curCell.GetOffset( 0, 1 );
      }
      return data.ToString();
    }

    /// <summary>
    /// Static method to set the specified value with a 1 dimensional range beginning with a first cell object, specified as a column major range.
    /// </summary>
    /// <param name="cellStart">Cell to operate on</param>
    /// <param name="values">Column major array of values</param>
    public static void Set1dColRange( om.api.ExcelRange cellStart,
                                      Object[] values )
    {
      if ( cellStart == null )
      {
        throw new ArgumentNullException( "cellStart" );
      }
      if ( values == null )
      {
        throw new ArgumentNullException( "values" );
      }
      om.api.ExcelRange currCell = cellStart;
      int numVals = values.Length;
      int maxIdx = numVals - 1;
      for ( int idx = 0; idx < numVals; idx++ )
      {
        Object val = values[ idx ];
        if ( val is String )
        {
          currCell.Value2 = ExcelCellStringValue( val as String );
        }
        else
        {
          currCell.Value2 = val;
        }
        // No move past the last value, so the cursor never advances beyond the cells actually
        // written.
        if ( idx < maxIdx )
        {
          currCell = currCell.GetOffset( 0, 1 );
        }
      }
    }

    /// <summary>
    /// Split operation to break a string into a set of cells. A set of cells will be constructed in a row major order, e.g., if the Cell(row,col) passed in is Cell(5,7), then the first token of value would occupy Cell(5,7), the second Cell(5,8), etc.
    /// </summary>
    /// <param name="value">String to convert.</param>
    /// <param name="cellData">Cell start.</param>
    /// <param name="cbSplit">Size to split the cell.  Maximum size is 32767-1.</param>
    /// <returns>Number of cells occupied after the string has been split.</returns>
    public static int SplitString( String value,
                                   om.api.ExcelRange cellData,
                                   int cbSplit )
    {
      if ( value == null )
      {
        throw new ArgumentNullException( "value" );
      }
      if ( cellData == null )
      {
        throw new ArgumentNullException( "cellData" );
      }
      if ( cbSplit > MaxCellValueSize )
      {
        throw new ArgumentOutOfRangeException( "cbSplit", cbSplit, "cannot exceed: " + MaxCellValueSize );
      }
      if ( cbSplit < 1 )
      {
        throw new ArgumentOutOfRangeException( "cbSplit", cbSplit, "must be > 0" );
      }
      // One character is reserved for the apostrophe prefix, so a chunk of 32766 plus the prefix
      // fits the 32767 limit.
      if ( cbSplit == MaxCellValueSize )
      {
        // begins escaped quote.  Used for exact input.
        cbSplit = MaxCellValueSize - 1;
      }

      // Ceiling division. A length of 70000 with cbSplit 32766 gives 2 full chunks plus a
      // remainder of 6468, so 3 cells.
      int numCells = value.Length / cbSplit;
      if ( ( value.Length % cbSplit ) > 0 )
      {
        numCells++;
      }
      // A single-cell value is also followed by a cleared terminator cell.
      if ( numCells == 1 )
      {
        cellData.Value2 = ExcelCellStringValue( value );
        cellData.GetOffset( 0, 1 ).Value2 = null;
        return numCells;
      }
      int i = 0;
      --numCells;
      om.api.ExcelRange currCell = cellData;
      for ( ; i < numCells; ++i )
      {
        // Every chunk except the last is exactly cbSplit characters, written left to right along
        // the row.
        currCell.Value2 = ExcelCellStringValue( value.Substring( i * cbSplit,
                                                                         cbSplit ) );
        currCell = currCell.GetOffset( 0, 1 );
      }
      // The final chunk takes whatever remains, from 1 to cbSplit characters.
      currCell.Value2 = ExcelCellStringValue( value.Substring( i * cbSplit ) );
      currCell = currCell.GetOffset( 0,
                                     1 );
      // Ensure terminator.
      currCell.Value2 = null;
      // The returned count includes the last data cell but not the cleared terminator cell.
      ++numCells;
      return numCells;
    }

    /// <summary>
    /// This function takes in a string and keeps dividing it into multiple chunks depending on the reading cell limit for excel i.e. 32767.
    /// So it expects a string which can be huge and it will keep on dividing it into smaller data which fits into the limit of the excel.
    /// This way the large string can be stored in a single cell itself without overwriting other cells with the stored information.
    /// </summary>
    /// <param name="value">The string value that needs to be split and stored into different worksheets.</param>
    /// <param name="cbSplit">The sie of each small chunk, this maximum value can only be 32767 as per excel limitation.</param>
    /// <returns>Returns an array of small strings.</returns>
    public static String[] SplitStringForCells(String value, int cbSplit)
    {
        if(cbSplit > MaxCellValueSize)
        {
            throw new ArgumentOutOfRangeException("cbSplit", cbSplit, "cannot exceed: " + MaxCellValueSize);
        }
        if(cbSplit < 1)
        {
            throw new ArgumentOutOfRangeException("cbSplit", cbSplit, "must be > 0");
        }
        if(value == null)
        {
            value = string.Empty;
        }
        // Same reservation as in SplitString: chunks are capped at 32766 characters to leave room
        // for the apostrophe.
        if(cbSplit >= MaxCellValueSize)
        {
            // begins escaped quote.  Used for exact input.
            cbSplit = MaxCellValueSize - 1;
        }
        
        int strLength = value.Length;
        
        //initially divide the value by cbSplit to make it the first chunk.
        int numChunks = strLength / cbSplit;
       
        //divide the remaining data as well into smaller chunks by incrementing the numChunks by 1.
        if(numChunks == 0 || (strLength % cbSplit) > 0)
        {
            // An empty or null value still produces one chunk, holding the empty string.
            numChunks++;
        }
        
        //create an array of sized numChunks.
        String[] Chunks = new String[numChunks];
        
        if(numChunks == 1)
        {
            // A short value is returned whole as the only element.
            Chunks[0] = value;
            return Chunks;
        }
        int i = 0;
        --numChunks;
        for(; i < numChunks; ++i)
        {
            Chunks[i] = value.Substring(i * cbSplit, cbSplit);
        }
        // The last element holds the remainder. With a length of 70000 and cbSplit 32766, the
        // chunk lengths are 32766, 32766 and 6468.
        Chunks[i] = value.Substring(i * cbSplit);
        return Chunks;
    }
    
    /// <summary>
    /// Compares two footprints, a footprint is a list of values, if the values are equal the footprints are considered to be the same.
    /// </summary>
    /// <param name="footprint1">The first footprint that needs to be compared.</param>
    /// <param name="footprint2">The second footprint that needs to be compared..</param>
    /// <returns>Returns true if both the footprints are equal, false otherwise.</returns>
    public static bool AreFootprintsEqual(List<String> footprint1, List<String> footprint2)
    {
      if(footprint1 == null || footprint2 == null)
      {
        // Two null lists count as equal. A single null list does not.
        return footprint1 == null && footprint2 == null;
      }
      // Comparison is positional, so lists with the same values in a different order are not
      // equal.
      if(footprint1.Count != footprint2.Count)
      {
        return false;
      }
      int count = footprint1.Count;
      for(int i = 0; i < count; i++)
      {
        String str1 = footprint1[i];
        String str2 = footprint2[i];                          
        
        //If any column is empty in footprint1 but not empty in footprint2 return false.
        if(String.IsNullOrEmpty(str1) && !String.IsNullOrEmpty(str2))
        {
          // Null and empty are not treated as interchangeable here. Equality is also ordinal and
          // case-sensitive.
          return false;
        }
        
        //If any of column is not equal in footprint2 return false.
        if(!String.Equals(str1, str2))
        {
          return false;
        }
      }
      
      //If everything matches return true.
      return true;
    }
  }
}
