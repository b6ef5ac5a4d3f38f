/*
 * Estimates how many bytes a DataTable's contents occupy, using the declared column types and, for
 * string, byte-array and object columns, each cell value. The constructor runs the whole
 * calculation once. CalculateColumnsSize splits the columns into a fixed per-row total and a map
 * from column index to a size delegate for the variable-width columns. CalculateRowSize then adds
 * the variable parts for each row, and CalculateSize keeps the row count, total, maximum, minimum
 * and average in read-only fields. GetTypeSize and GetSize_Object share the type-to-size table
 * made of the static Type and const fields at the end.
 */
namespace Prirenor.DA {
   public class CResultSetSize
   {
      /// <summary>
      /// All six values are set once by CalculateSize, and every one stays zero when the table has
      /// no rows.
      /// </summary>
      private int   m_iNumRows;
      private int   m_iTotalBytesSize;
      private int   m_iMaxRowBytesSize;
      private int   m_iMinRowBytesSize;
      private int   m_iAvgRowBytesSize;
      private int   m_iConstRowBytesSize;

      public int NumRows 
      { 
         get
         {
            return m_iNumRows; 
         } 
      }

      public int TotalBytesSize 
      {
         get
         {
            return m_iTotalBytesSize;
         }
      }

      public int MaxRowBytesSize
      {
         get
         {
            return m_iMaxRowBytesSize;
         }
      }

      public int MinRowBytesSize
      {
         get
         {
            return m_iMinRowBytesSize;
         }
      }

      public int AvgRowBytesSize
      {
         get
         {
            return m_iAvgRowBytesSize;
         }
      }

      public int ConstRowBytesSize
      {
         get
         {
            return m_iConstRowBytesSize;
         }
      }

      /// <summary>
      /// dtTable must not be null, because CalculateSize reads its Rows at once; the figures
      /// describe the rows present at construction and are not recalculated later.
      /// </summary>
      public CResultSetSize( System.Data.DataTable dtTable )
      {
         CalculateSize( dtTable );
      }

      private void CalculateSize( System.Data.DataTable dtTable )
      {
         m_iNumRows           = dtTable.Rows.Count;
         m_iTotalBytesSize    = 0;
         m_iConstRowBytesSize = 0;
         m_iMaxRowBytesSize   = 0;
         m_iMinRowBytesSize   = 0;
         m_iAvgRowBytesSize   = 0;
         // Guarding on the row count leaves every figure at zero for an empty table and keeps the
         // average division below from dividing by zero.
         if( m_iNumRows > 0 )
         {
            System.Collections.Hashtable htVariableSizeCols;
            m_iConstRowBytesSize = CalculateColumnsSize( dtTable, out htVariableSizeCols );
            // The first row seeds both max and min so the comparisons start from a real row size;
            // the loop measures that row again, and that second pass is where it is counted once
            // into the total.
            int iRowSize   = CalculateRowSize( dtTable.Rows[ 0 ], m_iConstRowBytesSize, htVariableSizeCols );
            m_iMaxRowBytesSize = iRowSize;
            m_iMinRowBytesSize = iRowSize;
            foreach( System.Data.DataRow drRow in dtTable.Rows )
            {
               // For a table with an Int32 and a String column the constant part is 4; a row
               // holding "abc" gives 4 + 2*3 = 10 and a row with DBNull in the string gives 4 + 4
               // = 8, so total 18, max 10, min 8.
               iRowSize = CalculateRowSize( drRow, m_iConstRowBytesSize, htVariableSizeCols );
               m_iTotalBytesSize += iRowSize;
               // A row that raises the max skips the min check, which loses nothing: min starts at
               // the first row's size, so min never exceeds max and a new max can never also be a
               // new min.
               if( iRowSize > m_iMaxRowBytesSize )
                  m_iMaxRowBytesSize = iRowSize;
               else
                  if( iRowSize < m_iMinRowBytesSize )
                     m_iMinRowBytesSize = iRowSize;
            }
            htVariableSizeCols.Clear();
            // Integer division truncates, so a total of 18 over 2 rows gives 9, and 19 over 2 also
            // gives 9.
            m_iAvgRowBytesSize   = m_iTotalBytesSize / m_iNumRows;
         }
      }

