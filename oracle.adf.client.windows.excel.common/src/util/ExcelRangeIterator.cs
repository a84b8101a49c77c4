/*
 * Reads or writes a multi-area Excel range one logical row at a time, presenting all of its areas
 * as a single grid of rows and columns. InitAreaInfo runs once from the constructor and splits the
 * areas into column areas, which must all start on the origin row, and row areas, which must all
 * start at the origin column; it also builds per-column lookup arrays. Moving the current row,
 * through CurrentRowIndex or CurrentSheetRowIndex, walks across row areas and resets cached
 * per-area data. Reads pull Value2 for blocks of up to the row buffer size. Writes are buffered
 * per sheet row and only reach the sheet when Flush runs, either when called or when the row count
 * or character budget is exceeded.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Excel = Microsoft.Office.Interop.Excel;

namespace oracle.adf.client.windows.excel.common.util
{   
    public class ExcelRangeIterator
    {
        /// <summary>
        /// Threshold on the running count of buffered characters; once it is exceeded, the next
        /// write to a new row flushes the buffer first.
        /// </summary>
        const System.Int64  MaxWriteBytes       = 2097152;
        const int           DefaultMaxRows      = 200;
        /// <summary>
        /// Strings longer than this are cut to this many characters before they are written.
        /// </summary>
        public const int    MaxCellValueSize    = 32768;
        /// <summary>
        /// Strings longer than this are not put into the block arrays; they are written one cell at
        /// a time by reference during Flush.
        /// </summary>
        const int           Max2dSetCellValueSize  = 911;
        public enum RangeAccess
        {
            ReadOnly    = 0,
            WriteOnly   = 1
        };
        RangeAccess                 m_access;
        Excel.Range                 m_range;
        /// <summary>
        /// True when the second area sits in the first area's column, so areas are listed down one
        /// column area before moving to the next; false when they are listed across the origin row
        /// first, or when there is only one area.
        /// </summary>
        bool                        m_areasByRow;
        Excel.Worksheet             m_sheet;
        Excel.Areas                 m_areas;
        int                         m_originSheetRow;
        int                         m_originSheetCol;
        int                         m_cRows;
        int                         m_cCols;
        int                         m_iCurrentRow;

        int                         m_cAreas;
        int                         m_cRowAreas;
        int                         m_cColAreas;
        
        List<Excel.Range>           m_rowColAreas;
        /// <summary>
        /// One Value2 result per column area, covering up to m_maxRows rows that start at
        /// m_subAreaRowOffset within the current row area.
        /// </summary>
        List<object>                m_readData;
        int                         m_rowColSheetRow;
        int                         m_maxRows;
        int                         m_subAreaRowOffset;

        /// <summary>
        /// Per logical column: the index of its column area, its offset inside that area and its
        /// sheet column. The m_colArea arrays hold one entry per column area.
        /// </summary>
        int[]                       m_columnAreaOffset;
        int[]                       m_columnAreaColumnOffset;
        int[]                       m_columnSheetIndex;
        int[]                       m_colAreaColumnCount;
        int[]                       m_colAreaSheetColumn;

        /// <summary>
        /// Lazily filled per-row-area caches; 0 means not loaded yet, which is safe because Excel
        /// sheet rows and row counts start at 1.
        /// </summary>
        int[]                       m_rowAreaRowCount;
        int[]                       m_rowAreaSheetRow;
        int                         m_iCurrentRowArea; 
        int                         m_iCurrentRowAreaRow;
        int                         m_cCurrentRowAreaRows;
        
        /// <summary>
        /// Parallel lists of cell references and values for long strings, written during Flush
        /// after the block writes.
        /// </summary>
        List<string>                m_largeCellValues;
        List<string>                m_largeCellReferences;
        /// <summary>
        /// Buffered sheet rows kept in sorted order. Only the keys are used; their positions match
        /// the entries of each list in m_writeData.
        /// </summary>
        SortedList<int, object>     m_writeRows;
        /// <summary>
        /// One list per column area, with one entry per buffered row: the value itself for a
        /// one-column area, or an object[] holding one slot per column.
        /// </summary>
        List<List<object>>          m_writeData;
        /// <summary>
        /// Cache for the row last written, so repeated column writes in the same sheet row skip the
        /// lookup; 0 means no row is cached.
        /// </summary>
        int                         m_writeDataRowOffset;
        int                         m_writeDataSheetRow;
        long                        m_writeDataBytes;

        private ExcelRangeIterator()
        {
        }

        public ExcelRangeIterator( Excel.Range range, RangeAccess access, int rowBufferSize )
        {
            // A buffer size below 1 is raised to 1, so each read block and write batch holds at
            // least one row.
            m_maxRows = rowBufferSize < 1 ? 1 : rowBufferSize;

            m_sheet = range.Worksheet;
            m_range = range;
            m_areas = range.Areas;
            m_access= access;

            InitAreaInfo( );
        }
        public ExcelRangeIterator( Excel.Range range, RangeAccess access ) : this( range, access, DefaultMaxRows )
        {
        }

        public int CountColumns
        {
            get
            {
                return m_cCols;
            }
        }
        public int CountRows
        {
            get
            {
                if ( m_cRows == 0 )
                {
                    // Computed lazily from the total cell count, e.g. areas A1:B10 and D1:D10 give
                    // 30 cells / 3 columns = 10 rows. A result of 0 is recomputed on each call.
                    m_cRows = m_range.Count / this.CountColumns;
                }
                return m_cRows;
            }
        }
        public int CurrentRowIndex
        {
            set
            {
                if ( value == m_iCurrentRow )
                {
                    return;
                }
                // Forward move: whole row areas are consumed first, then the remainder becomes an
                // offset in the final area. With row areas of 5 and 3 rows, going from row 0 to
                // row 6 gives delta 6, which is at least 5, so delta becomes 1 in area 1, giving
                // offset 1.
                if ( value > m_iCurrentRow )
                {
                    int rowDelta = value - m_iCurrentRow;
                
                    while ( true )
                    {
                        int remainingInRowArea = this.CountCurrentRowAreaRows - this.CurrentRowAreaRowOffset;
                        if ( rowDelta < remainingInRowArea )
                        {
                            break;
                        }
                        rowDelta -= remainingInRowArea;
                        // Changing the area resets the row offset and the cached data. Stepping
                        // past the last row area, or before the first, fails when the cached row
                        // arrays are indexed.
                        this.CurrentRowArea++;              // Will automatically setup more row area data
                        this.CurrentRowAreaRowOffset = 0;   // Offset from first row of row area
                    }
                    // The rest of the difference (if any) is just in the same row area
                    if ( rowDelta > 0 )
                    {
                        this.CurrentRowAreaRowOffset += rowDelta;
                    }
                }
                else
                {
                    // Backward move: leaving an area costs offset + 1 rows and lands on the last
                    // row of the previous area. From area 1 offset 1 (row 6) to row 2: delta 4,
                    // minus 2 gives 2, which lands on area 0 offset 4, then subtracting 2 gives
                    // offset 2.
                    int rowDelta = m_iCurrentRow - value;
                
                    while ( true )
                    {
                        int remainingInRowArea = this.CurrentRowAreaRowOffset + 1;
                        if ( rowDelta < remainingInRowArea )
                        {
                            break;
                        }
                        rowDelta -= remainingInRowArea;
                        this.CurrentRowArea--;              // Will automatically setup more row area data
                        // Evaluated after the area change, so the row count is that of the newly
                        // selected area.
                        this.CurrentRowAreaRowOffset = this.CountCurrentRowAreaRows - 1;   // Offset from first row of row area
                    }
                    // The rest of the difference (if any) is just in the same row area
                    if ( rowDelta > 0 )
                    {
                        this.CurrentRowAreaRowOffset -= rowDelta;
                    }
                }
                m_iCurrentRow = value;
            }
            get
            {
                return m_iCurrentRow;
            }
        }
        public int CurrentSheetRowIndex
        {
            set
            {
                int current = this.CurrentSheetRowIndex;
                if ( value == current )
                {
                    return;
                }
                if ( value > current )
                {
                    // Jumps whole row areas until the target falls at or before the current area's
                    // last sheet row. A target in a gap lands on the next area's first row: with
                    // areas at rows 1-5 and 10-12, a target of 7 ends on row 10 because the
                    // remaining delta is negative.
                    while ( true )
                    {
                        int rowAreaLastRow = this.CurrentRowAreaSheetRow + ( this.CountCurrentRowAreaRows - 1 );
                        if ( value <= rowAreaLastRow )
                        {
                            break;
                        }
                        this.CurrentRowIndex +=  this.CountCurrentRowAreaRows - this.CurrentRowAreaRowOffset;
                    }
                    int rowDelta = value - this.CurrentSheetRowIndex;
                    if ( rowDelta > 0 )
                    {
                        this.CurrentRowIndex += rowDelta;
                    }
                }
                else
                {
                    // Jumps back to the previous area's last row until the target is at or after
                    // the area's first sheet row. A target in a gap lands on the previous area's
                    // last row: going from row 11 to 7 ends on row 5.
                    while ( true )
                    {
                        int rowAreaFirstRow = this.CurrentRowAreaSheetRow;
                        if ( value >= rowAreaFirstRow )
                        {
                            break;
                        }
                        this.CurrentRowIndex -= this.CurrentRowAreaRowOffset + 1;
                    }
                    int rowDelta = this.CurrentSheetRowIndex - value;
                    if ( rowDelta > 0 )
                    {
                        this.CurrentRowIndex -= rowDelta;
                    }
                }
            }
            get
            {
                return this.CurrentRowAreaSheetRow + this.CurrentRowAreaRowOffset;
            }
        }
        public void Flush()
        {
            try
            {
                if ( m_writeRows != null )
                {
                    int cWrite = m_writeRows.Count;
                
                    // Buffered rows are split into runs of consecutive sheet rows, and each run is
                    // written as one block.
                    if ( cWrite == 1 )
                    {
                        this.FlushContiguousRows( 0, 1 );
                    }
                    else if ( cWrite > 1 )
                    {
                        int start = m_writeRows.Keys[0];
                        int end = m_writeRows.Keys[cWrite-1];
                
                        // If the first and last keys are exactly cWrite - 1 apart, the sorted keys
                        // are consecutive and a single block suffices.
                        if ( start + (cWrite-1) == end )
                        {
                            this.FlushContiguousRows( 0, cWrite );
                        }
                        else
                        {
                            int prev = start;
                            int iRow = 0;
                            // Closes a run at each gap. Keys 3,4,5,9,10 give
                            // FlushContiguousRows(0,3) here and FlushContiguousRows(3,2) after the
                            // loop.
                            for ( int i=1; i<cWrite; i++ )
                            {
                                int cur = m_writeRows.Keys[i];
                                if ( cur - 1 != prev )
                                {
                                    this.FlushContiguousRows( iRow, i - iRow );
                                    iRow = i;
                                }
                                prev = cur;
                            }
                            this.FlushContiguousRows( iRow, cWrite - iRow );
                        }
                    }
                }
                // Long values are written after the blocks, so a block whose slot for the same
                // cell is still null can't overwrite them.
                if ( m_largeCellReferences != null )
                {
                    for ( int iCell=0; iCell<m_largeCellReferences.Count; iCell++ )
                    {
                        // Can't call Worksheet.Range via pointer reference; must use IAPP version
                        Excel.Range range = ( (Excel._Worksheet) m_sheet ).get_Range( m_largeCellReferences[iCell] );
                        range.Value2 = m_largeCellValues[iCell];
                        DisposeExcelRange( range );
                    }
                }
            }
            finally
            {
                // The buffers are cleared even when a write throws, so buffered data is dropped
                // rather than retried.
                m_writeRows = null;
                m_writeData = null;
                m_writeDataRowOffset = 0;
                m_writeDataSheetRow = 0;
                m_largeCellReferences = null;
                m_largeCellValues = null;
                m_writeDataBytes = 0;
            }
        }

        public object GetColumnValue( int iColumn )
        {
            if ( m_access == RangeAccess.WriteOnly )
            {
                return null;
            }
            List<object> rowColData = this.CurrentRowColData;
            if ( rowColData == null )
            {
                return null;
            }
            // Value2 of a multi-cell range comes back as a two-dimensional array, while a single
            // cell gives a plain value, which is returned as is.
            int iArea = m_columnAreaOffset[iColumn];
            
            object rowData = rowColData[iArea];
            if ( rowData == null )
            {
                return null;
            }
            object[,] values = rowData as object[,];
            if ( values == null )
            {
                return rowData;
            }
            // The array bounds are read rather than assumed. The row index is relative to the
            // start of the cached block, not the start of the row area.
            int iCol = values.GetLowerBound(1) + m_columnAreaColumnOffset[iColumn];
            int iRow = values.GetLowerBound(0) + (this.CurrentRowAreaRowOffset - m_subAreaRowOffset);
            return values[iRow,iCol];
        }
        public int GetColumnSheetIndex( int iColumn )
        {
            return m_columnSheetIndex[iColumn];
        }
        public void SetColumnValue( int iColumn, string value )
        {
            if ( m_access == RangeAccess.ReadOnly )
            {
                return;
            }
            // Writes always target the sheet row the iterator is currently positioned on.
            int sheetRow = this.CurrentSheetRowIndex;
            int cbValue = 0;
            if ( value != null )
            {
                // The code below has a very rudimentary understanding of the number of bytes in a string.
                // Hopefully the code is always slightly too sensitive to write limits, rather than too lax.
                cbValue = value.Length;
                // Character count serves as the size measure; null counts as 0 and goes through
                // the block path.
                if ( cbValue > Max2dSetCellValueSize )
                {
                    this.SetLargeColumnValue( sheetRow, iColumn, value, cbValue );
                    return;
                }
            }
            this.SetSmallColumnValue( sheetRow, iColumn, value, cbValue );
        }
        #region Private methods
        
        private int CurrentRowArea
        {
            set
            {
                // Switching areas drops cached ranges, read data, the row offset and the row
                // count, so they are reloaded for the new area.
                if ( value == m_iCurrentRowArea )
                {
                    return;
                }
                bool incrementing = value > m_iCurrentRowArea;
                int currentRow = this.CurrentRowAreaSheetRow;
                m_iCurrentRowArea = value;
                this.DisposeRowAreaData( );
                
                // Row areas must increase in sheet row along with their index; a move that lands
                // on an earlier or later sheet row than expected raises InvalidRangeException.
                if ( incrementing && this.CurrentRowAreaSheetRow < currentRow || !incrementing && this.CurrentRowAreaSheetRow > currentRow )
                {
                    throw new InvalidRangeException( "Invalid worksheet row index" );
                }
            }
            get
            {
                return m_iCurrentRowArea;
            }
        }
        private int CurrentRowAreaSheetRow
        {
            get
            {
                if ( m_rowColSheetRow == 0 )
                {
                    m_rowColSheetRow = this.GetRowAreaSheetRow( this.CurrentRowArea );
                }
                return m_rowColSheetRow;
            }
        }
        private int CurrentRowAreaRowOffset
        {
            set
            {
                if ( m_iCurrentRowAreaRow == value )
                {
                    return;
                }
                // The equality test runs first, so an unchanged value skips the bounds check.
                // Valid offsets are 0 to row count - 1.
                if ( value < 0 )
                {
                    throw new IndexOutOfRangeException( "CurrentRowAreaRowIndex < 0: " + value.ToString() );
                }
                if ( value >= this.CountCurrentRowAreaRows )
                {
                    throw new IndexOutOfRangeException( "CurrentRowAreaRowIndex > " + this.CountCurrentRowAreaRows.ToString() + ": " + value.ToString() );
                }
                m_iCurrentRowAreaRow = value;
            }
            get
            {
                return m_iCurrentRowAreaRow;
            }
        }
        private List<object> CurrentRowColData
        {
            get
            {
                if ( m_readData != null )
                {
                    // The cached block is reused while the offset stays within
                    // [m_subAreaRowOffset, m_subAreaRowOffset + m_maxRows); otherwise the block is
                    // reloaded starting at the current offset.
                    if ( this.CurrentRowAreaRowOffset < m_subAreaRowOffset || this.CurrentRowAreaRowOffset - m_subAreaRowOffset >= m_maxRows  )
                    {
                        m_readData = null;
                        m_subAreaRowOffset = this.CurrentRowAreaRowOffset;
                    }
                    else
                    {
                        return m_readData;
                    }
                }
                m_subAreaRowOffset = this.CurrentRowAreaRowOffset;
                m_readData = new List<object>( m_cColAreas );
                for ( int iColArea=0; iColArea<m_cColAreas; iColArea++ )
                {
                    // Example: an area of 500 rows with a buffer of 200 at offset 250 reads 200
                    // rows, covering relative rows 250 to 449.
                    int cSubAreaRows = this.CountCurrentRowAreaRows - m_subAreaRowOffset;
                    if ( cSubAreaRows > m_maxRows )
                    {
                        cSubAreaRows = m_maxRows;
                    }
                    object value;
                    
                    // When the block spans the whole row area, the area Range already held is read
                    // directly instead of building a sub-range.
                    if ( m_subAreaRowOffset == 0 && cSubAreaRows == this.CountCurrentRowAreaRows )
                    {
                        Excel.Range cell = this.CurrentRowColAreas[iColArea];
                        value = cell.Value2;
                    }
                    else
                    {
                        Excel.Range subArea = GetSubsetOfRowsFromRowColArea( iColArea, cSubAreaRows );
                        value = subArea.Value2;
                        DisposeExcelRange( subArea );
                    }
                    m_readData.Add( value );
                }
                return m_readData;
            }
        }
        private List<Excel.Range> CurrentRowColAreas
        {
            get
            {
                InitRowColAreas( );
                return m_rowColAreas;
            }
        }
        private int CountCurrentRowAreaRows
        {
            get
            {
                if ( m_cCurrentRowAreaRows == 0 )
                {
                    m_cCurrentRowAreaRows = this.GetRowAreaRowCount( this.CurrentRowArea );
                }
                return m_cCurrentRowAreaRows;
            }
        }
        private List<List<object>> WriteData
        {
            get
            {
                // Created on first write; Flush sets it back to null, so the next write recreates
                // it.
                if ( m_writeData == null )
                {
                    m_writeData = new List<List<object>>( m_maxRows );
                    for ( int i=0; i<m_cColAreas; i++ )
                    {
                        m_writeData.Add( new List<object>( m_cColAreas ) );
                    }
                }
                return m_writeData;
            }
        }
        private SortedList<int, object> WriteRows
        {
            get
            {
                if ( m_writeRows == null )
                {
                    m_writeRows = new SortedList<int, object>( );
                }
                return m_writeRows;
            }
        }
        /// <summary>
        /// Inserts an empty slot at the new row's sorted position in every column area, keeping
        /// each list aligned with the keys of m_writeRows.
        /// </summary>
        private void AddWriteRow( int offset )
        {
            List<List<object>> writeData = this.WriteData;
            for ( int iColArea=0; iColArea<m_cColAreas; iColArea++ )
            {
                int cColumns = m_colAreaColumnCount[iColArea];
                List<object> areaData = writeData[iColArea];
                if ( cColumns == 1 )
                {
                    areaData.Insert( offset, null );
                }
                else
                {
                    areaData.Insert( offset, new object[cColumns] );
                }
            }
        }
        private void AppendColumnAreaInfo( Excel.Range area, List<int> colAreaColumnCount, List<int> colAreaSheetIndex, List<int> columnAreaOffset, List<int> columnAreaColumnOffset, List<int> columnSheetIndex )
        {
            // Each column area adds one entry per column. Area C5:E9 added as column area 1
            // appends area offsets 1,1,1, column offsets 0,1,2 and sheet columns 3,4,5.
            int cColumns = area.Columns.Count;
            m_cCols += cColumns;
            int columnSheetIndex0 = area.Column;
            
            // Every column area must begin on the same sheet row as the first area.
            if ( area.Row != m_originSheetRow )
            {
                throw new InvalidRangeException( "Current area row != first area row" );
            }
            colAreaSheetIndex.Add( columnSheetIndex0 );
            colAreaColumnCount.Add( cColumns );
            for ( int iCol=0; iCol<cColumns; iCol++ )
            {
                columnAreaOffset.Add( m_cColAreas );
                columnAreaColumnOffset.Add( iCol );
                columnSheetIndex.Add( columnSheetIndex0++ );
            }
            m_cColAreas++;
        }
        private void DetermineRowAreaCount( )
        {
            // Counts how many leading areas share the first area's column; that count is the
            // number of row areas.
            int col0 = m_areas[1].Column;
            int colLast = m_areas[m_cAreas].Column;
            int iRowAreaFirst;
            int iRowAreaNext;
            int col;
            int rangeLength;

            // When the first and last areas share a column there is only one column area, so every
            // area is a row area.
            if ( col0 == colLast )
            {
                m_cRowAreas = m_cAreas;
                return;
            }
            if ( m_cAreas % 2 > 0 )
            {
                throw new InvalidRangeException( "Invalid count of areas in range" );
            }
            if ( colLast < col0 )
            {
                throw new InvalidRangeException( "Last area column < first area column" );
            }
            iRowAreaFirst = 1;
            rangeLength = m_cAreas / 2;
            col = 0;
            // Steps forward by rangeLength while the probed area still has the first column, and
            // halves the step when it doesn't. Columns A,A,A,C,C,C: the probe at index 4 is C, so
            // the step drops to 1; probes at 2 and 3 are A; the probe at 4 is C with step 1, so
            // the result is 3.
            while ( true )
            {        
                iRowAreaNext = iRowAreaFirst + rangeLength;
                col = m_areas[iRowAreaNext].Column;
                if ( col < col0 )
                {
                    throw new InvalidRangeException( "Current area column < first area column" );
                }
                else if ( col == col0 )
                {
                    iRowAreaFirst = iRowAreaNext;
                }
                else if ( rangeLength > 1 )
                {
                    rangeLength /= 2;
                }
                else
                {
                    break;
                }
            }
            m_cRowAreas = iRowAreaFirst;
        }
        private void DisposeExcelRange( Excel.Range range )
        {
            // The range is disposed only when the object implements IDisposable; otherwise nothing
            // happens.
            IDisposable disposable = range as IDisposable;
            if ( disposable != null )
            {
                disposable.Dispose( );
            }
        }
        /// <summary>
        /// Resets all per-row-area caches to their unloaded state (null or 0), so the next access
        /// reloads them for the current area.
        /// </summary>
        private void DisposeRowAreaData( )
        {
            if ( m_rowColAreas != null )
            {
                foreach ( Excel.Range r in m_rowColAreas )
                {
                    this.DisposeExcelRange( r );
                }
                m_rowColAreas = null;
            }
            m_readData = null;
            m_subAreaRowOffset = 0;
            m_rowColSheetRow = 0;
            m_iCurrentRowAreaRow = 0;
            m_cCurrentRowAreaRows = 0;
        }
        private void FlushContiguousRows( int rowOffset, int cRows )
        {
            // rowOffset indexes the sorted keys and the write lists together; its key is the run's
            // first sheet row.
            int targetSheetRow = m_writeRows.Keys[rowOffset];
        
            for ( int iColArea=0; iColArea<m_cColAreas; iColArea++ )
            {
                List<object> colAreaData = m_writeData[iColArea];
                int cColumns = m_colAreaColumnCount[iColArea];
                int targetSheetColumn = m_colAreaSheetColumn[iColArea];

                // A single row in a single column is written to one cell without building an
                // array.
                if ( cRows == 1 && cColumns == 1 )
                {
                    Excel.Range range = ExcelOMUtils.GetWorksheetCell( m_sheet, targetSheetRow, targetSheetColumn );
                    range.Value2 = colAreaData[rowOffset];
                    DisposeExcelRange( range );
                }
                else
                {
                    // Copies the run into a rows by columns array. A run of 3 rows starting at
                    // sheet row 10, in an area starting at column 4 with 2 columns, targets rows
                    // 10-12 and columns 4-5.
                    object[,] rowData = new object[cRows,cColumns];
                    for ( int row=0; row<cRows; row++ )
                    {
                        if ( cColumns == 1 )
                        {
                            rowData[row,0] = colAreaData[rowOffset+row];
                        }
                        else
                        {
                            object[] columnData = colAreaData[rowOffset+row] as object[];
                            for ( int column=0; column<cColumns; column++ )
                            {
                                rowData[row,column] = columnData[column];
                            }
                        }
                    }
                    int target2SheetColumn = targetSheetColumn + cColumns - 1;
                    int target2SheetRow = targetSheetRow + cRows - 1;

                    Excel.Range range = ExcelOMUtils.GetWorksheetRange( m_sheet, targetSheetRow, targetSheetColumn, target2SheetRow, target2SheetColumn );
                    range.Value2 = rowData;
                    DisposeExcelRange( range );
                }
            }
        }
        private int GetRowAreaRowCount( int iRowArea )
        {
            // 0 marks an entry that isn't loaded; it is filled from the area on first use.
            int value = m_rowAreaRowCount[iRowArea];
            if ( value != 0 )
            {
                return value;
            }
            this.InitRowAreaInfo( iRowArea );
            return m_rowAreaRowCount[iRowArea];
        }
        private int GetRowAreaSheetRow( int iRowArea )
        {
            int value = m_rowAreaSheetRow[iRowArea];
            if ( value != 0 )
            {
                return value;
            }
            this.InitRowAreaInfo( iRowArea );
            return m_rowAreaSheetRow[iRowArea];
        }
        private Excel.Range GetSubsetOfRowsFromRowColArea( int iColArea, int cRowAreaRows )
        {
            // Sheet rows start at the cached block's offset within the current row area and span
            // cRowAreaRows rows, across the columns of the column area.
            int sheetFirstRow = this.CurrentRowAreaSheetRow + m_subAreaRowOffset;
            int sheetFirstColumn = m_colAreaSheetColumn[iColArea];
            int sheetLastRow = sheetFirstRow + cRowAreaRows - 1;
            int sheetLastColumn = sheetFirstColumn + m_colAreaColumnCount[iColArea] - 1;

            return ExcelOMUtils.GetWorksheetRange( m_sheet, sheetFirstRow, sheetFirstColumn, sheetLastRow, sheetLastColumn );
        }
        private void InitAreaInfo( )
        {
            m_cAreas = m_areas.Count;
            // With no areas, the lookup arrays stay null.
            if ( m_cAreas == 0 )
            {
                return;
            }
            List<int> colAreaColumnCount    = new List<int>( );
            List<int> colAreaSheetIndex     = new List<int>( );
            List<int> columnAreaOffset      = new List<int>( );
            List<int> columnAreaColumnOffset= new List<int>( );
            List<int> columnSheetIndex      = new List<int>( );

            if ( m_cAreas == 1 )
            {
                m_areasByRow = false;
            }
            for ( int iArea=0; iArea<m_cAreas; iArea++ )
            {
                Excel.Range area = m_areas[1+iArea];

                if ( iArea == 0 )
                {
                    m_originSheetRow = area.Row;
                    m_originSheetCol = area.Column;
                    this.AppendColumnAreaInfo( area, colAreaColumnCount, colAreaSheetIndex, columnAreaOffset, columnAreaColumnOffset, columnSheetIndex );
                }
                else
                {
                    // The second area decides the ordering: sharing the origin row means areas go
                    // across first; sharing the origin column means they go down first.
                    if ( iArea == 1 )
                    {
                        if ( area.Row == m_originSheetRow )
                        {
                            m_areasByRow = false;
                            // Continue in .Row
                        }
                        else if ( area.Column == m_originSheetCol )
                        {
                            m_areasByRow = true;
                            // Scanning stops here; the other column areas are found after the
                            // number of row areas is known.
                            break;
                        }
                        else
                        {
                            throw new InvalidRangeException( "Row/column mismatch for 2nd area in range" );
                        }
                    }
                    else
                    {
                        // The first area off the origin row ends the scan, so column areas are
                        // taken from the first row of areas only.
                        if ( area.Row != m_originSheetRow )
                        {
                            // We're done.  At least for now....
                            // Some rows may have more or fewer columns than the first row.
                            break;
                        }
                    }
                    this.AppendColumnAreaInfo( area, colAreaColumnCount, colAreaSheetIndex, columnAreaOffset, columnAreaColumnOffset, columnSheetIndex );
                }
            }
            if ( !m_areasByRow )
            {
                // Areas laid across rows must form a full grid, e.g. 6 areas with 3 per row give 2
                // row areas; a remainder raises InvalidRangeException.
                m_cRowAreas = m_cAreas/m_cColAreas;
                if ( m_cAreas % m_cColAreas > 0 )
                {
                    throw new InvalidRangeException( "Invalid area count" );
                }
            }
            else    // By Column
            {
                this.DetermineRowAreaCount( );
                // With down-first ordering, each column area begins every m_cRowAreas areas, e.g.
                // at indexes 3, 6 and so on when there are 3 row areas.
                for ( int iArea = m_cRowAreas; iArea < m_cAreas; iArea += m_cRowAreas )
                {
                    Excel.Range area = m_areas[1+iArea];
                    this.AppendColumnAreaInfo( area, colAreaColumnCount, colAreaSheetIndex, columnAreaOffset, columnAreaColumnOffset, columnSheetIndex );
                }
            }
            m_rowAreaRowCount = new int[m_cRowAreas];
            m_rowAreaSheetRow = new int[m_cRowAreas];

            m_colAreaColumnCount = colAreaColumnCount.ToArray();
            m_colAreaSheetColumn = colAreaSheetIndex.ToArray();
            m_columnAreaOffset = columnAreaOffset.ToArray();
            m_columnAreaColumnOffset = columnAreaColumnOffset.ToArray();
            m_columnSheetIndex = columnSheetIndex.ToArray();
        }
        private void InitRowAreaInfo( int iRowArea )
        {
            // Finds the row area's first column-area entry in m_areas, using the ordering chosen
            // by InitAreaInfo.
            int iFirstColumnArea = m_areasByRow ? iRowArea : iRowArea * m_cColAreas;

            Excel.Range range = m_areas[1+iFirstColumnArea];
            m_rowAreaSheetRow[iRowArea] = range.Row;
            // Row count equals the area's cells divided by the column count of the first column
            // area.
            m_rowAreaRowCount[iRowArea] = range.Count / m_colAreaColumnCount[0];
            
            // Row areas must start in the origin column.
            if ( range.Column != m_originSheetCol )
            {
                throw new InvalidRangeException( "Column area column != range origin column" );
            }
        }
        private void InitRowColAreas( )
        {
            if ( m_rowColAreas != null )
            {
                return;
            }
            m_rowColAreas = new List<Excel.Range>( m_cColAreas );
            for ( int iColArea=0; iColArea<m_cColAreas; iColArea++ ) 
            {
                // Example with 3 row areas and 2 column areas in down-first order: row area 1,
                // column area 1 gives index 1 + 1×3 = 4, which is m_areas[5] in the 1-based Areas
                // collection.
                int iArea = m_areasByRow ?
                              this.CurrentRowArea + (iColArea * m_cRowAreas) :
                              this.CurrentRowArea * m_cColAreas + iColArea;
                Excel.Range area = m_areas[1+iArea];
                m_rowColAreas.Add( area );
            }
        }
        private void SetLargeColumnValue( int sheetRow, int iColumn, string value, int cbValue )
        {
            // Flushes only when moving to a different row, so a row that is partly buffered is not
            // split across flushes.
            if ( m_writeDataBytes > MaxWriteBytes && sheetRow != m_writeDataSheetRow )
            {
                this.Flush( );
            }
            if ( cbValue > MaxCellValueSize )
            {
                value = value.Substring( 0, MaxCellValueSize );
                cbValue = MaxCellValueSize;
            }

            if ( m_largeCellValues == null )
            {
                m_largeCellValues = new List<string>( );
                m_largeCellReferences = new List<string>( );
            }
            // Stores the cell's reference instead of its position; Flush resolves the reference
            // through get_Range.
            m_largeCellReferences.Add( ExcelRange.GetA1CellString( sheetRow, m_columnSheetIndex[iColumn] ) );
            m_largeCellValues.Add( value );
            m_writeDataBytes += cbValue;
        }
        private void SetSmallColumnValue( int sheetRow, int iColumn, string value, int cbValue )
        {
            // The row lookup runs only when the sheet row differs from the last one written; Flush
            // resets the cache to 0 so the next write looks the row up again.
            if ( sheetRow != m_writeDataSheetRow )
            {
                SortedList<int, object> rows = this.WriteRows;
                
                // Row index will be the same if we've already batched this row
                if ( rows.ContainsKey( sheetRow ) )
                {
                    // A row already buffered reuses its slot, so later values for the same cell
                    // replace earlier ones.
                    m_writeDataRowOffset = rows.IndexOfKey( sheetRow );
                }
                else
                {
                    // A new row flushes first when the buffer already holds m_maxRows rows or the
                    // character budget is exceeded.
                    if ( rows.Count >= m_maxRows || m_writeDataBytes > MaxWriteBytes )
                    {
                        this.Flush( );      // Writes and nulls out the write rows.  The subsequent call will recreate it.
                        rows = this.WriteRows;
                    }
                    rows.Add( sheetRow, null );
                    m_writeDataRowOffset = rows.IndexOfKey( sheetRow );
                    // The slot is inserted at the row's sorted index, which can lie in the middle
                    // when rows are written out of order.
                    this.AddWriteRow( m_writeDataRowOffset );
                }
                 m_writeDataSheetRow = sheetRow;
            }
            int iArea = m_columnAreaOffset[iColumn];
            List<object> colAreaData = this.WriteData[iArea];
            int cColumns = m_colAreaColumnCount[iArea];
            // For a one-column area the value fills the slot directly; otherwise it goes into that
            // row's per-column array.
            if ( cColumns == 1 )
            {
                colAreaData[m_writeDataRowOffset] = value;
            }
            else
            {
                object[] row = colAreaData[m_writeDataRowOffset] as object[];
                int iCol = m_columnAreaColumnOffset[iColumn];
                row[iCol] = value;
            }
            m_writeDataBytes += cbValue;
        }
        #endregion
    }
}
