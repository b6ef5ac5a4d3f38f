using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;

using System.Data;

using Prirenor.Expression.Elements;
using Prirenor.Expression.Elements.Literals;

using Prirenor.Persistence.Exceptions;
using System.Data.Linq.Mapping;

using Prirenor.Persistence.Join;

using Prirenor.Expression.Util;
using Prirenor.Expression.Interface;
using System.IO;
using Prirenor.DA.Defs;
using System.Drawing.Imaging;
using System.Drawing;
using Prirenor.Persistence.Mapping;

namespace Prirenor.Persistence.Format
{
	/// <summary>
	/// Static class to handle backend data type formatting and operating
	/// </summary>
	public class FormatUtil
	{
        /// <summary>
        /// Quotes a string
        /// </summary>
        /// <param name="text">String to quote</param>
        /// <returns>Quoted string</returns>
        public static string QuoteString(string text)
        {
            // Quotes only when the text does not already start with a single quote, so quoting
            // twice is harmless: abc becomes 'abc', and 'abc' stays as is. Empty text is returned
            // unchanged.
            string sQuotedString = text;
            if (text.Length > 0 && !text.Substring(0, 1).Equals("'"))
            {
                sQuotedString = "'" + text + "'";
            }
            return sQuotedString;
        }

        /// <summary>
        /// Unquotes a string
        /// </summary>
        /// <param name="text">String to unquote</param>
        /// <returns>Unquoted string</returns>
        public static string UnquoteString(string text)
        {
            string sUnQuotedString = text;
            if (text.Length > 0)
            {
                // Only the first character is checked. When it is a single or double quote, both
                // the first and the last character are removed, so "abc" becomes abc.
                if (text.Substring(0, 1).Equals("'") || text.Substring(0, 1).Equals("\""))
                {
                    sUnQuotedString = text.Substring(1, text.Length - 2);
                }
            }
            return sUnQuotedString;
        }

		/// <summary>
		/// Parses a value according to a .NET Type
		/// </summary>
		/// <param name="type">Type as filter</param>
		/// <param name="value">Value to convert</param>
		/// <returns>Object converted into Type type</returns>
		public static object ParseValue(Type type, object value)
		{
			// DBNull from a data reader maps to null, so callers see empty columns as null rather
			// than as DBNull.
			if (value == null || value == System.DBNull.Value)
			{
				return null;
			}

            //If the value is at
            if (value.GetType() == type)
            {
                return value;
            }

            //In some databases the Guids must be returned as strings
            if (type == typeof(Guid) && value is string)
            {
                return new Guid(value.ToString());
            }

			//Support for nullable type
            if (underlyingTypes.ContainsKey(type) || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>)))
			{
				//If the value is at
				if (value.GetType() == type)
				{
					return value;
				}

                //If the underlying type is a guid and the value from the database is string
                Type underlyingType;
                // Underlying types are cached per Nullable type on first use, so the cache only
                // ever holds Nullable<T> entries.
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

                // Enum.Parse accepts the member name or its numeric text, so both stored forms map
                // to the enum.
                if (underlyingType.IsEnum)
                {
                    return Enum.Parse(underlyingType, value.ToString());
                }

                // A boxed T is what a Nullable<T> property accepts. For example, a long 5 from the
                // database becomes an int 5 for an int? target.
                return Convert.ChangeType(value, underlyingType);
			}

			if (value is byte[] && !(type is byte[]))
			{
                //STRING
				if (type == typeof(string))
				{
					// Byte content is decoded as UTF-8 text for string targets.
					return Encoding.UTF8.GetString((byte[])value);
				}
                else if (type == typeof(System.Drawing.Bitmap))
                {
                    var stream = new MemoryStream((byte[]) value);

                    try
                    {
                        stream.Seek(0, SeekOrigin.Begin);
                        return System.Drawing.Image.FromStream(stream, true, validateImageData: false);
                    }
                    finally
                    {
                        if (stream != null)
                        {
                            stream.Dispose();
                        }
                    }
                }

				// Other targets receive the raw byte array unchanged.
				return value;
			}

