using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.IO;
using System.Globalization;
using System.Data;
using Vision.Persistence.Join;
using Vision.Persistence.Exceptions;
using Prirenor.Commons;
using Vision.Expression.Elements;
using Vision.Expression.Elements.Literals;
using Vision.Defs;

namespace Vision.Persistence.Format
{
    /// <summary>
    /// Provides utility methods to manage SQL format values
    /// </summary>
    public class FormatUtil
    {
        /// <summary>
        /// Caches the underlying type of each Nullable&lt;T&gt; seen; it is filled lazily by
        /// ParseValue, IsNullable and SuggestDataType.
        /// </summary>
        private static Dictionary<Type, Type> underlyingTypes = new Dictionary<Type, Type>();

        /// <summary>
        /// Quotes a string
        /// </summary>
        /// <param name="text">The string</param>
        /// <returns>The string quoted</returns>
        public static String QuoteString(String text)
        {            
            String sRet = text;
            // An empty string, or one already starting with a single quote, is returned unchanged;
            // embedded quotes are not escaped.
            if (text.Length > 0 && !text.Substring(0, 1).Equals("'"))
            {
                sRet = "'" + text + "'";
            }
            return sRet;
        }

        /// <summary>
        /// Quotes a string
        /// </summary>
        /// <param name="text">The string</param>
        /// <returns>The string unquoted</returns>
        public static String UnquoteString(String text)
        {
            String sRet = text;
            if (text.Length > 0)
            {
                // Only the first character is checked; the last character is dropped on the
                // assumption that it is the matching quote.
                if (text.Substring(0, 1).Equals("'") || text.Substring(0, 1).Equals("\""))
                {
                    sRet = text.Substring(1, text.Length - 2);
                }
            }
            return sRet;
        }

