/*
 * Reads typed values from DataRow columns named by a string or by an enum member's name, throwing
 * ApplicationException when a GUID or boolean can't be read. TryGetGuidValue underlies both GUID
 * getters.
 */
using System;
using System.Data;
using PrireNor.Commons.Converter;

namespace PrireNor.Commons.DataBase.Extensions
{
    public static class DataRowExtension
    {
        public static Guid GetGuidValue(this DataRow row, Enum columnName)
        {
            return GetGuidValue(row, columnName.ToString());
        }

        public static Guid GetGuidValue(this DataRow row, string columnName)
        {
            Guid guid;
            // The message shows the raw cell value, so DBNull appears as an empty string.
            if (!TryGetGuidValue(row, columnName, out guid))
                throw new ApplicationException(string.Format("the value '{0}' can not be parsed to guid type!", row[columnName]));

            return guid;
        }

        public static bool TryGetGuidValue(this DataRow row, Enum columnName, out Guid value)
        {
            return TryGetGuidValue(row, columnName.ToString(), out value);
        }

        /// <summary>
        /// Succeeds for a Guid value or a 36-character string in hyphenated form; DBNull, other
        /// types and other lengths give false with Guid.Empty, while a 36-character string that
        /// isn't a GUID makes the Guid constructor throw FormatException.
        /// </summary>
        public static bool TryGetGuidValue(this DataRow row, string columnName, out Guid value)
        {
            bool findedSuccessful = true;
            object objectGuidValue = row[columnName];
            if (objectGuidValue.GetType().IsAssignableFrom(typeof(Guid)))
            {
                value = (Guid)objectGuidValue;
            }
            else if (objectGuidValue.GetType().IsAssignableFrom(typeof(string)) && ((string)objectGuidValue).Length == 36)
            {
                value = new Guid((string)objectGuidValue);
            }
            else
            {
                value = Guid.Empty;
                findedSuccessful = false;
            }

            return findedSuccessful;
        }

        public static bool GetBooleanValue(this DataRow row, Enum columnName)
        {
            return GetBooleanValue(row, columnName.ToString());
        }

        public static bool GetBooleanValue(this DataRow row, string columnName)
        {
            object value = row[columnName];
            // Other values are converted by ConvertType.To<bool> and the result is cast.
            if (value == System.DBNull.Value)
                throw new ApplicationException("Get Boolean value in column " + columnName + " is not possible when value is null");

            return (bool)ConvertType.To<bool>(value);
        }

        public static int GetIntValue(this DataRow row, Enum columnName)
        {
            return GetIntValue(row, columnName.ToString());
        }

        public static int GetIntValue(this DataRow row, string columnName)
        {
            // Goes through ToString, so 42 stored as a long or as the string '42' both give 42,
            // while DBNull yields an empty string and int.Parse throws FormatException.
            return int.Parse(row[columnName].ToString());
        }

        public static string GetStringValue(this DataRow row, Enum columnName)
        {
            return GetStringValue(row, columnName.ToString());
        }

        public static string GetStringValue(this DataRow row, string columnName)
        {
            // DBNull comes back as an empty string rather than null.
            return row[columnName].ToString();
        }
    }
}
