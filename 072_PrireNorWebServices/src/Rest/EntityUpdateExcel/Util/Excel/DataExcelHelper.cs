/*
 * Converts one-based column numbers into Excel column letters and builds SHA-256 fingerprints of
 * row values. GetHash drops the last value of an entity's dictionary and passes the rest to
 * GetHashFromRow. That method joins the values into a comma-separated string and hashes it into a
 * lowercase hex string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace PrireNor.Web.Services.Rest.EntityUpdateExcel.Util.Excel
{
    public class DataExcelHelper
    {
        /// <summary>
        /// Works like bijective base 26. For 28, modulo is (27 % 26) = 1, which gives 'B', and the
        /// dividend becomes 27 / 26 = 1; then modulo is 0, which gives 'A', and the dividend
        /// becomes 0, so the result is "AB". Zero or negative input returns an empty string.
        /// </summary>
        internal static string NumberToColumnName(int columnNumber)
        {
            int dividend = columnNumber;
            string columnName = string.Empty;
            while (dividend > 0)
            {
                int modulo = (dividend - 1) % 26;
                columnName = Convert.ToChar(65 + modulo) + columnName;
                dividend = ((dividend - modulo) / 26);
            }
            return columnName;
        }

        /// <summary>
        /// Hashes every value except the last one in the dictionary's enumeration order. A
        /// dictionary with one entry or none leaves an empty list, and Aggregate then throws
        /// InvalidOperationException.
        /// </summary>
        internal static string GetHash(Dictionary<Guid, object> entityValues)
        {
            return GetHashFromRow(entityValues.Select(s => { return s.Value; })
                                              .Reverse()
                                              .Skip(1)
                                              .Reverse()
                                              .ToList());
        }

        /// <summary>
        /// Nulls become "&lt;null&gt;" so they still take a position; for example [1, null, "x"]
        /// hashes the text "1,&lt;null&gt;,x". An empty list makes Aggregate throw.
        /// </summary>
        internal static string GetHashFromRow(List<object> elements)
        {
            return ComputeSha256Hash(elements.Select(x => (x ?? "<null>").ToString()).Aggregate((i, j) => i + "," + j));
        }

        private static string ComputeSha256Hash(string rawData)
        {
            // Create a SHA256   
            using (SHA256 sha256Hash = SHA256.Create())
            {
                // ComputeHash - returns byte array  
                byte[] bytes = sha256Hash.ComputeHash(Encoding.UTF8.GetBytes(rawData));

                // Convert byte array to a string   
                StringBuilder builder = new StringBuilder();
                for (int i = 0; i < bytes.Length; i++)
                {
                    // "x2" writes each byte as two lowercase hex digits, so the 32-byte digest
                    // always becomes 64 characters.
                    builder.Append(bytes[i].ToString("x2"));
                }
                return builder.ToString();
            }
        }
    }
}
