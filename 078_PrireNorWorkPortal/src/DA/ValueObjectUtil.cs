#region Namespaces
using System;
using System.Collections;
using System.Data;
using PrireNor.WorkPortal.ValueObject;
#endregion

namespace PrireNor.WorkPortal.DA
{
    /// <summary>
    /// Utility class for types handilng in Prirenor
    /// </summary>
    public class ValueObjectUtil
    {
        public ValueObjectUtil()
        {
        }

        /// <summary>
        /// Creates ArrayList of WPGenericValueObject from DataTable
        /// </summary>
        public static ArrayList CreateValueObjectArray(DataTable dtData)
        {
            // An empty table gives an empty list, never null.
            ArrayList lstRow = new ArrayList();
            for (int i = 0; i < dtData.Rows.Count; i++)
            {
                lstRow.Add(CreateValueObject(dtData.Rows[i]));
            }

            return lstRow;
        }

        /// <summary>
        /// Creates single WPGenericValueObject from DataRow
        /// </summary>
        public static WPGenericValueObject CreateValueObject(DataRow drData)
        {
            WPGenericValueObject vo = new WPGenericValueObject();
            for (int i = 0; i < drData.Table.Columns.Count; i++)
            {
                DataColumn column = drData.Table.Columns[i];

                // DBNull becomes plain null so callers of the value object never see DBNull.
                object value = drData[column] == System.DBNull.Value ? null : drData[column];
                vo.setValue(column.ColumnName, value);
            }

            return vo;
        }

        /// <summary>
        /// Creates hashtable from comboItem from first two columns
        /// in the DataTable
        /// </summary>
        public static Hashtable CreateComboHashTable(DataTable dtData)
        {
            Hashtable data = new Hashtable();
            foreach (DataRow dr in dtData.Rows)
            {
                // Keys come from column 0 and must be unique, since Hashtable.Add throws on a
                // duplicate; a null text in column 1 becomes an empty string.
                data.Add(dr[0].ToString(), dr[1] == System.DBNull.Value ? string.Empty : dr[1].ToString());
            }

            return data;
        }

        #region DB Methods

        /// <summary>
        /// Obtains integer value from a DataRow
        /// </summary>
        public static int DBGetIntegerValue(DataRow dr, string sColumnName)
        {
            // -1 is the null marker here and in the int overload below, so a stored -1 reads back
            // the same as a database null.
            int nValue = -1;
            if (dr[sColumnName] != System.DBNull.Value)
            {
                nValue = Convert.ToInt32(dr[sColumnName]);
            }
            return nValue;
        }

        /// <summary>
        /// Obtains an integer representation of a Integer variable
        /// </summary>
        public static object DBGetIntegerValue(int iValue)
        {
            object oCBOValue = null;
            // -1 maps back to DBNull, so a real value of -1 can never be written.
            if (iValue == -1)
            {
                oCBOValue = System.DBNull.Value;
            }
            else
            {
                oCBOValue = iValue;
            }

            return oCBOValue;
        }

        /// <summary>
        /// Obtains Guid value from a DataRow
        /// </summary>
        public static Guid DBGetGuidValue(DataRow dr, string sColumnName)
        {
            Guid guid = Guid.Empty;
            if (dr[sColumnName] != System.DBNull.Value)
            {
                // Goes through ToString, so the column may hold a Guid or its text form; any other
                // text throws.
                guid = new Guid(dr[sColumnName].ToString());
            }
            return guid;
        }

        /// <summary>
        /// Obtains a database representation of a Guid variable
        /// </summary>
        public static object DBGetGuidValue(Guid? guidValue)
        {
            object oCBOValue = null;
            // Guid.Empty and a missing value both become DBNull, matching the reader above, which
            // returns Guid.Empty for null.
            if (!guidValue.HasValue || guidValue == Guid.Empty)
            {
                oCBOValue = System.DBNull.Value;
            }
            else
            {
                oCBOValue = guidValue;
            }

            return oCBOValue;
        }

        /// <summary>
        /// Obtains string value from a DataRow
        /// </summary>
        public static string DBGetStringValue(DataRow dr, string sColumnName)
        {
            string sValue = null;
            if (dr[sColumnName] != System.DBNull.Value)
            {
                sValue = dr[sColumnName].ToString();
            }
            return sValue;
        }

        /// <summary>
        /// Obtains a string representation of a string variable
        /// </summary>
        public static object DBGetStringValue(string sValue)
        {
            object oValue = null;
            // Only null maps to DBNull; an empty string is written as an empty string.
            if (sValue == null)
            {
                oValue = System.DBNull.Value;
            }
            else
            {
                oValue = sValue;
            }
            return oValue;
        }
        #endregion
    }
}