      /// <summary>
      /// Adds each variable-width column's value size in this row to the precomputed fixed width. A
      /// null or DBNull value counts m_iSize_DBNull (4) bytes instead of calling the delegate,
      /// which keeps the string and byte-array getters from being handed a value whose as-cast
      /// would be null. Fixed-width columns count at full width even when their cell is DBNull,
      /// because only the map's columns are visited. Hashtable key order is unspecified, which does
      /// not matter because only a sum is built.
      /// </summary>
      static int CalculateRowSize(
         System.Data.DataRow    drRow, 
         int                    iRowConstantSize, 
         System.Collections.Hashtable htVariableSizeCols 
         )
      {
         int iResult = iRowConstantSize;
         foreach(int iIndexCol in htVariableSizeCols.Keys)
         {
            // Entries are never null here: CalculateColumnsSize adds only columns for which
            // GetTypeSize returned -1, and each of those branches also sets a delegate.
            GetVarSizeDlgt_Type dGetSizeDlgt = htVariableSizeCols[ iIndexCol ] as GetVarSizeDlgt_Type;
            object oValue = drRow[ iIndexCol ];
            if( null == oValue || oValue.Equals( System.DBNull.Value ) )
               iResult += m_iSize_DBNull;
            else
               iResult += dGetSizeDlgt( oValue );
         }
         return iResult;
      }

      /// <summary>
      /// Walks the columns once, summing the fixed sizes and recording each column whose size
      /// depends on its value. Column indexes are the Hashtable keys, so each column appears at
      /// most once and CalculateRowSize can read the row by index.
      /// </summary>
      static int CalculateColumnsSize(
         System.Data.DataTable   dtTable, 
         out System.Collections.Hashtable htVariableSizeCols 
         )
      {
         int iColumnsSize = 0;
         htVariableSizeCols = new System.Collections.Hashtable();
         for( int iColIndex = 0, iColCount = dtTable.Columns.Count; iColIndex < iColCount; iColIndex++ )
         {
            System.Data.DataColumn dcColumn = dtTable.Columns[ iColIndex ];
            GetVarSizeDlgt_Type dGetVarSize = null;
            int iTypeSize = GetTypeSize( dcColumn.DataType, out dGetVarSize );
            if( -1 != iTypeSize )
               iColumnsSize += iTypeSize;
            else
               htVariableSizeCols.Add( iColIndex, dGetVarSize );
         }
         return iColumnsSize;
      }

      /// <summary>
      /// Returns the byte count for one non-null cell value of a variable-width column.
      /// </summary>
      public delegate int GetVarSizeDlgt_Type( object oValue );

      /// <summary>
      /// Maps a column type to its fixed size, or returns -1 and sets dGetVarSize for String,
      /// byte[] and Object, the only types measured per value. A type not listed, such as
      /// DateTimeOffset, falls to m_iSize_Unknown (4) and is treated as fixed width. SByte reuses
      /// m_iSize_Byte, which has the same value as m_iSize_SByte.
      /// </summary>
      static int GetTypeSize( System.Type oType, out GetVarSizeDlgt_Type dGetVarSize )
      {
         int iResult = -1;      
         dGetVarSize = null;
         if( oType == m_oType_Int32 )
            iResult = m_iSize_Int32;
         else
            if( oType == m_oType_Decimal )
               iResult = m_iSize_Decimal;
            else
               if( oType == m_oType_String )
               {
                  iResult = -1;
                  dGetVarSize = m_dGetSizeDlgt_String;
               }
            else
               if( oType == m_oType_Int16 )
                  iResult = m_iSize_Int16;
               else
                  if( oType == m_oType_Byte )
                     iResult = m_iSize_Byte;
                  else
                     if( oType == m_oType_Boolean )
                        iResult = m_iSize_Boolean;
                     else
                        if( oType == m_oType_DateTime )
                           iResult = m_iSize_DateTime;
                        else
                           if( oType == m_oType_ByteArray )
                           {
                              iResult = -1;
                              dGetVarSize = m_dGetSizeDlgt_ByteArray;
                           }
                           else
                              if( oType == m_oType_Double )
                                 iResult = m_iSize_Double;
                              else
                                 if( oType == m_oType_Single )
                                    iResult = m_iSize_Single;
                                 else
                                    if( oType == m_oType_Int64 )
                                       iResult = m_iSize_Int64;
                                    else
                                       if( oType == m_oType_Guid )
                                          iResult = m_iSize_Guid;
                                       else
                                          if( oType == m_oType_TimeSpan )
                                             iResult = m_iSize_TimeSpan;
                                          else
                                             if( oType == m_oType_Char )
                                                iResult = m_iSize_Char;
                                             else
                                                if( oType == m_oType_SByte )
                                                   iResult = m_iSize_Byte;
                                                else
                                                   if( oType == m_oType_UInt16 )
                                                      iResult = m_iSize_UInt16;
                                                   else
                                                      if( oType == m_oType_UInt32 )
                                                         iResult = m_iSize_UInt32;
                                                      else
                                                         if( oType == m_oType_UInt64 )
                                                            iResult = m_iSize_UInt64;
                                                         else
                                                            if( oType == m_oType_Object )
                                                            {
                                                               iResult = -1;
                                                               dGetVarSize = m_dGetSizeDlgt_Object;
                                                            }
                                                            else
                                                               if( oType == m_oType_OracleNumber )
                                                                  iResult = Prirenor.DA.CResultSetSize.m_iSize_OracleNumber;
                                                               else
                                                                  iResult = m_iSize_Unknown;
         return iResult;
      }

