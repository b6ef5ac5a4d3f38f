using System;
using System.Data;
using System.Collections;

namespace Vision.DA
{
    #region Class: CResultSetSize

    /// -----------------------------------------------------------------------------
    /// <summary>
    /// 	A CResultSetSize determines the size of a DataTable in bytes
    /// </summary>
    /// <remarks>
    /// 	
    ///		Steps to use this class:
    ///		1. Add a dll reference to "System.Data.dll"	(for the DataTable class).
    ///		2. Create a CResultSetSize object with the DataTable object as an argument.
    ///		3. Get the calculation of the type size from th corresponding public properties.
    /// </remarks>
    /// -----------------------------------------------------------------------------
    public class CResultSetSize
    {
        #region Constanst Declaration

        // This bunch of static constant numbers contain the size in bytes
        // of the base types of the .NET framework. This way, we can save a lot
        // of time because, instead of calculating sizes, we just return the
        // constants that fits any need.
        // The retrived values for each of the .NET types were calculated using
        // the System.Runtime.InteropServices.Marshal.SizeOf function.

        // CAUTION: this list is in some way directly related to the private static
        // fields "m_oType_XXX" whose functionality is explained in their declaration
        // coment below.


        // sizeof(bool), [ not clear from documentation ] 1 byte
        private const int m_iSize_Boolean = 1;

        // sizeof(char) [ UNICODE 16 bits character ], 2 bytes
        private const int m_iSize_Char = 2;

        // sizeof(byte/Byte), [ documented as unsigned 8-bit integer ],  1 byte
        private const int m_iSize_Byte = 1;

        // sizeof(sbyte), [ documented as signed 8-bit integer ],  1 byte
        private const int m_iSize_SByte = 1;

        // sizeof(short/Int16), [ documented as singed 16-bit value ], 2 bytes
        private const int m_iSize_Int16 = 2;

        // sizeof(int/Int32), [ documented as singed 32-bit value ], 4 bytes
        private const int m_iSize_Int32 = 4;

        // sizeof(long/Int64), [ documented as singed 64-bit value ], 8 bytes
        private const int m_iSize_Int64 = 8;

        // sizeof(ushort/UInt16), [ documented as unsigned 16-bit value ], 2 bytes
        private const int m_iSize_UInt16 = 2;

        // sizeof(uint/UInt32), [ documented as unsigned 32-bit value ], 4 bytes
        private const int m_iSize_UInt32 = 4;

        // sizeof(ulong/UInt64), [ documented as unsigned 64-bit value ], 8 bytes
        private const int m_iSize_UInt64 = 8;

        // sizeof(decimal), [ documented as floating pont representation ] 16 bytes
        private const int m_iSize_Decimal = 16;

        // sizeof(double), [ documented as floating pont representation ] 8 bytes
        private const int m_iSize_Double = 8;

        // sizeof(float), [ documented as floating pont representation ] 4 bytes
        private const int m_iSize_Single = 4;

        // sizeof(DateTime), [ documented as singed 64-bit ] 8 bytes
        private const int m_iSize_DateTime = 8;

        // sizeof(TimeSpan), [ documented as singed 64-bit value ] 8 bytes
        private const int m_iSize_TimeSpan = 8;

        // sizeof(Guid), [ documented as structure containing 1 x int32, 2 x int16 and 8 bytes ] 16 bytes
        private const int m_iSize_Guid = 16;

        // sizeof(OracleNumber) [ strucure containing 21 bytes + sign byte ], 22 bytes
        private const int m_iSize_OracleNumber = 22;

        // Size of a DBNull value.
        private const int m_iSize_DBNull = 4;

        // Size of generic, unknown type objects.
        private const int m_iSize_Unknown = 4;


        #endregion


        #region Internal State Declaration

        /// <summary>
        /// [CResultSetSize.NumRows] Number of rows in the DataTable considered.
        /// </summary>
        private int m_iNumRows;        

        /// <summary>
        /// [CResultSetSize.TotalBytesSize] Volume of the DataTable.
        /// </summary>
        private int m_iTotalBytesSize;