        /// <summary>
        /// Converts to the expected data type
        /// </summary>
        /// <param name="type">The expected type</param>
        /// <param name="value">The value to convert</param>
        /// <returns>The value converted to the type</returns>
        public static Object ParseValue(Type type, Object value)
        {
            // check null case
            if (value == null || value == DBNull.Value)
            {
                return null;
            }

            // check type compatibility
            if (value.GetType() == type)
            {
                return value;
            }

            // guid parsing
            if (type == typeof(Guid) && value is String)
            {
                return new Guid(value.ToString());
            }

            // Nullable types go through their underlying type, so an int? column value is
            // converted to int before being boxed.
            if (underlyingTypes.ContainsKey(type) || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>)))
            {
                // check type compatibility
                if (value.GetType() == type)
                {
                    return value;
                }

                Type genericType;
                underlyingTypes.TryGetValue(type, out genericType);

                // A type is stored only after the check above proved it Nullable<T>, so
                // GetUnderlyingType never yields null here.
                if (genericType == null)
                {
                    // store in cache for an later use
                    genericType = Nullable.GetUnderlyingType(type);
                    underlyingTypes.Add(type, genericType);
                }

                if (genericType == typeof(Guid) && value is String)
                {
                    return new Guid(value.ToString());
                }

                // Enum values are parsed from their text, so both a name and a numeric string are
                // accepted.
                if (genericType.IsEnum)
                {
                    return Enum.Parse(genericType, value.ToString());
                }
                                
                return Convert.ChangeType(value, genericType);
            }
            else
            {
                // Byte arrays are decoded as UTF-8 text or as an image when the target asks for
                // it; any other target gets the array back as is.
                byte[] bytes = value as byte[];
                if (bytes != null)
                {
                    if (type == typeof(String))
                    {
                        return System.Text.Encoding.UTF8.GetString(bytes);
                    }
                    if (type == typeof(Bitmap))
                    {
                        MemoryStream stream = null;

                        try
                        {
                            using (stream = new MemoryStream(bytes))
                            {
                                stream.Seek(0, SeekOrigin.Begin);
                                // The image is read inside the using block, so the stream is
                                // disposed once the image is returned.
                                return Image.FromStream(stream, true, false);
                            }
                        }
                        finally
                        {
                            if (stream != null)
                            {
                                stream.Dispose();
                            }
                            stream = null;
                        }

                    }
                    return value;
                }
                else
                {                    
                    return Convert.ChangeType(value, type);
                }
            }
        }

        /// <summary>
        /// Gets the parameter value for the database engine
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <param name="dataType">The data type</param>
        /// <returns>The object value to set</returns>
        public static Object GetValueForParameter(Object value, EDataType dataType)
        {
            // sets an image
            if (value is Bitmap)
            {
                MemoryStream memory = null;
                Bitmap bmp = null;
                try
                {
                    using (bmp = (Bitmap)value)
                    {
                        using (memory = new MemoryStream())
                        {
                            bmp.Save(memory, System.Drawing.Imaging.ImageFormat.Png);
                            return memory.ToArray();
                        }
                    }
                }
                finally
                {
                    if (bmp != null)
                    {
                        bmp.Dispose();
                    }
                    bmp = null;
                    if (memory != null)
                    {
                        memory.Dispose();
                    }
                    memory = null;
                }
            }
            // sets an image column from a string (string encoding)
            if (dataType == EDataType.Image && value is string)
            {
                return System.Text.Encoding.UTF8.GetBytes((string)value);
            }
            // normal value
            return value;
        }

        /// <summary>
        /// Checks if the value is null
        /// </summary>
        /// <param name="type">The type informed in the model</param>
        /// <param name="value">The value to check</param>
        /// <returns>True if the value is in fact null</returns>
        public static Boolean IsNullable(Type type, Object value)
        {
            if (value == null)
            {
                return true;
            }

            // An empty string counts as null.
            if (value is string && string.IsNullOrEmpty(value.ToString()))
            {
                return true;
            }

            if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(Nullable<>)))
            {
                if (value == null)
                {
                    return true;
                }

                Type genericType;
                underlyingTypes.TryGetValue(type, out genericType);

                if (genericType == null)
                {
                    // store in cache for an later use
                    genericType = Nullable.GetUnderlyingType(type);
                    underlyingTypes.Add(type, genericType);
                }

                // For DateTime? a value of DateTime.MinValue counts as null.
                if (genericType == typeof(DateTime) && DateTime.MinValue == (DateTime)value)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the data type from the metadata
        /// </summary>
        /// <param name="sType">The type informed in the model</param>
        /// <returns>The data type</returns>
        public static EDataType ParseDataType(string sType)
        {            
            string sTypeName;

            // skip size or precision information
            int iIndexOfParenthesis = sType.IndexOf('(');
            int iIndexOfSpace = sType.IndexOf(' ');
            int iStart = (iIndexOfParenthesis != -1 && iIndexOfSpace != -1) ? Math.Min(iIndexOfSpace, iIndexOfParenthesis) : ((iIndexOfParenthesis != -1) ? iIndexOfParenthesis : ((iIndexOfSpace != -1) ? iIndexOfSpace : -1));
            if (iStart == -1)
            {
                sTypeName = sType;
            }
            else
            {                
                sTypeName = sType.Substring(0, iStart);
            }
            
            // These names have no SqlDbType of the same spelling, so they are mapped to one before
            // the lookup below.
            if (string.Compare(sTypeName, "rowversion", StringComparison.OrdinalIgnoreCase) == 0)
            {
                sTypeName = "Timestamp";
            }
            if (string.Compare(sTypeName, "numeric", StringComparison.OrdinalIgnoreCase) == 0)
            {
                sTypeName = "Decimal";
            }
            if (string.Compare(sTypeName, "sql_variant", StringComparison.OrdinalIgnoreCase) == 0)
            {
                sTypeName = "Variant";
            }
            if (string.Compare(sTypeName, "filestream", StringComparison.OrdinalIgnoreCase) == 0)
            {
                sTypeName = "Binary";
            }
            
            string[] typeNames = Enum.GetNames(typeof(SqlDbType));

            SqlDbType sqlDbType = SqlDbType.VarChar;
            // A member of the same name (ignoring case) wins, so "int" is Int and "varchar" is VarChar;
            // otherwise the first SqlDbType name containing the text wins, and a name matching none
            // stays VarChar.
            string exactName = Array.Find(typeNames, n => string.Equals(n, sTypeName, StringComparison.OrdinalIgnoreCase));
            foreach (string s in exactName != null ? new[] { exactName } : typeNames)
            {
                if (s.ToUpperInvariant().Contains(sTypeName.ToUpperInvariant()))
                {
                    sqlDbType = (SqlDbType)Enum.Parse(typeof(SqlDbType), s, true);
                    break;
                }
            }        
            switch (sqlDbType) {
                case SqlDbType.BigInt:
                    return EDataType.BigInt;
                case SqlDbType.Binary:
                    return EDataType.Binary;
                case SqlDbType.Char:
                    return EDataType.Char;
                case SqlDbType.Date:
                    return EDataType.DateTime;
                case SqlDbType.DateTime:
                    return EDataType.DateTime;
                case SqlDbType.Decimal:
                    return EDataType.Decimal;
                case SqlDbType.Float:
                    return EDataType.Real;
                case SqlDbType.Image:
                    return EDataType.Image;
                case SqlDbType.Int:
                    return EDataType.Int;
                case SqlDbType.Money:
                    return EDataType.Money;
                case SqlDbType.NChar:
                    return EDataType.NChar;
                case SqlDbType.NText:
                    return EDataType.NText;
                case SqlDbType.NVarChar:
                    return EDataType.NVarChar;
                case SqlDbType.Real:
                    return EDataType.Float;
                // SmallDateTime maps to SmallDateTime, not DateTime.
                case SqlDbType.SmallDateTime:
                    return EDataType.SmallDateTime;
                case SqlDbType.SmallInt:
                    return EDataType.SmallInt;
                case SqlDbType.Text:
                    return EDataType.Text;
                case SqlDbType.TinyInt:
                    return EDataType.TinyInt;
                case SqlDbType.VarBinary:
                    return EDataType.VarBinary;
                case SqlDbType.VarChar:
                    return EDataType.VarChar;
                default:
                    return EDataType.VarChar;
            }
        }

        /// <summary>
        /// Gets the data type by value
        /// </summary>
        /// <param name="type">The type in the model</param>
        /// <returns>The data type</returns>
        public static EDataType SuggestDataType(Type type)
        {
            // int
            if (type == typeof(Int32) || type == typeof(Int16) || type == typeof(Int64))
            {
                return EDataType.Int;
            }

            // decimal
            if (type == typeof(Decimal))
            {
                return EDataType.Decimal;
            }

            // double
            if (type == typeof(Double) || type == typeof(Single))
            {
                return EDataType.Real;
            }

            // varchar
            if (type == typeof(String))
            {
                return EDataType.VarChar;
            }

            // datetime
            if (type == typeof(DateTime))
            {
                return EDataType.DateTime;
            }

            // bit
            if (type == typeof(Boolean))
            {
                return EDataType.Boolean;
            }

            // guid
            if (type == typeof(Guid))
            {
                return EDataType.Guid;
            }

            // binary
            if (type == typeof(byte[]))
            {
                return EDataType.Binary;
            }

            // image
            if (type == typeof(Bitmap))
            {
                return EDataType.Binary;
            }

            // enumerations
            if (type.IsEnum)
            {
                return EDataType.Int;
            }

            if (underlyingTypes.ContainsKey(type) || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>)))
            {
                Type genericType;
                underlyingTypes.TryGetValue(type, out genericType);

                if (genericType == null)
                {
                    // store in cache for an later use
                    genericType = Nullable.GetUnderlyingType(type);
                    underlyingTypes.Add(type, genericType);
                }

                // Recurses with the underlying type, so int? yields Int; an unknown underlying
                // type throws the same exception below.
                return SuggestDataType(genericType);
            }            
            throw new ReflectionOperationException("The object type does not match any data type");
        }

        /// <summary>
        /// Guess the parameter data type by the literal
        /// </summary>
        /// <param name="literal">The literal</param>
        /// <returns>A data type</returns>
        public static EDataType SuggestDataType(Literal literal)
        {            
            if (literal is BooleanLiteral)
                return EDataType.Boolean;

            var numLiteral = literal as NumericLiteral;
            if (numLiteral != null)
            {
                // Numeric literals with decimals become Real (SQL float), never Decimal.
                if (numLiteral.ContainsDecimals())
                    return EDataType.Real;

                return EDataType.Int;
            }

            var strLiteral = literal as StringLiteral;
            if (strLiteral != null)
            {
                if (strLiteral.IsDate())
                    return EDataType.DateTime;

                return EDataType.VarChar;
            }

            // default
            return EDataType.VarChar;
        }

        /// <summary>
        /// Gets the size from the metadata
        /// </summary>
        /// <param name="sType">The type informed in the model</param>
        /// <returns>The size</returns>
        public static int GetSize(string sType)
        {
            string sSize = null;

            // skip size or precision information
            int iIndexOfParenthesis = sType.IndexOf('(');
            int iIndexOfSpace = sType.IndexOf(' ');

            // Finds where the type name ends, the same way ParseDataType does.
            int iEnd = (iIndexOfParenthesis != -1 && iIndexOfSpace != -1) ? Math.Min(iIndexOfSpace, iIndexOfParenthesis) : ((iIndexOfParenthesis != -1) ? iIndexOfParenthesis : ((iIndexOfSpace != -1) ? iIndexOfSpace : -1));
            if (iEnd == -1)
            {
                iEnd = sType.Length;
            }

            int iStart = iEnd;
            if (iStart < sType.Length && sType[iStart] == '(')
            {
                iStart++;

                // With a comma only the part before it is kept, so "decimal(18,2)" gives 18 and
                // the scale is dropped.
                iEnd = sType.IndexOf(',', iStart);
                if (iEnd > 0)
                {
                    // skip precision
                    sSize = sType.Substring(iStart, iEnd - iStart);
                }
                else
                {
                    // With no closing parenthesis IndexOf returns -1 and Substring throws.
                    iEnd = sType.IndexOf(')', iStart);

                    // include size
                    sSize = sType.Substring(iStart, iEnd - iStart);
                }
            }
            int iSize = 0;
            if (sSize != null)
            {
                if (string.Compare(sSize.Trim(), "max", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // "max" maps to -1; a type with no parenthesis gives 0.
                    iSize = -1;
                }
                else
                {
                    iSize = int.Parse(sSize, CultureInfo.InvariantCulture);

                    // a max size may be reported as Int32.MaxValue instead of -1
                    if (iSize == Int32.MaxValue)
                    {
                        iSize = -1;
                    }
                }
            }

            return iSize;
        }

        /// <summary>
        /// Gets the select clause for an aggregate function
        /// </summary>
        /// <param name="function">Aggregate function</param>
        /// <param name="aggregateColumn">Column for aggregate</param>
        /// <returns>The sql clause</returns>
        public static String GetAggregateClause(EAggregateFunction function, String aggregateColumn)
        {

            switch (function)
            {
                case EAggregateFunction.Average:
                    return String.Format("AVG({0})", aggregateColumn);

                case EAggregateFunction.Count:
                    return String.Format("COUNT({0})", aggregateColumn);

                case EAggregateFunction.Maximum:
                    return String.Format("MAX({0})", aggregateColumn);

                case EAggregateFunction.Minimum:
                    return String.Format("MIN({0})", aggregateColumn);

                case EAggregateFunction.Sum:
                    return String.Format("SUM({0})", aggregateColumn);
            }

            // An unknown function returns the column alone, without aggregation.
            return aggregateColumn;
        }

        /// <summary>
        /// Gets the association class name
        /// </summary>
        /// <param name="associationName">Name of a table relationship</param>
        /// <returns>The class name associated to the table relationship name</returns>
        public static String GetRelatedClassName(String associationName)
        {
            String sClassName = "";
            foreach (char c in associationName)
            {
                // Returns the text before the first underscore; for example "Order_Customer" gives
                // "Order", and a name with no underscore comes back whole.
                if (c == '_')
                {
                    return sClassName;
                }
                else
                {
                    sClassName += c;
                }
            }
            return sClassName;
        }

        /// <summary>
        /// Gets the from clause for all joins for a table
        /// </summary>
        /// <param name="fromList">List of joins</param>
        /// <returns>Parentheses expression with the from clause</returns>
        public static String GetFromClause(List<VisionJoinInfo> fromList)
        {
            String sFrom = "";
            foreach (VisionJoinInfo join in fromList)
            {
                // An entry with no other table adds the base "table alias" text; the rest become
                // LEFT OUTER JOINs, so the base entry should come first in the list.
                if (String.IsNullOrEmpty(join.OtherTableName))
                {
                    sFrom = sFrom + string.Format("{0} {1} ", join.TableName, join.Alias);
                }
                else
                {
                    // Example: OtherTableName "Customer", OtherAlias "b", OtherKey "Id", Alias
                    // "a", ThisKey "CustomerId" gives "LEFT OUTER JOIN Customer b ON b.Id =
                    // a.CustomerId ".
                    sFrom = sFrom + string.Format("LEFT OUTER JOIN {0} {1} ON {1}.{2} = {3}.{4} ", join.OtherTableName, join.OtherAlias, join.OtherKey, join.Alias, join.ThisKey);
                }
            }

            return sFrom;
        }

        /// <summary>
        /// Gets the foreign key join for a table to delete given a list of joins
        /// </summary>
        /// <param name="fromList">List of joins</param>
        /// <param name="tableFromDelete">Table to delete from</param>
        /// <returns>Join key name</returns>
        public static String[] GetOtherKey(List<VisionJoinInfo> fromList, String tableFromDelete)
        {
            String[] joinField = new String[2];
            foreach (VisionJoinInfo join in fromList)
            {
                // Only the first join entry for the table is used; with none both slots stay null.
                if (!String.IsNullOrEmpty(join.OtherTableName) && join.TableName == tableFromDelete)
                {
                    joinField[0] = join.ThisKey;
                    joinField[1] = join.Alias + "." + join.ThisKey;
                    break;
                }
            }

            return joinField;
        }
        // ---------------------------- FILESTREAM METHODS ----------------------------------

        /// <summary>
        /// Saves a bytes array in a temporary file and return the temporary file name
        /// </summary>
        /// <param name="bytes">The bytes array to save</param>
        /// <returns>Temp file name</returns>
        public static String SaveBinaryInTempFile(byte[] bytes)
        {
            try
            {
                string sTempFile = FormatUtil.GetTempFileName();
                System.IO.File.WriteAllBytes(sTempFile, bytes);

                return sTempFile;
            }
            catch
            {
                // Any write failure is swallowed and an empty string returned, so callers must
                // check for it.
                return "";
            }
        }

        /// <summary>
        /// Get Temp file name
        /// </summary>
        /// <returns>The Temp file name</returns>
        public static String GetTempFileName()
        {
            // A new Guid in every name keeps concurrent temp files from clashing.
            string sTempFile = "BABLOBTemp" + Guid.NewGuid() + ".ba";
        
            string sFullpath = Path.Combine(FormatUtil.GetTempDirectory(), sTempFile);

            return sFullpath;
        }

        /// <summary>
        /// Gets Temp directory
        /// </summary>
        /// <returns>The temp directory name</returns>
        public static String GetTempDirectory()
        {
            string sTempDirectory = Path.Combine(Path.GetTempPath(), "prirenorBlobs");

            if (!Directory.Exists(sTempDirectory))
            {
                Directory.CreateDirectory(sTempDirectory);
            }

            return sTempDirectory;
        }

        /// <summary>
        /// Get the Conetns of a filei in byte array
        /// </summary>
        /// <param name="sFilePath">Path of the file to be readed</param>
        /// <returns>Contents of the file in byte array</returns>
        public static byte[] GetFileContents(string sFilePath)
        {
            try
            {
                return System.IO.File.ReadAllBytes(sFilePath);
            }
            catch
            {
                // A read failure is swallowed and returns null.
                return null;
            }
        }
    }
}