      /// <summary>
      /// Counts two bytes per char of Length, so "abc" gives 6. The value must be a string, since
      /// any other type makes the as-cast null and reading Length then throws.
      /// </summary>
      static int GetSize_String( object oValue )
      {
         return 2 * ( oValue as string ).Length;
      }

      static GetVarSizeDlgt_Type m_dGetSizeDlgt_String = new GetVarSizeDlgt_Type( GetSize_String );

      /// <summary>
      /// Counts one byte per element, so a 100-element array gives 100.
      /// </summary>
      static int GetSize_ByteArray( object oValue )
      {
         return ( oValue as byte[] ).Length;
      }

      static GetVarSizeDlgt_Type m_dGetSizeDlgt_ByteArray = new GetVarSizeDlgt_Type( GetSize_ByteArray );

      /// <summary>
      /// Sizes a cell of an Object column by its runtime type, using the same table as GetTypeSize
      /// but measuring strings and byte arrays directly. For example, a boxed Int64 gives 8 and the
      /// string "hello" gives 10. Null or DBNull give 0 here, though CalculateRowSize already
      /// charges 4 for those before calling. Any runtime type without a branch, including a plain
      /// System.Object instance, gives 4.
      /// </summary>
      static int GetSize_Object( object oValue )
      {
         int iResult = -1;
         // Reference comparison with DBNull.Value is enough here because DBNull has a single
         // instance.
         if( oValue == null || oValue == System.DBNull.Value )
            iResult = 0;
         else
         {
            System.Type oType = oValue.GetType();
            if( oType == m_oType_Int32 )
               iResult = m_iSize_Int32;
            else
               if( oType == m_oType_Decimal )
                  iResult = m_iSize_Decimal;
               else
                  if( oType == m_oType_String )
                     iResult = GetSize_String( oValue );
                  else
                     if( oType == m_oType_Int16 )
                        iResult = m_iSize_Int16;
                     else
                        if( oType == m_oType_Byte )
                           iResult = m_iSize_Byte;
                        else
                           if( oType == m_oType_Boolean )
                              iResult = m_iSize_Boolean;
                           else
                              if( oType == m_oType_DateTime )
                                 iResult = m_iSize_DateTime;
                              else
                                 if( oType == m_oType_ByteArray )
                                    iResult = GetSize_ByteArray( oValue );
                                 else
                                    if( oType == m_oType_Double )
                                       iResult = m_iSize_Double;
                                    else
                                       if( oType == m_oType_Single )
                                          iResult = m_iSize_Single;
                                       else
                                          if( oType == m_oType_Int64 )
                                             iResult = m_iSize_Int64;
                                          else
                                             if( oType == m_oType_Guid )
                                                iResult = m_iSize_Guid;
                                             else
                                                if( oType == m_oType_TimeSpan )
                                                   iResult = m_iSize_TimeSpan;
                                                else
                                                   if( oType == m_oType_Char )
                                                      iResult = m_iSize_Char;
                                                   else
                                                      if( oType == m_oType_SByte )
                                                         iResult = m_iSize_Byte;
                                                      else
                                                         if( oType == m_oType_UInt16 )
                                                            iResult = m_iSize_UInt16;
                                                         else
                                                            if( oType == m_oType_UInt32 )
                                                               iResult = m_iSize_UInt32;
                                                            else
                                                               if( oType == m_oType_UInt64 )
                                                                  iResult = m_iSize_UInt64;
                                                               else
                                                                  if( oType == m_oType_OracleNumber )
                                                                     iResult = m_iSize_OracleNumber;
                                                                  else
                                                                     iResult = m_iSize_Unknown;
         }
         return iResult;
      }