        /// <summary>
        /// [CResultSetSize.MaxRowBytesSize] Maximum row size, in bytes.
        /// </summary>
        private int m_iMaxRowBytesSize;

        /// <summary>
        /// [CResultSetSize.MinRowBytesSize] Minimum row size, in bytes.
        /// </summary>
        private int m_iMinRowBytesSize;

        /// <summary>
        /// [CResultSetSize.AvgRowBytesSize] Average row size, in bytes.
        /// </summary>
        private int m_iAvgRowBytesSize;

        /// <summary>
        /// [CResultSetSize.ConstRowBytesSize] Bytes size of every row chuck of not variable size in length.
        /// </summary>
        private int m_iConstRowBytesSize;

        #endregion

        #region Getters

        /// <summary>
        /// Number of rows in the DataTable considered.
        /// </summary>
        public int NumRows
        {
            get { return m_iNumRows; }
        }

        /// <summary>
        /// Volume of the DataTable.
        /// </summary>
        public int TotalBytesSize
        {
            get { return m_iTotalBytesSize; }
        }

        /// <summary>
        /// Maximum row size.
        /// </summary>
        public int MaxRowBytesSize
        {
            get { return m_iMaxRowBytesSize; }
        }

        /// <summary>
        /// Minimum row size.
        /// </summary>
        public int MinRowBytesSize
        {
            get { return m_iMinRowBytesSize; }
        }

        /// <summary>
        /// Average row size.
        /// </summary>
        public int AvgRowBytesSize
        {
            get { return m_iAvgRowBytesSize; }
        }

