using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Vision.Defs;
using Vision.Expression.Elements;
using PrireNor.PL.PersistenceEngine.Exceptions;
using PrireNor.PL.PersistenceEngine.Join;
using System.Drawing;
using System.IO;
using Vision.Expression.Elements.Literals;
using System.Globalization;

namespace PrireNor.PL.PersistenceEngine.Format
{
    /// <summary>
    /// This class maintain functionality that format strings needed for use in commands
    /// </summary>
    public class FormatUtil
    {
        /// <summary>
        /// Cache from a Nullable&lt;T&gt; type to its T, filled on first use by ParseValue,
        /// IsNullable and SuggestDataType.
        /// </summary>
        private static Dictionary<Type, Type> underlyingTypes = new Dictionary<Type, Type>();

        /// <summary>
        /// Add ' to the string if there are not there
        /// </summary>
        /// <param name="text">The text to quote</param>
        /// <returns>Quoted string text</returns>
        public static string QuoteString(string text)
        {
            string sResultText = text;

            // Only the first character is checked: "abc" becomes "'abc'", while "'abc" is returned
            // unchanged even without a closing quote. An empty string comes back empty.
            if (text.Length > 0)
            {
                if (!text.Substring(0, 1).Equals("\'"))
                {
                    sResultText = "\'" + text + "\'";
                }
            }

            return sResultText;
        }


        /// <summary>
        /// Remove ' to the string if there are
        /// </summary>
        /// <param name="text">The text to unquote</param>
        /// <returns>Unquoted string text</returns>
        public static string UnquoteString(string text)
        {
            string sResultText = text;

            if (text.Length > 0)
            {
                // A leading single or double quote removes both the first and the last character,
                // whatever the last one is: "'abc'" and "\"abc\"" both give "abc".
                if (text.Substring(0, 1).Equals("\'") || text.Substring(0, 1).Equals("\""))
                {
                   sResultText = text.Substring(1, text.Length - 2);
                }
            }

            return sResultText;
        }

        /// <summary>
        /// Converts a value from an EDataType to a CLR type.
        /// </summary>
        /// <param name="type">The target type</param>
        /// <param name="value">The value to convert</param>
        /// <returns>A primitive type</returns>
        public static object ParseValue(Type type, object value)
        {
            // Both null and DBNull from a data row map to null, so a value-type target gets null
            // rather than its default.
            if (value == null || value == DBNull.Value)
            {
                return null;
            }

            // Easiest case: does the types match?
            if (value.GetType() == type)
            {
                return value;
            }

            // Another easy case
            if (type == typeof(Guid) && value is string)
            {
                return new Guid(value.ToString());
            }

            // If the type is nullable, get its underlying type
            if (underlyingTypes.ContainsKey(type) || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                if (value.GetType() == type)
                {
                    return value;
                }

                Type underlyingType;
                underlyingTypes.TryGetValue(type, out underlyingType);

                if (underlyingType == null)
                {
                    underlyingType = Nullable.GetUnderlyingType(type);
                    underlyingTypes.Add(type, underlyingType);
                }

                if (underlyingType == typeof(Guid) && value is string)
                {
                    return new Guid(value.ToString());
                }

                // Enums are parsed from the value's text, so both a stored name and a stored
                // number are accepted, e.g. "Red" or "2".
                if (underlyingType.IsEnum)
                {
                     return Enum.Parse(underlyingType, value.ToString());
                }

                // Other underlying types go through Convert.ChangeType, e.g. a boxed int 5 becomes
                // 5L for a long? target.
                return Convert.ChangeType(value, underlyingType);
            }

            // Byte arrays are decoded as UTF-8 text or as an image. Any other target gets the
            // array back unchanged.
            if (value is byte[])
            {
                if (type == typeof(string))
                {
                    return Encoding.UTF8.GetString((byte[])value);
                }

                if (type == typeof(Bitmap))
                {
                    MemoryStream ms = new MemoryStream((byte[])value);
                    ms.Seek(0, SeekOrigin.Begin);
                    return new Bitmap(ms);
                }

                return value;
            }

            // A little bit harder case: we should convert
            return Convert.ChangeType(value, type);
        }

        /// <summary>
        /// Converts a value to a format understandable for ADO.NET
        /// </summary>
        /// <param name="value">The value to be converted</param>
        /// <param name="dataType">The data type</param>
        /// <returns>The converted value</returns>
        public static object GetValueForParameter(object value, EDataType dataType)
        {
            // Bitmaps are written as PNG bytes, the reverse of the byte[] to Bitmap branch in
            // ParseValue. Image-typed strings become UTF-8 bytes, mirroring the byte[] to string
            // branch. Everything else passes through.
            if (value is Bitmap)
            {
                Bitmap bitmap = (Bitmap)value;
                MemoryStream ms = new MemoryStream();
                bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                return ms.ToArray();
            }
            else if (dataType == EDataType.Image && value is string)
            {
                return Encoding.UTF8.GetBytes((string)value);
            }
            return value;
        }

