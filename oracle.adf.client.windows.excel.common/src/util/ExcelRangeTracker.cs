/*
 * Gathers rectangular ranges under string keys and turns each key's collection into one Excel
 * Range. AppendRange files spans by key and then by an integer type, kept sorted, merging spans
 * whose subtypes are adjacent. GetRange then merges neighbouring types that share the same subtype
 * span and produces A1 strings. GetRangeFromAreas joins those strings with Excel's list separator
 * and combines the pieces through Application.Union, 30 arguments per call. The static helpers can
 * also be used on their own to build and merge range lists.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using Excel = Microsoft.Office.Interop.Excel;

namespace oracle.adf.client.windows.excel.common.util
{   
    public class ExcelRangeTracker
    {
        ExcelRange.RangeType m_type;
        Dictionary<string, SortedList<int, List<ExcelRange>>> m_mapRanges = new Dictionary<string, SortedList<int, List<ExcelRange>>>( );
        /// <summary>
        /// Fetched from Excel once and shared by all instances.
        /// </summary>
        static string s_rangeListSeparator;
        
        public ExcelRangeTracker( ExcelRange.RangeType type )
        {
            m_type = type;
        }
        public string [] Keys
        {
            get
            {
                string[] keys = new string[ m_mapRanges.Count ];
                m_mapRanges.Keys.CopyTo( keys, 0 );
                return keys;
            }
        }
        #region Public methods

        public void AppendRange( string key, int iType, int iSubTypeStart, int iSubTypeEnd )
        {
            SortedList<int, List<ExcelRange>> rangesByType;
            List<ExcelRange> listRanges;
            // The new range covers the single type iType and the subtypes iSubTypeStart to
            // iSubTypeEnd.
            ExcelRange range = new ExcelRange( m_type, iType, iType, iSubTypeStart, iSubTypeEnd );

            if ( m_mapRanges.TryGetValue( key, out rangesByType ) )
            {
                // For an existing key and type, the span either extends the last stored range or
                // is appended after it.
                if ( rangesByType.TryGetValue( iType, out listRanges ) )
                {
                    AppendRange( range, listRanges );
                    return;
                }
                listRanges = new List<ExcelRange>( );
                listRanges.Add( range );
                rangesByType[iType] = listRanges;               
            }
            else
            {
                // Create new list
                // Populate first item
                rangesByType = new SortedList<int, List<ExcelRange>>( );
                listRanges = new List<ExcelRange>( );
                listRanges.Add( range );
                rangesByType[iType] = listRanges;
                m_mapRanges[key] = rangesByType;
            }
        }
        
        public Excel.Range GetRange( string key, Excel.Worksheet sheet ) 
        {
            SortedList<int, List<ExcelRange>> ranges;
            if ( !m_mapRanges.TryGetValue( key, out ranges ) )
            {
                return null;
            }
            ExcelRange prev = null;
            List<string> listRanges = new List<string>( );
            
            // Types are visited in ascending order because the inner list is a SortedList.
            foreach( List<ExcelRange> range in ranges.Values )
            {
                if ( range.Count == 1 )
                {
                    // A copy is passed because CombineRanges extends prev in place, which would
                    // otherwise change the stored entry. Type 2 subtypes 1-6 followed by type 3
                    // subtypes 1-6 become types 2-3 subtypes 1-6.
                    prev = CombineRanges( prev, new ExcelRange( m_type, range[0].TypeStart, range[0].TypeEnd, range[0].SubTypeStart, range[0].SubTypeEnd ), listRanges );
                }
                else
                {
                    // A type holding several spans closes any pending merge and emits each span
                    // separately.
                    if ( prev != null )
                    {
                        listRanges.Add( prev.RangeA1 );
                        prev = null;
                    }
                    foreach( ExcelRange r in range )
                    {
                        listRanges.Add( r.RangeA1 );
                    }
                }
            }
            if ( prev != null )
            {
                listRanges.Add( prev.RangeA1 );
            }
            return GetRangeFromAreas( sheet, listRanges );
        }
        
        public static Excel.Range GetRangeFromAreas( Excel.Worksheet sheet, List<string> listRanges )
        {
            // Returns null for a missing sheet or an empty list.
            if ( sheet == null || listRanges == null || listRanges.Count == 0 )
            {
                return null;
            }
            // Strings are first joined into multi-area references, reducing the number of
            // get_Range calls.
            listRanges = CombineRangeStrings( listRanges );
            
            int cRanges = listRanges.Count;
            if ( cRanges == 1 )
            {
                return ( (Excel._Worksheet) sheet ).get_Range( listRanges[0] );
            }
            
            Excel.Application app = ((Excel._Worksheet) sheet ).Application;
            // Application.Union accepts at most 30 arguments, so ranges are combined in batches.
            // Unused slots get Type.Missing, which leaves optional arguments out.
            object[] rangeRefs = new object[30];
            Excel.Range unionRange = null;
            Excel.Range union = null;
            int iArea = 0;

            while( true )
            {
                // Reset union operation to handle max of 30 parameters
                int iRef = 0;

                // If more than one call is required, must combine with union
                if ( unionRange != null )
                {
                    // From the second call on, the previous union occupies slot 0, leaving 29
                    // slots. For 45 ranges, the first call takes 30 and the second takes the union
                    // plus 15.
                    rangeRefs[ iRef++ ] = unionRange;
                }
                // Set up given area ref and the remaining range strings into sets of 30
                while ( iRef < 30 && iArea < cRanges )
                {
                    rangeRefs[iRef++] = ((Excel._Worksheet) sheet ).get_Range( listRanges[iArea] );
                    iArea++;
                }
                // Clear out array elements for any remaining arguments
                while ( iRef < 30 )
                {
                    rangeRefs[ iRef++ ] = System.Type.Missing;
                }
                // Perform operation for the max number of currently avalable arguments
                union = app.Union( rangeRefs[0] as Excel.Range, rangeRefs[1] as Excel.Range, rangeRefs[2] , 
                                    rangeRefs[3] , rangeRefs[4] , rangeRefs[5] , rangeRefs[6] , 
                                    rangeRefs[7] , rangeRefs[8] , rangeRefs[9] , rangeRefs[10] , 
                                    rangeRefs[11] , rangeRefs[12] , rangeRefs[13] , rangeRefs[14] , 
                                    rangeRefs[15] , rangeRefs[16] , rangeRefs[17] , rangeRefs[18] , 
                                    rangeRefs[19] , rangeRefs[20] , rangeRefs[21] , rangeRefs[22] , 
                                    rangeRefs[23] , rangeRefs[24] , rangeRefs[25] , rangeRefs[26] , 
                                    rangeRefs[27] , rangeRefs[28] , rangeRefs[29] );

                // Set up next call
                if ( iArea >= cRanges )
                {
                    break;
                }
                unionRange = union;
                union = null;
            }
            return union;
        }

        public static void AppendRange( List<string> ranges, int rowStart, int rowEnd, int colStart, int colEnd )
        {
            // Using ExcelOMUtils string version so the regular range handling doesn't have to either
            ranges.Add( ExcelOMUtils.GetRangeString( rowStart, colStart, rowEnd, colEnd ) );
        }

        public static Excel.Range Union( Excel.Application app, List<Excel.Range> listRanges )
        {
            // Returns null for a missing application or list, or an empty list, and returns a
            // single range as is without calling Union.
            if ( app == null || listRanges == null )
            {
                return null;
            }
            int cRanges = listRanges.Count;
            if ( cRanges == 0 )
            {
                return null;
            }
            if ( cRanges == 1 )
            {
                return listRanges[0];
            }
            // Uses the same batching as GetRangeFromAreas, but with Range objects that are already
            // resolved.
            object[] rangeRefs = new object[30];
            Excel.Range unionRange = null;
            Excel.Range union = null;
            int iArea = 0;
            
            while( true )
            {
                // Reset union operation to handle max of 30 parameters
                int iRef = 0;
                
                // If more than one call is required, must combine with union
                if ( unionRange != null )
                {
                    rangeRefs[ iRef++ ] = unionRange;
                }
                // Set up given area ref and the remaining range strings into sets of 30
                while ( iRef < 30 && iArea < cRanges )
                {
                    rangeRefs[iRef++] = listRanges[iArea++];
                }
                // Clear out array elements for any remaining arguments
                while ( iRef < 30 )
                {
                    rangeRefs[ iRef++ ] = System.Type.Missing;
                }
                // Perform operation for the max number of currently avalable arguments
                union = app.Union( rangeRefs[0] as Excel.Range, rangeRefs[1] as Excel.Range, rangeRefs[2] , 
                                    rangeRefs[3] , rangeRefs[4] , rangeRefs[5] , rangeRefs[6] , 
                                    rangeRefs[7] , rangeRefs[8] , rangeRefs[9] , rangeRefs[10] , 
                                    rangeRefs[11] , rangeRefs[12] , rangeRefs[13] , rangeRefs[14] , 
                                    rangeRefs[15] , rangeRefs[16] , rangeRefs[17] , rangeRefs[18] , 
                                    rangeRefs[19] , rangeRefs[20] , rangeRefs[21] , rangeRefs[22] , 
                                    rangeRefs[23] , rangeRefs[24] , rangeRefs[25] , rangeRefs[26] , 
                                    rangeRefs[27] , rangeRefs[28] , rangeRefs[29] );

                // Set up next call
                if ( iArea >= cRanges )
                {
                    break;
                }
                unionRange = union;
                union = null;
            }
            return union;
        }
        #endregion

        #region Private methods
        private static void AppendRange( ExcelRange range, List<ExcelRange> ranges )
        {
            if ( ranges.Count == 0 )
            {
                ranges.Add( range );
                return;
            }
            ExcelRange prev = ranges[ranges.Count-1];
            // Merges when the new span starts right after the last one, e.g. subtypes 1-3 then 4-6
            // become 1-6; a span like 8-9 is appended instead.
            if ( prev != null && prev.SubTypeEnd + 1 == range.SubTypeStart )
            {
                prev.SubTypeEnd = range.SubTypeEnd;
            }
            else
            {
                ranges.Add( range );
            }
        }
        private static ExcelRange CombineRanges( ExcelRange prev, ExcelRange range, List<string> ranges )
        {
            if ( prev == null )
            {
                return range;
            }
            // Merges only when the types are adjacent and the subtype spans are identical;
            // otherwise the pending range is emitted and the new one becomes pending.
            if ( prev.TypeEnd + 1 == range.TypeStart &&
                 prev.SubTypeStart == range.SubTypeStart &&
                 prev.SubTypeEnd == range.SubTypeEnd )
            {
                prev.TypeEnd = range.TypeEnd;
            }
            else
            {
                ranges.Add( prev.RangeA1 );
                prev = range;
            }
            return prev;
        }
        private static List<string> CombineRangeStrings( List<string> listRanges )
        {
            if ( listRanges.Count <= 1 )
            {
                return listRanges;
            }
            if ( s_rangeListSeparator == null )
            {
                s_rangeListSeparator = ExcelOMUtils.GetApplicationInternationalSetting( Excel.XlApplicationInternational.xlListSeparator ).ToString( );
            }
            List<string> combinedRanges = new List<string>( );
            StringBuilder sb = new StringBuilder();
            
            for ( int i=0; i<listRanges.Count; i++ )
            {
                // A chunk is closed before each index i where i + 1 is a multiple of 10. For 25
                // strings the chunks hold items 0-8, 9-18 and 19-24.
                if ( ( i + 1 ) % 10 == 0 )
                {
                    combinedRanges.Add( sb.ToString( ) );
                    sb.Length = 0;
                }
                if ( sb.Length > 0 )
                {
                    sb.Append( s_rangeListSeparator );
                }
                sb.Append( listRanges[i] );
            }
            if ( sb.Length > 0 )
            {
                combinedRanges.Add( sb.ToString( ) );
            }
            return combinedRanges;
        }
        #endregion
    }
}