            // Remaining cases use Convert.ChangeType, which throws InvalidCastException or
            // FormatException when the value cannot become the target type.
            return Convert.ChangeType(value, type);
		}

		/// <summary>
		/// Gets an equivalent value of a .NET object that represets .NET object for a paremeter
		/// </summary>
		/// <param name="value">The value to transform</param>
		/// <returns>Equivalent value</returns>
        public static object GetValueForParameter(object value, EDataType dataType)
        {
            //Special to read image.Convert to bytes to prevent image is full load in database driver
            if (value is System.Drawing.Bitmap)
            {
                // The bitmap is written as PNG bytes and then disposed, so the caller must not use
                // it after this call.
                System.Drawing.Bitmap bitmap = value as System.Drawing.Bitmap;

                var stream = new MemoryStream();

                try
                {
                    using (bitmap)
                    {
                        using (stream)
                        {
                            //Convert image to bytes
                            bitmap.Save(stream, ImageFormat.Png);
                            return stream.ToArray();
                        }
                    }
                }
                finally
                {
                    if (bitmap != null)
                    {
                        bitmap.Dispose();
                    }

                    if (stream != null)
                    {
                        stream.Dispose();
                    }
                }
            }
            else if (dataType == EDataType.Image && value is string)
            {
                //Text convert to binary
                return Encoding.UTF8.GetBytes((string)value);
            }
            // Any other value goes to the parameter unchanged, including strings for types other
            // than Picture.
            return value;
        }

        /// <summary>
        /// Indicates if a field is nullable
        /// </summary>
        /// <param name="type">Type needed for persistence fields</param>
        /// <param name="value">Value of the attribute</param>
        /// <returns>True or False if the field is nullable or not</returns>
        public static bool IsNullable(Type type, object value)
        {

            //Obvious cases
            if (value == null)
            {
                return true;
            }

            // An empty string counts as null whatever the declared type.
            if (value as string != null && string.IsNullOrEmpty(value.ToString()))
            {
                return true;
            }

            //.NET standard nullable type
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

                // Only Nullable<DateTime> treats DateTime.MinValue as null. A plain DateTime value
                // of MinValue gives false.
                if (underlyingType == typeof(DateTime) && (DateTime)value == DateTime.MinValue)
                {
                    return true;
                }
            }

            // Non-null values of other types, including numeric zero, are reported as not
            // nullable.
            return false;
        }

		/// <summary>
		/// Parses a datatype from the database definition
		/// </summary>
		/// <param name="sType">Datatype as defined in the definition</param>
		/// <returns>Parsed EDataType enumeration</returns>
		public static EDataType ParseDataType(string sType)
		{
            //First split the type declaration
            string sDataType;

            // Parse the database field type
            int parenPos = sType.IndexOf('(');
            // The base name ends at the first '(' or space, whichever comes first: "decimal(18,
            // 2)" gives decimal and "int identity" gives int.
            int spacePos = sType.IndexOf(' ');

            int pos = (parenPos != -1 && spacePos != -1) ? Math.Min(spacePos, parenPos) :
                        (parenPos != -1) ? parenPos :
                        (spacePos != -1) ? spacePos : -1;


            if (pos == -1)
            {
                sDataType = sType;
            }
            else
            {
                sDataType = sType.Substring(0, pos);
            }

            // Names that differ from the SqlDbType member names are renamed before the lookup,
            // e.g. numeric becomes Decimal.
            if (String.Compare(sDataType, "rowversion", StringComparison.OrdinalIgnoreCase) == 0)
            {
                sDataType = "Timestamp";
            }
            if (String.Compare(sDataType, "numeric", StringComparison.OrdinalIgnoreCase) == 0)
            {
                sDataType = "Decimal";
            }
            if (String.Compare(sDataType, "sql_variant", StringComparison.OrdinalIgnoreCase) == 0)
            {
                sDataType = "Variant";
            }
            if (String.Compare(sDataType, "filestream", StringComparison.OrdinalIgnoreCase) == 0)
            {
                sDataType = "Binary";
            }

            //Otherwise try to map it to a .NET datatype
            var dbTypes = Enum.GetNames(typeof(SqlDbType));
            // A name that matches nothing stays VarChar.
            SqlDbType dbType = SqlDbType.VarChar;
            // A member of the same name (ignoring case) wins, so int is Int and varchar is VarChar.
            // Otherwise the first name in value order that contains the text wins.
            string exactName = Array.Find(dbTypes, s => String.Equals(s, sDataType, StringComparison.OrdinalIgnoreCase));
            foreach (string s in exactName != null ? new[] { exactName } : dbTypes)
            {
                if (s.ToUpperInvariant().Contains(sDataType.ToUpperInvariant()))
                {
                    dbType = (SqlDbType)Enum.Parse(typeof(SqlDbType), s, true);
                    break;
                }
            }

            switch (dbType)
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

                case SqlDbType.Money:
                    return EDataType.Money;

                case SqlDbType.Float:
                    return EDataType.Float;

                case SqlDbType.Real:
                    return EDataType.Real;

                case SqlDbType.Image:
                    return EDataType.Image;

                case SqlDbType.Int:
                    return EDataType.Int;

                case SqlDbType.NChar:
                    return EDataType.NChar;

                case SqlDbType.NText:
                    return EDataType.NText;

                case SqlDbType.NVarChar:
                    return EDataType.NVarChar;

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

            }

            // SqlDbType members without a case above also end up as Varchar.
            return EDataType.VarChar;
        }

        /// <summary>
        /// Maps a CLR type to a storage type by exact type match. short and enums share Int, and
        /// Bitmap and byte[] share Binary. Unlisted types throw ReflectionOperationException.
        /// </summary>
        public static EDataType SuggestDataType(Type type)
        {
            if (type == typeof(int) || type == typeof(short))
            {
                return EDataType.Int;
            }
            else if (type == typeof(long))
            {
                return EDataType.BigInt;
            }
            else if (type == typeof(decimal))
            {
                return EDataType.Decimal;
            }
            else if (type == typeof(float) || type == typeof(double))
            {
                return EDataType.Float;
            }
            else if (type == typeof(string))
            {
                return EDataType.VarChar;
            }
            else if (type == typeof(DateTime))
            {
                return EDataType.DateTime;
            }
            else if (type == typeof(bool))
            {
                return EDataType.Boolean;
            }
            else if (type == typeof(Guid))
            {
                return EDataType.Guid;
            }
            else if (type == typeof(byte[]))
            {
                return EDataType.Binary;
            }
            else if (type == typeof(Bitmap))
            {
                return EDataType.Binary;
            }
            else if (type.IsEnum)
            {
                return EDataType.Int;
            }
            else if (underlyingTypes.ContainsKey(type) || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>)))
            {
                Type underlyingType;
                underlyingTypes.TryGetValue(type, out underlyingType);
                if (underlyingType == null)
                {
                    underlyingType = Nullable.GetUnderlyingType(type);
                    underlyingTypes.Add(type, underlyingType);
                }
                
                // Nullable<T> gets the same data type as T, e.g. int? gives Int.
                return SuggestDataType(underlyingType);
            }
            else
            {
                throw new ReflectionOperationException("The object type does not match any data type");
            }
        }

        /// <summary>
        /// Infers a data type from a parsed literal. Numbers with decimals give Float, string
        /// literals that read as dates give DateTime, and anything else gives Varchar.
        /// </summary>
        public static EDataType SuggestDataType(Literal literal)
        {
            if (literal as BooleanLiteral != null)
            {
                return EDataType.Boolean;
            }
            else if (literal as NumericLiteral != null)
            {
                NumericLiteral numericLiteral = literal as NumericLiteral;
                if (numericLiteral.ContainsDecimals())
                {
                    return EDataType.Float;
                }
                else
                {
                    return EDataType.Int;
                }
            }
            else if (literal as StringLiteral != null)
            {
                StringLiteral stringLiteral = literal as StringLiteral;
                if (stringLiteral.IsDate())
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
        /// Returns the length or precision inside the parentheses: nvarchar(50) gives 50,
        /// decimal(18,2) gives 18, varchar(max) gives -1, and a type without parentheses gives 0.
        /// </summary>
        public static int GetSize(string sType)
        {
            string sSize = null;

            int parenPos = sType.IndexOf('(');
            int spacePos = sType.IndexOf(' ');

            int pos = (parenPos != -1 && spacePos != -1) ? Math.Min(spacePos, parenPos) :
                        (parenPos != -1) ? parenPos :
                        (spacePos != -1) ? spacePos : -1;

            if (pos == -1)
            {
                pos = sType.Length;
            }

            int i = pos;

            // Only a '(' right at the cut point counts, so "int identity(1,1)" stops at the space
            // and gives 0.
            if (i < sType.Length && sType[i] == '(')
            {
                i++;

                // A comma ends the size before any scale, so only the first number is read.
                pos = sType.IndexOf(',', i);
                if (pos > 0)
                {
                    sSize = sType.Substring(i, pos - i);
                }
                else
                {
                    pos = sType.IndexOf(')', i);
                    sSize = sType.Substring(i, pos - i);
                }
            }

            int intSize = 0;
            if (sSize != null)
            {
                if (String.Compare(sSize.Trim(), "max", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    intSize = -1;
                }
                else
                {
                    // Non-numeric size text throws FormatException.
                    intSize = Int32.Parse(sSize, global::System.Globalization.CultureInfo.InvariantCulture);
                    // Int32.MaxValue is treated like max and returned as -1.
                    if (intSize == Int32.MaxValue)
                    {
                        intSize = -1;
                    }
                }
            }

            return intSize;
        }

		/// <summary>
		/// Gets the aggregate clause representation
		/// </summary>
		/// <param name="function">Aggregate function</param>
		/// <param name="aggregateColumn">Column to aggregate</param>
		/// <returns>Aggregate clause</returns>
		public static string GetAggregateClause(EAggregateFunction function, string aggregateColumn)
		{
			// The column text is inserted as given: Sum with Amount gives SUM(Amount). None
			// returns the column unchanged.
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

				default:
					return aggregateColumn;
			}
		}

		/// <summary>
		/// Get the related class name. Needed for NHibernate objects.
		/// Removes the underscore to produce the namespace of the related class
		/// </summary>
		/// <param name="associationName">Association's name. It is assumed that it is the table name</param>
		/// <returns>Class name for the association</returns>
		public static string GetRelatedClassName(string associationName)
		{
			string className = "";
			//NH reads like _Process__ and Process
			//Just to be sure, it revises the association name char by char, when the '_' showsup, it skips everything else
            foreach (char currentChar in associationName)
			{
				if (currentChar == '_')
				{
					return className;
				}

				className += currentChar.ToString();
			}

			return className;
		}

        /// <summary>
        /// Gets from clause for joins
        /// </summary>
        /// <param name="fromList">From list of the query</param>
        /// <returns>From clause string</returns>
        public static string GetFromClause(List<VisionJoinInfo> fromList)
        {
            String clause = "";

            // Order matters. Entries without OtherTableName emit the base "Table Alias", and the
            // rest emit LEFT OUTER JOIN pieces that refer back to an alias. Example: A a, then a
            // join to B b on id from a.BId, gives "A a LEFT OUTER JOIN B b ON b.id = a.BId ". Each
            // piece ends with a space.
            foreach (VisionJoinInfo info in fromList)
			{
				if (String.IsNullOrEmpty(info.OtherTableName))
				{
                    clause += string.Format("{0} {1} ", info.TableName, info.Alias);
				}
				else
				{
					clause +=
						String.Format("LEFT OUTER JOIN {0} {1} ON {1}.{2} = {3}.{4} ",
													info.OtherTableName,
													info.OtherAlias,
													info.OtherKey,
													info.Alias,
													info.ThisKey);
				}
			}

           return clause;
       }

        /// <summary>
        /// Gets the other key for a join table
        /// </summary>
        /// <param name="fromList">From list</param>
        /// <param name="tableFromDelete">Name of table of the main query</param>
        /// <returns>Array of the other key</returns>
        public static string[] GetOtherKey(List<VisionJoinInfo> fromList, string tableFromDelete)
        {
            // Both slots stay null when no join entry matches the table, and only the first match
            // is used. Slot 0 holds the bare ThisKey and slot 1 holds Alias.ThisKey.
            string[] otherKeys = new string[2];

            foreach (VisionJoinInfo info in fromList)
            {
                if (!String.IsNullOrEmpty(info.OtherTableName) && info.TableName == tableFromDelete)
                {
                    otherKeys[0] = info.ThisKey;
                    otherKeys[1] = info.Alias + "." + info.ThisKey;
                    break;
                }
            }
            return otherKeys;
        }
        
        /// <summary>
        /// It will save the content of file as a temporal file and return the temporal file name
        /// </summary>
        /// <param name="bytes">random bytes</param>
        /// <returns>return the full path of the temp file</returns>
        public static string SaveBinaryInTempFile(byte[] bytes)
        {

            // Any failure, including a null byte array, is swallowed and reported as an empty
            // path, so callers must check for it.
            try
            {
                string sFullFileName = GetTempFileName();
                File.WriteAllBytes(sFullFileName, bytes);
                return sFullFileName;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Returns the BA temp file name
        /// </summary>
        /// <returns>temp file name</returns>
        public static string GetTempFileName()
        {
            // The Guid gives each call its own file name, so concurrent writers get distinct
            // files.
            string sFileName = "BABLOBTemp" + Guid.NewGuid() + ".ba";
            return System.IO.Path.Combine(GetTempDirectory(), sFileName);
        }

        /// <summary>
        /// Returns the BA temp directory
        /// </summary>
        /// <returns></returns>
        public static string GetTempDirectory()
        {
            string sDir = System.IO.Path.Combine(System.IO.Path.GetTempPath(),"prirenorBlobs");

            // The folder is created on demand under the user's temp path. CreateDirectory does not
            // fail if the folder already exists by then.
            if (System.IO.Directory.Exists(sDir) == false)
            {
                System.IO.Directory.CreateDirectory(sDir);
            }

            return sDir;
        }

        /// <summary>
        /// Gets the file contents for file path
        /// </summary>
        /// <param name="sFilePath">File path</param>
        /// <returns>File contents</returns>
        public static byte[] GetFileContents(string sFilePath)
        {

            // Returns null instead of throwing when the file is missing or unreadable.
            try
            {
                return File.ReadAllBytes(sFilePath);
            }
            catch
            {
                return null;
            }
        }

        //Underlying types for nullable types
        static Dictionary<Type, Type> underlyingTypes = new Dictionary<Type, Type>();
    }
}