        /// <summary>
        /// Determines whether a CLR type is a nullable type and if so, if its value
        /// is equal to null.
        /// </summary>
        /// <param name="value">The value to check</param>
        /// <returns>True if the type is nullable and its value is null</returns>
        public static bool IsNullable(Type type, object value)
        {
            // Three cases count as null: a null reference, an empty string, and DateTime.MinValue
            // in a DateTime? slot. The first two do not look at type.
            if (value == null)
            {
                return true;
            }

            if (value is string && string.IsNullOrEmpty(value.ToString()))
            {
                return true;
            }

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                if (value == null)
                {
                    return true;
                }

                Type underlyingType;
                underlyingTypes.TryGetValue(type, out underlyingType);

                if (underlyingType == null)
                {
                    underlyingType = Nullable.GetUnderlyingType(type);
                    underlyingTypes.Add(type, underlyingType);
                }

                // A boxed DateTime? that has a value is a boxed DateTime, so the direct cast reads
                // it. MinValue is reported as null.
                if (underlyingType == typeof(DateTime) && (DateTime)value == DateTime.MinValue)
                {
                  return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Type of data from column type name (EX: int(10))
        /// </summary>
        /// <param name="sType">Column type</param>
        /// <returns>The data type</returns>
        public static EDataType ParseDataType(string sType)
        {
            string sPrimitiveStringDataType;

            // Find a ( or a whitespace as data type end point
            int indexOfComma = sType.IndexOf('(');
            int indexOfBlank = sType.IndexOf(' ');
            // The base name ends at the first '(' or blank, whichever comes first: "nvarchar(20)"
            // gives "nvarchar", and "int identity" gives "int".
            int indexOfTypeEnd = (indexOfComma != -1 && indexOfBlank != -1) ? Math.Min(indexOfBlank, indexOfComma) :
                                 (indexOfComma != -1) ? indexOfComma :
                                 (indexOfBlank != -1) ? indexOfBlank :
                                 -1;

            if (indexOfTypeEnd == -1)
            {
                sPrimitiveStringDataType = sType;
            }
            else
            {
                sPrimitiveStringDataType = sType.Substring(0, indexOfTypeEnd);
            }

            // Match by more scalar values
            if (string.Compare(sPrimitiveStringDataType, "rowversion", StringComparison.OrdinalIgnoreCase) == 0)
            {
                // None of these names is a substring of any SqlDbType member, so each is renamed
                // to one that is before the search below.
                sPrimitiveStringDataType = "Timestamp";
            }

            // Match by more scalar values
            if (string.Compare(sPrimitiveStringDataType, "numeric", StringComparison.OrdinalIgnoreCase) == 0)
            {
                sPrimitiveStringDataType = "Decimal";
            }

            // Match by more scalar values
            if (string.Compare(sPrimitiveStringDataType, "sql_variant", StringComparison.OrdinalIgnoreCase) == 0)
            {
                sPrimitiveStringDataType = "Variant";
            }

            // Match by more scalar values
            if (string.Compare(sPrimitiveStringDataType, "filestream", StringComparison.OrdinalIgnoreCase) == 0)
            {
                sPrimitiveStringDataType = "Binary";
            }

            // A member of the same name (ignoring case) wins, so "int" is Int and "varchar" is
            // VarChar. Otherwise names are tried in SqlDbType declaration order, and the first one
            // whose name contains the base name wins. With no hit the result stays VarChar.
            string[] names = Enum.GetNames(typeof(SqlDbType));
            SqlDbType eTargetType = SqlDbType.VarChar;
            string exactName = Array.Find(names, n => string.Equals(n, sPrimitiveStringDataType, StringComparison.OrdinalIgnoreCase));

            // Find a enum field case-insensitive wise to contain sPrimitiveStringDataType
            foreach (string name in exactName != null ? new[] { exactName } : names)
            {
                if (name.ToUpperInvariant().Contains(sPrimitiveStringDataType.ToUpperInvariant()))
                {
                    eTargetType = (SqlDbType)Enum.Parse(typeof(SqlDbType), name, true);
                    break;
                }
            }

            // Timestamp, Variant and other members without a case here fall back to VarChar.
            switch (eTargetType)
            {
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
        /// Determines an EDataType from a CLR type.
        /// </summary>
        /// <param name="type">Type</param>
        /// <returns>The suggested data type,</returns>
        public static EDataType SuggestDataType(Type type)
        {
            // Check if the type is a primitive one
            if (type == typeof(int) || type == typeof(short))
            {
                return EDataType.Int;
            }

            if (type == typeof(decimal))
            {
                return EDataType.Decimal;
            }

            if (type == typeof(float) || type == typeof(double))
            {
                return EDataType.Real;
            }

            if (type == typeof(string))
            {
                return EDataType.VarChar;
            }

            if (type == typeof(DateTime))
            {
                return EDataType.DateTime;
            }

            if (type == typeof(bool))
            {
                return EDataType.Boolean;
            }

            if (type == typeof(Guid))
            {
                return EDataType.Guid;
            }

            if (type == typeof(byte[]))
            {
                return EDataType.Binary;
            }

            if (type == typeof(Bitmap))
            {
                return EDataType.Binary;
            }

            if (type.IsEnum)
            {
                return EDataType.Int;
            }

            // If the type is nullable, get its underlying type
            if (underlyingTypes.ContainsKey(type) || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                // A Nullable<T> maps like its T, e.g. int? to Int. Types not listed above, such as
                // long or byte, end in the exception below.
                Type underlyingType;
                underlyingTypes.TryGetValue(type, out underlyingType);

                if (underlyingType == null)
                {
                    underlyingType = Nullable.GetUnderlyingType(type);
                    underlyingTypes.Add(type, underlyingType);
                }

                return SuggestDataType(underlyingType);
            }

            // Otherwise, throw an exception
            throw new ReflectionOperationException("The object type does not match any data type");
        }

        /// <summary>
        /// Suggests a data type from a literal expression object.
        /// </summary>
        /// <param name="literal">Literal object</param>
        /// <returns>The suggested data type.</returns>
        public static EDataType SuggestDataType(Literal literal)
        {
            // Numeric literals with decimals give Double, otherwise Int. Strings that read as
            // dates give DateTime. Anything else falls back to VarChar.
            if (literal is BooleanLiteral)
            {
                return EDataType.Boolean;
            }
            else if (literal is NumericLiteral)
            {
                if ((literal as NumericLiteral).ContainsDecimals())
                {
                    return EDataType.Real;
                }
                else
                {
                    return EDataType.Int;
                }
            }
            else if (literal is StringLiteral)
            {
                if ((literal as StringLiteral).IsDate())
                {
                    return EDataType.DateTime;
                }
                else
                {
                    return EDataType.VarChar;
                }
            }
            else
            {
                return EDataType.VarChar;
            }
        }

        /// <summary>
        /// Get the length of data depend of the data type (Ex: nvarchar(20))
        /// </summary>
        /// <param name="sType">The data type</param>
        /// <returns>Length of data</returns>
        public static int GetSize(string sType)
        {
            // Returns the first number inside the parentheses, -1 for "max" or int.MaxValue, and 0
            // when there are none. For example, "nvarchar(20)" gives 20, "decimal(18,2)" gives 18,
            // "varbinary(max)" gives -1 and "int" gives 0.
            string size = null;

            // Find a possible ( or a whitespace
            int indexOfComma = sType.IndexOf('(');
            int indexOfBlank = sType.IndexOf(' ');
            int indexOfTypeEnd = (indexOfComma != -1 && indexOfBlank != -1) ? Math.Min(indexOfBlank, indexOfComma) :
                                 (indexOfComma != -1) ? indexOfComma :
                                 (indexOfBlank != -1) ? indexOfBlank :
                                 -1;

            if (indexOfTypeEnd == -1)
            {
                indexOfTypeEnd = sType.Length;
            }

            int nAux = indexOfTypeEnd;

            // If after the ( we have the size, get it
            if (nAux < sType.Length && sType[nAux] == '(')
            {
                nAux++;
                indexOfTypeEnd = sType.IndexOf(',', nAux);

                if (indexOfTypeEnd > 0)
                {
                    // eg. nvarchar(20, 5) --> size = 20
                    // or xml(.,10)             size = .
                    size = sType.Substring(nAux, indexOfTypeEnd - nAux);
                }
                else
                {
                    // eg. nvarchar(20) or binary(max)
                    indexOfTypeEnd = sType.IndexOf(')', nAux);
                    size = sType.Substring(nAux, indexOfTypeEnd - nAux);
                }
            }

            int nSize = 0;

            // Parse the size
            if (size != null)
            {
                if (string.Compare(size.Trim(), "max", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    nSize = -1;
                }
                else
                {
                    // int.Parse throws on text that is not a number.
                    nSize = int.Parse(size, CultureInfo.InvariantCulture);

                    // Check int.max and alike
                    if (nSize == int.MaxValue)
                    {
                        nSize = -1;
                    }
                }
            }

            return nSize;
        }

        /// <summary>
        /// Get the function by aggregate value
        /// </summary>
        /// <param name="function">Function to use in aggregate clause</param>
        /// <param name="aggregateColumn">The column in the aggregate clause</param>
        /// <returns>The aggregate clause</returns>
        public static string GetAggregateClause(EAggregateFunction function, string aggregateColumn)
        {
            // Any other function value returns the column bare, without an aggregate.
            switch (function)
            {
                case EAggregateFunction.Average:
                    return string.Format("AVG({0})", aggregateColumn);
                case EAggregateFunction.Count:
                    return string.Format("COUNT({0})", aggregateColumn);
                case EAggregateFunction.Maximum:
                    return string.Format("MAX({0})", aggregateColumn);
                case EAggregateFunction.Minimum:
                    return string.Format("MIN({0})", aggregateColumn);
                case EAggregateFunction.Sum:
                    return string.Format("SUM({0})", aggregateColumn);
                default:
                    return aggregateColumn;
            }
        }

        /// <summary>
        /// Get the class name of the others entity in a relationship using the name of relationship
        /// </summary>
        /// <param name="associationName">The name of the relationship</param>
        /// <returns>The class name</returns>
        public static string GetRelatedClassName(string associationName)
        {
            // Returns the text before the first '_', or the whole name if there is none:
            // "Order_Lines" gives "Order", and "_x" gives "".
            string className = "";

            foreach (char c in associationName)
            {
                // Return the class if there is another the _ character; if not, it is added to class name
                if (c == '_')
                {
                    return className;
                }
                else
                {
                    className += c;
                }
            }

            return className;
        }
        
        /// <summary>
        /// Gets tables name for from clause on commands.
        /// </summary>
        /// <param name="fromList"> List of join elements</param>
        /// <returns> From clause </returns>
        public static string GetFromClause(List<VisionJoinInfo> fromList)
        {
            string result = "";

            // Output follows list order. An entry without OtherTableName writes "table alias", and
            // the others write a LEFT OUTER JOIN, so the base table should come first. E.g.
            // ("Orders","a") followed by a join to Customers b gives "Orders a LEFT OUTER JOIN
            // Customers b ON b.Id = a.CustomerId ".
            foreach (VisionJoinInfo joinInfo in fromList)
            {
                if (string.IsNullOrEmpty(joinInfo.OtherTableName))
                {
                    result += string.Format("{0} {1} ", joinInfo.TableName, joinInfo.Alias);
                }
                else
                {
                    result += string.Format("LEFT OUTER JOIN {0} {1} ON {1}.{2} = {3}.{4} ", joinInfo.OtherTableName, joinInfo.OtherAlias, joinInfo.OtherKey, joinInfo.Alias, joinInfo.ThisKey);
                }
            }

            return result;
        }

        /// <summary>
        /// Writes the specified bytes in a temp file.
        /// </summary>
        /// <param name="bytes">Bytes from BLOB</param>
        /// <returns>File's Path</returns>
        public static string SaveBinaryInTempFile(byte[] bytes)
        {
            // Any write failure yields an empty string instead of an exception, so callers have to
            // check for it.
            try
            {
                string tempFile = GetTempFileName();
                System.IO.File.WriteAllBytes(tempFile, bytes);
                return tempFile;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Gets a Temp File name for file streaming.
        /// </summary>
        /// <returns>Temporal File's Path</returns>
        public static string GetTempFileName()
        {
            // Create a temp file
            string fileName = "BABLOBTemp" + Guid.NewGuid().ToString();
            // GetTempPath ends with a separator, so plain concatenation gives a full path. The
            // Guid keeps names distinct. No file is created here.
            string tempFile = System.IO.Path.GetTempPath() + fileName + ".ba";

            return tempFile;
        }

        /// <summary>
        /// Gets temporal File's contents (Bytes for BLOB).
        /// </summary>
        /// <param name="sFilePath">File's Path</param>
        /// <returns>Bytes for BLOB</returns>
        public static byte[] GetFileContents(string sFilePath)
        {
            // A missing or unreadable file yields null rather than an exception.
            try
            {
                return System.IO.File.ReadAllBytes(sFilePath);
            }
            catch
            {
                return null;
            }
        }
    }
}