        /// <summary>
        /// Bytes size of every row chuck of not variable size in length.
        /// </summary>
        public int ConstRowBytesSize
        {
            get { return m_iConstRowBytesSize; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Constructs and initializes a CResultSetSize object with the DataTable object passed as an argument.
        /// </summary>
        /// <param name="dtTable">The DataTable whose size is to be calculated.</param>
        public CResultSetSize(DataTable dtTable)
        {
            CalculateSize(dtTable);
        }
        #endregion

        #region Methods

        // This method is used in order to calculate the size of the DataTable. Everything is
        // done in here. This is a private method that must not be called from the outside of
        // this class.
        private void CalculateSize(DataTable dtTable)
        {
            // Let's get the number of rows of the DataTable
            m_iNumRows = dtTable.Rows.Count;

            // Let's init some values
            m_iTotalBytesSize = 0;
            m_iConstRowBytesSize = 0;
            m_iMaxRowBytesSize = 0;
            m_iMinRowBytesSize = 0;
            m_iAvgRowBytesSize = 0;

            // Let's start the measure for this table

            // If this is an empty table, we don't need to do anything
            if (m_iNumRows > 0)
            {
                // There is at least one row, so it has some bite size.

                // Let's calculate the constant size of the row
                // elements, and get the hash table of elements of variable size
                Hashtable oVarSizeCols = null;
                // Fixed-size columns are summed once here; only columns reported with size -1 go
                // into the hashtable, keyed by column index, with the delegate that measures each
                // value.
                this.m_iConstRowBytesSize = CalculateColumnsSize(dtTable, out oVarSizeCols);

                // Now we have the constant size of the row and the hashtable
                // containing the variable size column and the calculation
                // dlgt function to use for it.

                // Let's calculate the size of the first row of the table,
                // so we can init the values of the unary variables.
                int iRowSize = CalculateRowSize(dtTable.Rows[0], this.m_iConstRowBytesSize, oVarSizeCols);

                // Let's init min and max row sizes with the initial row size

                m_iMaxRowBytesSize = iRowSize;
                m_iMinRowBytesSize = iRowSize;

                // Go through all the rows
                foreach (DataRow oRow in dtTable.Rows)
                {
                    // Let's get the amount of bytes of this row
                    iRowSize = CalculateRowSize(oRow, this.m_iConstRowBytesSize, oVarSizeCols);

                    // Let's aggregate the amount of bytes of this row to the total size
                    m_iTotalBytesSize += iRowSize;

                    // Let's check if the amount of bytes of this row is below the
                    // min or above the max
                    if (iRowSize > m_iMaxRowBytesSize)
                    {
                        // The else-if is enough because min and max both start at the first row's
                        // size, so a row can never be both above the max and below the min.
                        m_iMaxRowBytesSize = iRowSize;
                    }
                    else if (iRowSize < m_iMinRowBytesSize)
                    {
                        // Example: with row sizes 10, 30 and 5, max goes 10 to 30 and min goes 10
                        // to 5.
                        m_iMinRowBytesSize = iRowSize;
                    }
                }

                // Let's cleanup some things
                oVarSizeCols.Clear();

                // Finally, calculate the row average size
                m_iAvgRowBytesSize = (int)m_iTotalBytesSize / m_iNumRows;

            }	// else, the m_iNumbRows, m_iMaxRowBytesSize, m_iMinRowBytesSize and m_iAvgRowBytesSize are initialized to 0 by default.

        }	// end of calcultateTableSize		method


        /// <summary>
        /// Calculate the row size in memory.
        /// </summary>
        /// <param name="drRow">The DataRow to calculate its size.</param>
        /// <param name="iRowConstantSize">The constant bytes size of the row.</param>
        /// <param name="htVariableSizeCols">A hashtable containing the variable size column and the calculation function to use.</param>
        /// <returns>The size of the DataRow in bytes.</returns>
        private static int CalculateRowSize(DataRow drRow, int iRowConstantSize, Hashtable htVariableSizeCols)
        {
            int iSize = iRowConstantSize;

            // Only variable-size columns are visited here, since the constant part already covers
            // every fixed column.
            foreach (int iKey in htVariableSizeCols.Keys)
            {
                GetVarSizeDlgt_Type dGetSize = htVariableSizeCols[iKey] as GetVarSizeDlgt_Type;
                object oValue = drRow[iKey];

                // A null or DBNull cell is charged the DBNull size of 4 bytes instead of calling
                // the delegate, which could not measure a null value.
                if (oValue == null || oValue.Equals(DBNull.Value))
                {
                    iSize += m_iSize_DBNull;
                }
                else
                {
                    iSize += dGetSize(oValue);
                }
            }
            return (iSize);
        }

        /// <summary>
        /// Returns the summed size of the fixed-size columns and fills htVariableSizeCols with
        /// index-to-delegate pairs for the others. A column of an unlisted type counts as 4 bytes,
        /// not as variable.
        /// </summary>
        private static int CalculateColumnsSize(DataTable dtTable, out Hashtable htVariableSizeCols)
        {
            int iContSize = 0;

            // Init of the output hashtable
            htVariableSizeCols = new Hashtable();

            for (int iColIdx = 0, iMax = dtTable.Columns.Count; iColIdx < iMax; iColIdx++)
            {
                DataColumn dcCol = dtTable.Columns[iColIdx];

                GetVarSizeDlgt_Type dGetvar = null;
                // A result of -1 means the column is variable-size and dGetvar is set; for any
                // other result dGetvar stays null.
                int iColSize = GetTypeSize(dcCol.DataType, out dGetvar);

                if (iColSize != -1)
                {
                    iContSize += iColSize;
                }
                else
                {
                    htVariableSizeCols.Add(iColIdx, dGetvar);
                }
            }

            return (iContSize);
        }


        #endregion

        #region Static BaseSize Calculation Utilities

        // You are about to see a definition and initialization of static constants
        // as such structures were private or internal objects.
        // This way, the calculations will remain somewhat distributed so that the
        // base size calculation is never too distant from the Type needed.


        // These are constant delegates that keeps the function for the 
        // variable size calculations.
        private static GetVarSizeDlgt_Type m_dGetSizeDlgt_String = new GetVarSizeDlgt_Type(CResultSetSize.GetSize_String);
        /// <summary>
        /// These delegates are created once and shared by every column of those types, so building
        /// the column map allocates no new delegates.
        /// </summary>
        private static GetVarSizeDlgt_Type m_dGetSizeDlgt_ByteArray = new GetVarSizeDlgt_Type(CResultSetSize.GetSize_ByteArray);
        private static GetVarSizeDlgt_Type m_dGetSizeDlgt_Object = new GetVarSizeDlgt_Type(CResultSetSize.GetSize_Object);


        /// A CERTAIN MADNESS HAS BEEN INCLUDED HERE
        /// ========================================
        /// An attempt to accelerate the size calculation and simplify the code at the same time.
        private static Type m_oType_Int32 = typeof(System.Int32);
        private static Type m_oType_Decimal = typeof(System.Decimal);
        private static Type m_oType_String = typeof(System.String);
        private static Type m_oType_Int16 = typeof(System.Int16);
        private static Type m_oType_Byte = typeof(System.Byte);
        private static Type m_oType_Boolean = typeof(System.Boolean);
        private static Type m_oType_DateTime = typeof(System.DateTime);
        private static Type m_oType_ByteArray = typeof(System.Byte[]);
        private static Type m_oType_Double = typeof(System.Double);
        private static Type m_oType_Single = typeof(System.Single);
        private static Type m_oType_Int64 = typeof(System.Int64);
        private static Type m_oType_Guid = typeof(System.Guid);
        private static Type m_oType_TimeSpan = typeof(System.TimeSpan);
        private static Type m_oType_Char = typeof(System.Char);
        private static Type m_oType_SByte = typeof(System.SByte);
        private static Type m_oType_UInt16 = typeof(System.UInt16);
        private static Type m_oType_UInt32 = typeof(System.UInt32);
        private static Type m_oType_UInt64 = typeof(System.UInt64);
        private static Type m_oType_Object = typeof(System.Object);

        /// <summary>
        /// Comparing against cached Type objects with == works because typeof gives one Type
        /// instance per runtime type.
        /// </summary>
        private static Type m_oType_OracleNumber = typeof(Vision.Defs.OracleSpecific.OracleNumber);

        /// <summary>
        /// A delegate of this type returns the byte size of one non-null value; it is used for
        /// columns whose size depends on the value.
        /// </summary>
        public delegate int GetVarSizeDlgt_Type(object oValue);

        /// <summary>
        /// Returns the fixed byte size of oType, or -1 with dGetVarSize set for string, byte[] and
        /// object columns. Any type not listed gets the unknown size of 4, not -1.
        /// </summary>
        private static int GetTypeSize(Type oType, out GetVarSizeDlgt_Type dGetVarSize)
        {
            int iSize = -1;
            dGetVarSize = null;

            // The size of the types are constants so
            // they do not need any parameters.

            if (oType == m_oType_Int32)
            {
                iSize = m_iSize_Int32;
            }
            else if (oType == m_oType_Decimal)
            {
                iSize = m_iSize_Decimal;
            }
            else if (oType == m_oType_String)
            {
                iSize = -1;
                dGetVarSize = m_dGetSizeDlgt_String;
            }
            else if (oType == m_oType_Int16)
            {
                iSize = m_iSize_Int16;
            }
            else if (oType == m_oType_Byte)
            {
                iSize = m_iSize_Byte;
            }
            else if (oType == m_oType_Boolean)
            {
                iSize = m_iSize_Boolean;
            }
            else if (oType == m_oType_DateTime)
            {
                iSize = m_iSize_DateTime;
            }
            else if (oType == m_oType_ByteArray)
            {
                iSize = -1;
                dGetVarSize = m_dGetSizeDlgt_ByteArray;
            }
            else if (oType == m_oType_Double)
            {
                iSize = m_iSize_Double;
            }
            else if (oType == m_oType_Single)
            {
                iSize = m_iSize_Single;
            }
            else if (oType == m_oType_Int64)
            {
                iSize = m_iSize_Int64;
            }
            else if (oType == m_oType_Guid)
            {
                iSize = m_iSize_Guid;
            }
            else if (oType == m_oType_TimeSpan)
            {
                iSize = m_iSize_TimeSpan;
            }
            else if (oType == m_oType_Char)
            {
                iSize = m_iSize_Char;
            }
            else if (oType == m_oType_SByte)
            {
                iSize = m_iSize_SByte;
            }
            else if (oType == m_oType_UInt16)
            {
                iSize = m_iSize_UInt16;
            }
            else if (oType == m_oType_UInt32)
            {
                iSize = m_iSize_UInt32;
            }
            else if (oType == m_oType_UInt64)
            {
                iSize = m_iSize_UInt64;
            }
            else if (oType == m_oType_Object)
            {
                // An object column can hold a different type in each row, so its size is worked
                // out from the runtime type of each value.
                iSize = -1;
                dGetVarSize = m_dGetSizeDlgt_Object;
            }
            else if (oType == m_oType_OracleNumber)
            {
                // OracleNumber is charged 22 bytes, the 21 data bytes plus the sign byte.
                iSize = m_iSize_OracleNumber;
            }
            else
            {
                // WHAT TYPE THE DATA COLUMN IS ASKING FOR??? DEFAULT BEHAVIOR!
                iSize = m_iSize_Unknown;
            }


            // Return the size parameters
            return (iSize);
        }

        /// <summary>
        /// Counts 2 bytes per UTF-16 code unit, so "abc" is 6 bytes. Object and string overhead is
        /// not counted.
        /// </summary>
        private static int GetSize_String(object oValue)
        {
            // Any Encoding is UTF-16 in .NET, so a char is just ONE CHARACTER
            return 2 * (oValue as string).Length;
        }

        /// <summary>
        /// Counts only the payload, so a 100-byte array is 100 bytes.
        /// </summary>
        private static int GetSize_ByteArray(object oValue)
        {
            return (oValue as byte[]).Length;
        }


        /// <summary>
        /// Sizes one value of an object column by its runtime type, following the same table as
        /// GetTypeSize. Strings and byte arrays are measured by length here.
        /// </summary>
        private static int GetSize_Object(object oValue)
        {
            int iSize = -1;


            // A null or DBNull value counts as 0 here. CalculateRowSize normally catches these
            // first and charges 4 bytes instead.
            if (oValue == null || oValue == DBNull.Value)
            {
                iSize = 0;
            }
            else
            {
                Type oType = oValue.GetType();

                // The size of this types contants
                // are fixed, so they do not need any parameters.
                if (oType == m_oType_Int32)
                {
                    iSize = m_iSize_Int32;
                }
                else if (oType == m_oType_Decimal)
                {
                    iSize = m_iSize_Decimal;
                }
                else if (oType == m_oType_String)
                {
                    iSize = GetSize_String(oValue);
                }
                else if (oType == m_oType_Int16)
                {
                    iSize = m_iSize_Int16;
                }
                else if (oType == m_oType_Byte)
                {
                    iSize = m_iSize_Byte;
                }
                else if (oType == m_oType_Boolean)
                {
                    iSize = m_iSize_Boolean;
                }
                else if (oType == m_oType_DateTime)
                {
                    iSize = m_iSize_DateTime;
                }
                else if (oType == m_oType_ByteArray)
                {
                    iSize = GetSize_ByteArray(oValue);
                }
                else if (oType == m_oType_Double)
                {
                    iSize = m_iSize_Double;
                }
                else if (oType == m_oType_Single)
                {
                    iSize = m_iSize_Single;
                }
                else if (oType == m_oType_Int64)
                {
                    iSize = m_iSize_Int64;
                }
                else if (oType == m_oType_Guid)
                {
                    iSize = m_iSize_Guid;
                }
                else if (oType == m_oType_TimeSpan)
                {
                    iSize = m_iSize_TimeSpan;
                }
                else if (oType == m_oType_Char)
                {
                    iSize = m_iSize_Char;
                }
                else if (oType == m_oType_SByte)
                {
                    iSize = m_iSize_SByte;
                }
                else if (oType == m_oType_UInt16)
                {
                    iSize = m_iSize_UInt16;
                }
                else if (oType == m_oType_UInt32)
                {
                    iSize = m_iSize_UInt32;
                }
                else if (oType == m_oType_UInt64)
                {
                    iSize = m_iSize_UInt64;
                }
                else if (oType == m_oType_OracleNumber)
                {
                    iSize = m_iSize_OracleNumber;
                }
                else
                {
                    // WHAT TYPE THE DATA COLUMN IS ASKING FOR??? DEFAULT BEHAVIOR!
                    iSize = m_iSize_Unknown;
                }

                // Return the size parameters
            }
            return (iSize);
        }

        #endregion
    }
    #endregion
}