      static GetVarSizeDlgt_Type m_dGetSizeDlgt_Object = new GetVarSizeDlgt_Type( GetSize_Object );

      /// <summary>
      /// Every lookup compares a column or value type against these cached Type objects with ==, so
      /// a type matches only when it is exactly one of them; any other type falls through to
      /// m_iSize_Unknown.
      /// </summary>
      static System.Type m_oType_Int32         = typeof( System.Int32 );       //4
      static System.Type m_oType_Decimal       = typeof( System.Decimal );     //16
      static System.Type m_oType_String        = typeof( System.String );      //variable 2 * StringSize (in chars)
      static System.Type m_oType_Int16         = typeof( System.Int16 );       //2
      static System.Type m_oType_Byte          = typeof( System.Byte );        //1
      static System.Type m_oType_Boolean       = typeof( System.Boolean );     //1
      static System.Type m_oType_DateTime      = typeof( System.DateTime );    //8
      static System.Type m_oType_ByteArray     = typeof( System.Byte [] );     //variable ArraySize
      static System.Type m_oType_Double        = typeof( System.Double );      //8
      static System.Type m_oType_Single        = typeof( System.Single );      //4
      static System.Type m_oType_Int64         = typeof( System.Int64 );       //8
      static System.Type m_oType_Guid          = typeof( System.Guid );        //16
      static System.Type m_oType_TimeSpan      = typeof( System.TimeSpan );    //8 (as: 100 nanosecond intervals)
      static System.Type m_oType_Char          = typeof( System.Char );        //2
      static System.Type m_oType_SByte         = typeof( System.SByte );       //1
      static System.Type m_oType_UInt16        = typeof( System.UInt16 );      //2
      static System.Type m_oType_UInt32        = typeof( System.UInt32 );      //4
      static System.Type m_oType_UInt64        = typeof( System.UInt64 );      //8
      static System.Type m_oType_Object         = typeof( System.Object );
      static System.Type m_oType_OracleNumber   = typeof( Prirenor.DA.Defs.OracleSpecific.OracleNumber ); //22 

      /// <summary>
      /// Byte counts assumed by the estimate: one fixed figure per type, with no per-object or
      /// per-row overhead added anywhere.
      /// </summary>
      const int m_iSize_Boolean                 = 1;
      const int m_iSize_Char                    = 2;
      const int m_iSize_Byte                    = 1;
      const int m_iSize_SByte                   = 1;

      const int m_iSize_Int16                   = 2;
      const int m_iSize_Int32                   = 4;
      const int m_iSize_Int64                   = 8;
      const int m_iSize_UInt16                  = 2;
      const int m_iSize_UInt32                  = 4;
      const int m_iSize_UInt64                  = 8;
         
      const int m_iSize_Decimal                 = 16;
      const int m_iSize_Double                  = 8;
      const int m_iSize_Single                  = 4;

      const int m_iSize_DateTime                = 8;
      const int m_iSize_TimeSpan                = 8;

      const int m_iSize_Guid                    = 16;
      const int m_iSize_OracleNumber            = 22;
      /// <summary>
      /// m_iSize_DBNull is charged for a null cell in a variable-width column, and m_iSize_Unknown
      /// for any type not in the table above, whether declared on a column or found at runtime in
      /// an Object cell.
      /// </summary>
      const int m_iSize_DBNull                  = 4;
      const int m_iSize_Unknown                 = 4;
   }
}
