/*
 * Gathers static helpers used across the program: null-tolerant value conversion, text and date
 * checks, file download and URL probing, event-log and temp-file logging, prefix-tagged
 * encryption, XML schema annotations, XPath lookup, XSLT and XSD validation, reflection, and
 * collection utilities. The NullTo* and EmptyTo* converters all decide "absent" through IsNull and
 * IsEmpty, which treat DBNull like null. Encryption works through a shared key and a textual
 * prefix: EncryptString prepends the prefix, GetEncryptionPrefix parses it back into an
 * ECryptType, and DecryptString strips it before calling Cryptography. The namespace-aware XPath
 * lookup builds its query step by step, sharing one StringBuilder and one prefix Hashtable across
 * its recursive calls. The only static state that changes is the flag CollectGC uses to remember
 * which GC.Collect overload works.
 */
using System;
using Prirenor.UtilCommon;
using System.Xml;
using System.Net;
using System.Data;
using System.Text;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.IO;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Collections;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Runtime.Serialization.Formatters.Binary;
using System.Net.NetworkInformation;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Reflection;

namespace PrireNor.Commons
{
    /// <summary>
    /// Every member is static, so no instance state exists. The one mutable static field,
    /// _existsNewGcCollectMethod, only ever changes from true to false.
    /// </summary>
    public class UtilCommon
    {
        // Encoding to use with XML documents. UTF-8 for application level XML DOM internal representation.
        public static System.Text.Encoding DefaultEncodingForXML { get { return UtilCommon.m_oDefaultEncodingForXML; } }

        // Default encoding to use in XML document applicaton level (internal representation) = UTF-8.
        private static System.Text.Encoding m_oDefaultEncodingForXML = new System.Text.UTF8Encoding(false, true);

        // File name for persistence manager log file
        private static string _persistenceTraceFileName = "PersistenceManagerLog";
        #region General methods

        /// <summary>
        /// Gets the type of the image.
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        /// <returns></returns>
        public static ImageType GetImageType(byte[] bytes)
        {
            // Tests fixed leading byte values in order and returns NONE when none match. Only JPEG
            // can be decided from two bytes; a short array can throw IndexOutOfRangeException,
            // because the later tests read up to bytes[3] once the earlier ones fail.
            ImageType eType = ImageType.NONE;

            // JPEG is decided from the first two bytes alone.
            if (bytes[0] == 255 && bytes[1] == 224)
            {
                eType = ImageType.JPEG;
            }
            else if (bytes[0] == 71 && bytes[1] == 73 && bytes[2] == 70)
            {
                eType = ImageType.GIF;
            }
            else if (bytes[1] == 80 && bytes[2] == 78 && bytes[3] == 71)
            {
                // Unlike the other tests, the PNG test ignores bytes[0] and matches on bytes 1 to
                // 3 only.
                eType = ImageType.PNG;
            }

            return eType;
        }

        /// <summary>
        /// Result type of GetImageType; NONE is the value for content that matches none of the
        /// tests.
        /// </summary>
        public enum ImageType
        {
            NONE,
            JPEG,
            GIF,
            PNG
        }

        /// <summary>
        /// Selects the key of an element.
        /// </summary>
        public delegate TKey KeySelectorDelegate<TSource, TKey>(TSource source);

        /// <summary>
        /// Selects the value of an element.
        /// </summary>
        public delegate TValue ValueSelectorDelegate<TSource, TValue>(TSource source);

        /// <summary>
        /// Null to string.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public static string NullToString(object value, string defaultValue = "")
        {
            // IsNull treats both null and DBNull as absent, so a raw database column value can be
            // passed straight in. Any other value uses its own ToString, so 42 gives "42".
            return IsNull(value) ? defaultValue : value.ToString();
        }

        /// <summary>
        /// Null to int.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public static int NullToInt(object value, int defaultValue = 0)
        {
            // Convert.ToInt32 both rounds and parses. A double 2.5 gives 2 and 3.5 gives 4 (round
            // half to even), "7" gives 7, and a non-numeric string throws FormatException rather
            // than returning defaultValue.
            return IsNull(value) ? defaultValue : Convert.ToInt32(value);
        }

        /// <summary>
        /// Null to nullable int.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static int? NullToNullableInt(object value)
        {
            // A value that is present still goes through NullToInt, so conversion failures throw.
            // Only null and DBNull become null.
            return IsNull(value) ? null : (int?)NullToInt(value);
        }

        /// <summary>
        /// Null to guid.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static Guid NullToGuid(object value)
        {
            // Guid.Empty is the fallback for null and DBNull.
            return UtilCommon.NullToGuid(value, Guid.Empty);
        }

        /// <summary>
        /// Null to guid.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public static Guid NullToGuid(object value, Guid defaultValue)
        {
            // A boxed Guid is unboxed directly. Any other value is formatted with ToString and
            // parsed, so a Guid in its usual text forms converts, while unparsable text throws
            // FormatException.
            return IsNull(value) ? defaultValue : object.Equals(value.GetType(), typeof(Guid)) ? (Guid)value : new Guid(value.ToString());
        }

        /// <summary>
        /// Null to nullable guid.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static Guid? NullToNullableGuid(object value)
        {
            // Only null and DBNull map to null; any other value is parsed and may throw.
            return IsNull(value) ? null : (Guid?)NullToGuid(value);
        }

        /// <summary>
        /// Null to double.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public static double NullToDouble(object value, double defaultValue = 0.0)
        {
            return IsNull(value) ? defaultValue : Convert.ToDouble(value);
        }

        /// <summary>
        /// Null to nullable double.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static double? NullToNullableDouble(object value)
        {
            // Only null and DBNull map to null; other values go through NullToDouble.
            return IsNull(value) ? null : (double?)NullToDouble(value);
        }

        /// <summary>
        /// Null to bool.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public static bool NullToBool(object value, bool defaultValue = false)
        {
            // Convert.ToBoolean accepts "True" or "false" text and any number, where non-zero
            // means true. The string "1" throws FormatException; ReadBoolean is the variant that
            // understands "1" and "0" as text.
            return IsNull(value) ? defaultValue : Convert.ToBoolean(value);
        }

        /// <summary>
        /// Null to nullable bool.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static bool? NullToNullableBool(object value)
        {
            // Only null and DBNull map to null; every other value is converted and may throw.
            return IsNull(value) ? null : (bool?)NullToBool(value, false);
        }

        /// <summary>
        /// Null to date time.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static DateTime NullToDateTime(object value)
        {
            // DateTime.MinValue stands for absent, for callers that cannot hold a null.
            return NullToDateTime(value, DateTime.MinValue);
        }

        /// <summary>
        /// Null to date time.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public static DateTime NullToDateTime(object value, DateTime defaultValue)
        {
            // Convert.ToDateTime parses strings with the current culture, so the same text can
            // give different dates on machines with different regional settings.
            return IsNull(value) ? defaultValue : Convert.ToDateTime(value);
        }

        /// <summary>
        /// Null to nullable date time.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static DateTime? NullToNullableDateTime(object value)
        {
            // Only null and DBNull map to null; other values go through NullToDateTime.
            return IsNull(value) ? null : (DateTime?)NullToDateTime(value);
        }

        /// <summary>
        /// Null to enum.
        /// </summary>
        /// <param name="enumType">Type of the enum.</param>
        /// <param name="value">The value.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public static object NullToEnum(Type enumType, object value, object defaultValue = null)
        {
            // Returns defaultValue, which itself defaults to null, for null and DBNull.
            if (IsNull(value))
            {
                return defaultValue;
            }

            // The value is first converted to the enum's underlying type, so the string "2" or a
            // long 2 becomes int 2 for an int-backed enum. A member name such as "Red" fails this
            // conversion with FormatException instead of falling back to the default.
            object enumValue = Convert.ChangeType(value, Enum.GetUnderlyingType(enumType));
            // Enum.IsDefined only accepts values declared as members. An undeclared number, or a
            // flags combination that is not itself declared, yields defaultValue instead of an
            // enum holding that number.
            return Enum.IsDefined(enumType, enumValue) ? Enum.ToObject(enumType, enumValue) : defaultValue;
        }

        /// <summary>
        /// Null to enum.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="value">The value.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public static TEnum NullToEnum<TEnum>(object value, TEnum defaultValue = default(TEnum))
        {
            // Uses the same rules as the non-generic overload, with default(TEnum) as the default
            // fallback.
            if (IsNull(value))
            {
                return defaultValue;
            }

            // The conversion to the underlying type throws for text that is not numeric, even when
            // it is a valid member name.
            object enumValue = Convert.ChangeType(value, Enum.GetUnderlyingType(typeof(TEnum)));
            // An undeclared numeric value returns defaultValue, not a cast of the raw number.
            return Enum.IsDefined(typeof(TEnum), enumValue) ? (TEnum)Enum.ToObject(typeof(TEnum), enumValue) : defaultValue;
        }

        /// <summary>
        /// Null to nullable enum.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static TEnum? NullToNullableEnum<TEnum>(object value)
            where TEnum : struct
        {
            // A value that is present but undeclared yields default(TEnum) wrapped in the
            // nullable, not null. Only null and DBNull give null.
            return IsNull(value) ? null : (TEnum?)NullToEnum<TEnum>(value, default(TEnum));
        }

        /// <summary>
        /// Empty to string.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public static string EmptyToString(object value, string defaultValue)
        {
            // Unlike NullToString, an empty string also counts as absent, so "" returns
            // defaultValue. Whitespace such as " " is kept and returned as is.
            return IsEmpty(value) ? defaultValue : value.ToString();
        }

        /// <summary>
        /// Empty to int.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public static int EmptyToInt(object value, int defaultValue = 0)
        {
            // Empty strings take the default instead of reaching Convert.ToInt32, where they would
            // throw FormatException.
            return IsEmpty(value) ? defaultValue : Convert.ToInt32(value);
        }

        /// <summary>
        /// Empty to guid.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static Guid EmptyToGuid(object value)
        {
            // Guid.Empty is returned for null, DBNull and empty text.
            return UtilCommon.EmptyToGuid(value, Guid.Empty);
        }

        /// <summary>
        /// Empty to guid.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public static Guid EmptyToGuid(object value, Guid defaultValue)
        {
            // A boxed Guid is unboxed; other non-empty values are parsed from their text and throw
            // FormatException if malformed.
            return IsEmpty(value) ? defaultValue : object.Equals(value.GetType(), typeof(Guid)) ? (Guid)value : new Guid(value.ToString());
        }

        /// <summary>
        /// Empty to double.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public static double EmptyToDouble(object value, double defaultValue = 0.0)
        {
            return IsEmpty(value) ? defaultValue : Convert.ToDouble(value);
        }

        /// <summary>
        /// Empty to bool.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public static bool EmptyToBool(object value, bool defaultValue = false)
        {
            // Empty text returns the default; "1" as a string still throws from Convert.ToBoolean.
            return IsEmpty(value) ? defaultValue : Convert.ToBoolean(value);
        }

        /// <summary>
        /// Empty to date time.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static DateTime EmptyToDateTime(object value)
        {
            // DateTime.MinValue stands for null, DBNull or empty text.
            return EmptyToDateTime(value, DateTime.MinValue);
        }

        /// <summary>
        /// Empty to date time.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public static DateTime EmptyToDateTime(object value, DateTime defaultValue)
        {
            // Non-empty text is parsed with the current culture.
            return IsEmpty(value) ? defaultValue : Convert.ToDateTime(value);
        }

        /// <summary>
        /// Empty to enum.
        /// </summary>
        /// <param name="enumType">Type of the enum.</param>
        /// <param name="value">The value.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public static object EmptyToEnum(Type enumType, object value, object defaultValue = null)
        {
            // Empty text counts as absent here, in addition to null and DBNull.
            if (IsEmpty(value))
            {
                return defaultValue;
            }

            // Conversion to the underlying type throws for non-numeric text such as a member name.
            object enumValue = Convert.ChangeType(value, Enum.GetUnderlyingType(enumType));
            return Enum.IsDefined(enumType, enumValue) ? Enum.ToObject(enumType, enumValue) : defaultValue;
        }

        /// <summary>
        /// Empty to enum.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="value">The value.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public static TEnum EmptyToEnum<TEnum>(object value, TEnum defaultValue = default(TEnum))
        {
            // Generic form of EmptyToEnum with the same empty and undeclared-value rules.
            if (IsEmpty(value))
            {
                return defaultValue;
            }

            // The value must be numeric, or text holding a number, for this conversion to succeed.
            object enumValue = Convert.ChangeType(value, Enum.GetUnderlyingType(typeof(TEnum)));
            // Undeclared numbers fall back to defaultValue.
            return Enum.IsDefined(typeof(TEnum), enumValue) ? (TEnum)Enum.ToObject(typeof(TEnum), enumValue) : defaultValue;
        }
        
        /// <summary>
        /// Retrieve value in object
        /// </summary>
        /// <param name="oValue"></param>
        /// <returns></returns>
        public static string GetValue(object oValue)
        {
            // Formats a value as a literal. Null and DBNull give null, booleans give 1 or 0, dates
            // are placed in double quotes, and text is quoted with its inner quotes escaped. For
            // example, the text a"b becomes "a\"b", including the outer quotes.
            string sValue = null;

            // Null is handled before GetType, which cannot be called on a null reference.
            if (oValue == null) { return "null"; }
            sValue = oValue.ToString();

            // The switch keys on TypeCode. Any type not listed, such as Guid or another struct or
            // class (TypeCode.Object), keeps the plain ToString already stored in sValue.
            switch (Type.GetTypeCode(oValue.GetType()))
            {
                case TypeCode.Empty:
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    sValue = oValue.ToString();
                    break;

                case TypeCode.Boolean:
                    // Booleans become the digits 1 and 0, not True and False.
                    sValue = Convert.ToBoolean(oValue) ? "1" : "0";
                    break;

                case TypeCode.DateTime:
                    // A DateTime is written in the current culture's default format, inside
                    // quotes.
                    sValue = "\"" + oValue.ToString() + "\"";
                    break;
                case TypeCode.Char:
                case TypeCode.String:
                    // Embedded double quotes are escaped with a backslash; existing backslashes
                    // are left as they are.
                    sValue = "\"" + oValue.ToString().Replace("\"", "\\\"") + "\"";
                    break;

                case TypeCode.DBNull:
                    sValue = "null";
                    break;
            }

            return sValue;
        }

        /// <summary>
        /// Determines whether the specified object is null.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>
        ///   <c>true</c> if the specified object is null; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsNull(object obj)
        {
            // DBNull is recognised both by reference to DBNull.Value and by type. Every Null*
            // converter, both NullDefault overloads and the ConvertTo*IfNotNull methods rely on
            // this test.
            return obj == null || obj == DBNull.Value || object.Equals(obj.GetType(), typeof(DBNull));
        }

        /// <summary>
        /// Determines whether the specified object is empty.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>
        ///   <c>true</c> if the specified object is empty; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsEmpty(object obj)
        {
            // The order matters: IsNull runs first, so ToString is never called on null. Any
            // object whose ToString returns an empty string counts as empty.
            return IsNull(obj) || obj.ToString().Length == 0;
        }

        /// <summary>
        /// Returns a value between 0 and 1 An return 
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public static int BoolToNumber(bool o)
        {
            // true gives 1 and false gives 0, the same digits GetValue writes for booleans.
            if (o)
                return 1;
            else
                return 0;
        }

        /// <summary>
        /// Nulls the default.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public static object NullDefault(object value, object defaultValue)
        {
            // When present, the value itself is returned unconverted; DBNull counts as absent.
            return !IsNull(value) ? value : defaultValue;
        }

        /// <summary>
        /// Nulls the default.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value">The value.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public static T NullDefault<T>(T value, T defaultValue)
        {
            // A non-nullable value type boxes to a non-null object, so its value is always
            // returned. A Nullable<T> without a value boxes to null and yields defaultValue.
            return !IsNull(value) ? value : defaultValue;
        }     

        /// <summary>
        /// Parses an Enum of type TEnum from a string
        /// </summary>
        /// <typeparam name="TEnum"></typeparam>
        /// <param name="text">Text used to parse enum.</param>
        /// <returns>Enum value.</returns>
        public static TEnum ParseEnum<TEnum>(string text)
        {
            // Case is ignored by default.
            return ParseEnum<TEnum>(text, true);
        }

        /// <summary>
        /// Parses an Enum of type TEnum from a string
        /// </summary>
        /// <typeparam name="TEnum"></typeparam>
        /// <param name="text">Text used to parse enum.</param>
        /// <param name="ignoreCase">Determines if case parsing must be considered or not.</param>
        /// <returns>Enum value.</returns>
        public static TEnum ParseEnum<TEnum>(string text, bool ignoreCase)
        {
            // Enum.Parse also accepts numeric text and comma-separated member names. An unknown
            // name throws ArgumentException, and null text throws ArgumentNullException.
            return (TEnum)Enum.Parse(typeof(TEnum), text, ignoreCase);
        }

        /// <summary>
        /// Gets the name of the enum.
        /// </summary>
        /// <typeparam name="TEnum"></typeparam>
        /// <param name="eVal">The e val.</param>
        /// <returns></returns>
        public static string GetEnumName<TEnum>(TEnum eVal)
        {
            // Returns null when the value matches no declared member, for example a combination of
            // flags.
            return Enum.GetName(typeof(TEnum), eVal);
        }

        /// <summary>
        /// Determines whether [can convert to type] [the specified t type].
        /// </summary>
        /// <param name="tType">Type of the t.</param>
        /// <param name="oValue">The o value.</param>
        /// <returns>
        ///   <c>true</c> if [can convert to type] [the specified t type]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanConvertToType(Type tType, object oValue)
        {
            // The converted result is discarded; all that matters is whether Convert.ChangeType
            // throws. Numbers are parsed with invariant formatting, so "1.5" to double gives true
            // and "abc" to int gives false. Null gives false for a value type and true for a
            // reference type.
            bool bOk = true;
            try
            {
                Convert.ChangeType(oValue, tType, System.Globalization.NumberFormatInfo.InvariantInfo);
            }
            catch
            {
                bOk = false;
            }
            return bOk;
        }

        /// <summary>
        /// Converts To Int32 If ( Not IsNull(Value) )
        /// </summary>
        /// <param name="oIntValue"></param>
        /// <returns></returns>
        public static object ConvertToInt32IfNotNull(object oIntValue)
        {
            // Returns a boxed int when a value is present. Null and DBNull pass through unchanged,
            // so a caller that passed DBNull.Value gets DBNull.Value back.
            if (!IsNull(oIntValue))
            {
                return Convert.ToInt32(oIntValue);
            }
            else
            {
                return oIntValue;
            }
        }

        /// <summary>
        /// Converts to bool if the value is nit null
        /// </summary>
        /// <param name="oBoolValue"></param>
        /// <returns></returns>
        public static object ConvertToBoolIfNotNull(object oBoolValue)
        {
            // Returns a boxed bool when a value is present; null and DBNull come back unchanged.
            if (!IsNull(oBoolValue))
            {
                return Convert.ToBoolean(oBoolValue);
            }
            else
            {
                return oBoolValue;
            }
        }

        /// <summary>
        /// Reads the boolean.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        /// <exception cref="System.InvalidCastException"></exception>
        public static bool ReadBoolean(string value)
        {
            // Accepted forms are tried in turn. Boolean.TryParse comes first and ignores case and
            // surrounding whitespace; then the integers 1 and 0 are accepted.
            bool valueBool;
            if (Boolean.TryParse(value, out valueBool))
            {
                return valueBool;
            }

            int valueInt;
            // Any other integer, such as 2, falls through and ends in the InvalidCastException
            // below.
            if (Int32.TryParse(value, out valueInt))
            {
                if (valueInt == 1)
                {
                    return true;
                }
                if (valueInt == 0)
                {
                    return false;
                }
            }

            if (value.ToLower().Equals("true"))
            {
                return true;
            }
            if (value.ToLower().Equals("false"))
            {
                return false;
            }
            // Anything else, for example "yes" or "2", is rejected with InvalidCastException.
            throw new InvalidCastException(string.Format("Can't convert {0} to boolean", value));
        }
        #endregion

        #region ConvertTypes
        /// <summary>
        /// Converts between byte[] an sbyte[]
        /// </summary>
        /// <param name="oBytes"></param>
        /// <returns></returns>
        public static sbyte[] ArrayConvertToSByte(byte[] oBytes)
        {
            // Buffer.BlockCopy copies raw bytes, so each value keeps its bit pattern: 255 becomes
            // -1 and 128 becomes -128.
            sbyte[] oSBytes = new sbyte[oBytes.Length];
            Buffer.BlockCopy(oBytes, 0, oSBytes, 0, oSBytes.Length);
            return oSBytes;
        }

        /// <summary>
        /// Convert to byte array
        /// </summary>
        /// <param name="oSBytes"></param>
        /// <returns></returns>
        public static byte[] ArrayConvertToByte(sbyte[] oSBytes)
        {
            // Reverse of ArrayConvertToSByte: -1 becomes 255 and -128 becomes 128.
            byte[] oBytes = new byte[oSBytes.Length];
            Buffer.BlockCopy(oSBytes, 0, oBytes, 0, oBytes.Length);
            return oBytes;
        }

        /// <summary>
        /// Convert an object to a byte array
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public static byte[] Object2ByteArray(object o)
        {
            // BinaryFormatter requires every object in the graph to be marked serializable;
            // otherwise Serialize throws SerializationException. The stream is only read back
            // through ToArray.
            MemoryStream oMemoryStream = new MemoryStream();

            // Serializado do objeto para o arrray de bytes
            IFormatter oFormatter = new BinaryFormatter();
            oFormatter.Serialize(oMemoryStream, o);

            return oMemoryStream.ToArray();
        }

        /// <summary>
        /// Convert an byte array to an object
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        public static object ByteArray2Object(byte[] b)
        {
            // Counterpart of Object2ByteArray. The bytes must come from a BinaryFormatter, for
            // types the current process can load.
            MemoryStream oMemoryStream = new MemoryStream(b);
            BinaryFormatter oFormatter = new BinaryFormatter();
            oMemoryStream.Position = 0;

            return oFormatter.Deserialize(oMemoryStream);
        }
        #endregion

        #region Files and directory

        /// <summary>
        /// Dowload a file from url to local path
        /// </summary>
        /// <param name="url"></param>
        /// <param name="localPath"></param>
        /// <param name="tryCreateDirectory"></param>
        /// <returns></returns>
        public static string DownloadFile(string url, string localPath, bool tryCreateDirectory)
        {
            // Failures are reported through the return value rather than exceptions. An empty
            // string means success and any other string describes the failure, so callers compare
            // the result with string.Empty.
            string sErrorSummary = string.Empty;

            // Verify if the directory exists
            string sLocalDirPath = string.Empty;

            // Directory.GetParent returns null for a root path, so reading FullName throws and the
            // failure message below is returned.
            try
            {
                // Get the directory name
                sLocalDirPath = (Directory.GetParent(localPath)).FullName;
            }
            catch (Exception ex)
            {
                return string.Format("Dowload filename {0}. Unable to get directory path.", localPath, ex.Message);
            }

            // The parent directory must exist before WebClient writes the file. tryCreateDirectory
            // decides whether the directory is created or the call returns an error text.
            if (!Directory.Exists(sLocalDirPath))
            {
                // Check for downloading file if the directory doesn't exist. Try to create it, and then  downloadig file.
                if (tryCreateDirectory)
                {
                    try
                    {
                        Directory.CreateDirectory(sLocalDirPath);
                    }
                    catch (Exception ex)
                    {
                        return string.Format("Download directory {0} not found and cannot create it. Error: {1}", sLocalDirPath, ex.Message);
                    }
                }
                else
                {
                    return string.Format("Download directory {0} not found.", sLocalDirPath);
                }
            }

            // WebClient.DownloadFile overwrites any existing file at localPath.
            WebClient client = new WebClient();
            System.Diagnostics.Debug.WriteLine("Downloading file " + url + " to path " + localPath);

            // Try download file
            try
            {
                client.DownloadFile(url, localPath);
            }
            catch (Exception ex)
            {
                return "Error downloading file: " + ex.InnerException;
            }

            // Return OK
            return string.Empty;
        }

        /// <summary>
        /// Webs the file exists.
        /// </summary>
        /// <param name="urlFile">The URL file.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception">No response to request
        /// or</exception>
        public static bool WebFileExists(String urlFile)
        {
            // Get request
            WebRequest request;
            HttpWebResponse response;

            // Check if URL is alive
            try
            {
                // A HEAD request fetches only the headers. The process's default credentials are
                // attached for servers that ask for integrated authentication.
                request = WebRequest.Create(urlFile);
                request.Method = "HEAD";
                request.Credentials = CredentialCache.DefaultCredentials;
                using (HttpWebResponse webresponse = (HttpWebResponse)request.GetResponse())
                {
                    if (webresponse == null)
                    {
                        throw new Exception("No response to request");
                    }

                    // Both a 200 status and an unchanged URL are required. If the server
                    // redirected, ResponseUri differs from urlFile and the result is false. The
                    // comparison is exact text against the normalised AbsoluteUri, so a bare host
                    // given without its trailing slash also compares different.
                    if (webresponse.StatusCode == HttpStatusCode.OK && webresponse.ResponseUri.AbsoluteUri == urlFile)
                    {
                        return true;
                    }

                    return false;
                }
            }
            catch (WebException e)
            {
                // GetResponse throws WebException for error statuses. A 404 is turned into false;
                // every other failure is rethrown to the caller.
                response = (HttpWebResponse)e.Response;
                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    return false;
                }
                throw;
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region DataValidation

        /// <summary>
        /// Resolves the quote.
        /// </summary>
        /// <param name="sValue">The s value.</param>
        /// <returns></returns>
        public static string ResolveQuote(string sValue)
        {
            // Doubles single quotes for use inside a SQL string literal, so O'Brien becomes
            // O''Brien. Null input throws NullReferenceException.
            return sValue.Replace("'", "''");
        }

        /// <summary>
        /// Determines whether [is date equal] [the specified dt1].
        /// </summary>
        /// <param name="dt1">The dt1.</param>
        /// <param name="dt2">The dt2.</param>
        /// <returns>
        ///   <c>true</c> if [is date equal] [the specified dt1]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsDateEqual(DateTime dt1, DateTime dt2)
        {
            // Only the calendar date is compared; time of day and DateTimeKind are ignored, so
            // 08:00 and 23:00 on the same day count as equal.
            if (dt1.Year != dt2.Year)
                return false;

            if (dt1.Month != dt2.Month)
                return false;

            if (dt1.Day != dt2.Day)
                return false;

            return true;
        }

        /// <summary>
        /// Determines whether [is between dates] [the specified dt1].
        /// </summary>
        /// <param name="dt1">The dt1.</param>
        /// <param name="dt2">The dt2.</param>
        /// <param name="dt">The dt.</param>
        /// <returns>
        ///   <c>true</c> if [is between dates] [the specified dt1]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsBetweenDates(DateTime dt1, DateTime dt2, DateTime dt)
        {
            // Widens the range to whole days: the start moves to 00:00:00 on dt1's day and the end
            // to 23:59:59 on dt2's day, both inclusive. With dt1 at 14:00 on one day and dt2 at
            // 08:00 two days later, any dt from midnight of the first day to 23:59:59 of the third
            // day is inside.
            DateTime dt1b = new DateTime(dt1.Year, dt1.Month, dt1.Day, 0, 0, 0);
            DateTime dt2b = new DateTime(dt2.Year, dt2.Month, dt2.Day, 23, 59, 59);

            if (dt1b <= dt && dt <= dt2b)
                return true;

            return false;
        }

        /// <summary>
        /// Determines whether [is valid source name] [the specified s name].
        /// </summary>
        /// <param name="sName">Name of the s.</param>
        /// <returns>
        ///   <c>true</c> if [is valid source name] [the specified s name]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsValidSourceName(string sName)
        {
            // Verify that the parameter name complies with our standard
            Regex regExpre = new Regex(@"^[a-zA-Z_]([a-zA-Z0-9_])*$", RegexOptions.Compiled);
            // A valid name starts with an ASCII letter or underscore, followed only by ASCII
            // letters, digits or underscores. So _a1 and Name2 match, while 1a, a-b and the empty
            // string do not; null throws ArgumentNullException.
            return regExpre.IsMatch(sName);
        }

        /// <summary>
        /// Determines whether [is valid prirenor name] [the specified s text].
        /// </summary>
        /// <param name="sText">The s text.</param>
        /// <returns>
        ///   <c>true</c> if [is valid prirenor name] [the specified s text]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsValidPrirenorName(string sText)
        {
            // Verify name according our standard
            return System.Text.RegularExpressions.Regex.IsMatch(sText, @"^[a-zA-Z0-9_.-áéíóúýÁÉÍÓÚÝàèìòùÀÈÌÒÙâêîôûÂÊÎÔÛäëïöüÿÄËÏÖÜãõÃÕåÅñÑçÇ]*$");
        }

        /// <summary>
        /// Validates the element text.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns></returns>
        public static bool ValidateElementText(ref string text)
        {
            // text is passed by reference, so the caller's variable receives the trimmed value
            // even when validation then fails.
            if (text != null)
            {
                text = text.Trim();
            }

            // After trimming, null, empty and whitespace-only input are all invalid.
            if (String.IsNullOrEmpty(text))
            {
                return false;
            }

            // Validate invalid characters: Forbidden /:*?\"<>|\\ characters			
            Regex r = new Regex("[/:*?\"<>|\\\\]");
            // Rejects the characters / : * ? " < > | and backslash anywhere in the text, so a:b
            // fails while a.b passes.
            if (r.IsMatch(text))
            {
                return false;
            }

            return true;
        }
        #endregion

        #region Windows
        /// <summary>
        /// Writes the error in event log using the default source.
        /// </summary>
        /// <param name="sLogEntry">The s log entry.</param>
        public static void WriteErrorInEventLog(string sLogEntry)
        {
            // Logs under the fixed event source PrireNor.
            WriteErrorInEventLog("PrireNor", sLogEntry);
        }

        /// <summary>
        /// Writes the error in event log.
        /// </summary>
        /// <param name="eventName">Name of the event.</param>
        /// <param name="sLogEntry">The s log entry.</param>
        public static void WriteErrorInEventLog(string eventName, string sLogEntry)
        {
            // Any exception from EventLog.WriteEntry is swallowed, so a logging failure never
            // reaches the caller.
            try
            {
                EventLog.WriteEntry(eventName, sLogEntry, EventLogEntryType.Error);
            }
            catch
            {
                // ignoring the error
            }
        }

        /// <summary>
        /// Writes the information in event log.
        /// </summary>
        /// <param name="eventName">Name of the event.</param>
        /// <param name="sLogEntry">The s log entry.</param>
        public static void WriteInformationInEventLog(string eventName, string sLogEntry)
        {
            // Same behaviour as WriteErrorInEventLog, but with the Information entry type.
            try
            {
                EventLog.WriteEntry(eventName, sLogEntry, EventLogEntryType.Information);
            }
            catch
            {
                // ignoring the error
            }
        }

        /// <summary>
        /// Writes the entry service in event log.
        /// </summary>
        /// <param name="sServiceName">Name of the s service.</param>
        /// <param name="sMessage">The s message.</param>
        /// <param name="oEntryType">Type of the o entry.</param>
        public static void WriteEntryServiceInEventLog(string sServiceName, string sMessage, EventLogEntryType oEntryType)
        {
            // The caller chooses the source and entry type; failures are swallowed as in the other
            // event-log writers.
            try
            {
                EventLog.WriteEntry(sServiceName, sMessage, oEntryType);
            }
            catch
            {
                // ignoring the error
            }
        }

        /// <summary>
        /// For private use of PersistencManagerTrace
        /// </summary>
        /// <param name="sMessage"></param>
        public static void LogPersistenceTrace(string sMessage)
        {
            try
            {
                // The file sits in the user's temp folder, named
                // PersistenceManagerLog.PersistenceTraceFile.txt. It is opened in Append mode, so
                // messages build up across runs until something deletes it.
                string sExecutingDir = Path.GetTempPath() + _persistenceTraceFileName + ".PersistenceTraceFile.txt";
                // FileShare.None makes a second concurrent writer fail to open the file; its
                // message is then lost through the empty catch.
                FileStream oLogFileStream = new FileStream(sExecutingDir, FileMode.Append, FileAccess.Write, FileShare.None);
                StreamWriter oLogWriter = new StreamWriter(oLogFileStream);
                oLogWriter.WriteLine(sMessage);
                // Closing the writer flushes the line into the file stream before the stream
                // itself is closed.
                oLogWriter.Close();
                oLogFileStream.Close();
            }
            catch
            {
                // IGNORING error, for performance reasons. If there is an error, it doesn't really matter to us.
            }
        }

        #endregion

        #region Encrypt & Decrypt

        /// <summary>
        /// Key to be used for cryptography with PRIRENOR
        /// </summary>
        private static readonly string _cryptKey = "<crypt-key>";

        /// <summary>
        /// Prefix associated to change represents a crypted string
        /// </summary>
        private static readonly string _cryptPrefix = "CRYPT.1.PRIRENOR:";

        /// <summary>
        /// Decrypts a string, based on its prefix
        /// In the absence of prefix, then return the same value
        /// </summary>
        /// <param name="sKey">key</param>
        /// <param name="sValue">value</param>
        /// <returns>the decrypt data</returns>
        /// <exception cref="System.Exception"></exception>
        public static string DecryptString(string sKey, string sValue)
        {
            // sKey only names the setting in the error message; decryption always uses the
            // class-wide key.
            string sOutput = "";
            // Decrypt
            try
            {
                sOutput = DecryptString(sValue);

            }
            catch (Exception ex)
            {
                // The original exception is kept as InnerException, and its message is appended to
                // the new one.
                throw new Exception(string.Format("Unable to get key setting '{0}'. {1}", sKey, ex.Message), ex);
            }

            return sOutput;
        }

        /// <summary>
        /// Decrypt(ied) the string
        /// First, determine if the string does require decryption and through what method (based on the specified prefix)
        /// Then, invoke that method, Only then it is returned.
        /// </summary>
        /// <param name="sValue"></param>
        /// <returns></returns>
        public static string DecryptString(string sValue)
        {
            // Values without a recognised prefix are returned unchanged, so plain and encrypted
            // settings can be stored in the same place and read through this one method.
            if (IsEncrypted(sValue))
            {

                Cryptography oCryptography = new Cryptography();
                // Get the crypt or encrypt type
                ECryptType eCryptType = GetEncryptionPrefix(sValue);

                if (eCryptType != ECryptType.NONE)
                {
                    // Only CRYPT_1_PRIRENOR is decrypted. The text after _cryptPrefix, which is 17
                    // characters long, goes to Cryptography.DecryptData with the shared key. For
                    // CRYPT.1.PRIRENOR:abc, only abc is decrypted.
                    if (eCryptType == ECryptType.CRYPT_1_PRIRENOR)
                    {
                        // Decrypt the value
                        return oCryptography.DecryptData(_cryptKey, sValue.Substring(_cryptPrefix.Length));
                    }
                    else if (eCryptType == ECryptType.CRYPT_2_PRIRENOR)
                    {
                        // CRYPT_2_PRIRENOR values come back with their prefix intact; no reverse
                        // operation is applied to them here.
                        return sValue;
                    }
                    else
                    {
                        return sValue;
                    }
                }
                else
                {
                    return sValue;
                }

            }
            else
            {
                return sValue;
            }
        }

        /// <summary>
        /// Encrypts a String
        /// Adds the prefix to the resulting data. indicating that the data is encrypted
        /// </summary>
        /// <param name="sValue"></param>
        /// <returns></returns>
        public static string EncryptString(string sValue)
        {

            // Encrypt
            try
            {
                // Unlike the overload taking an ECryptType, this one does not look for an existing
                // prefix. An already encrypted value is therefore encrypted again and gains a
                // second prefix.
                Cryptography oCryptography = new Cryptography();
                return _cryptPrefix + oCryptography.EncryptData(_cryptKey, sValue);

            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to encrypt text. {0}", ex.Message), ex);
            }

        }

        /// <summary>
        /// Encrypts a string according a cryptography type
        /// </summary>
        /// <param name="sValue"></param>
        /// <param name="_crypType"></param>
        /// <returns></returns>
        public static string EncryptString(string sValue, ECryptType _crypType)
        {
            // Encrypt
            try
            {
                Cryptography oCryptography = new Cryptography();
                // The prefix is rebuilt from the enum name: CRYPT_1_PRIRENOR becomes
                // CRYPT.1.PRIRENOR:, the same text as _cryptPrefix. That match lets DecryptString
                // strip it by length and GetEncryptionPrefix parse it back.
                string cryptPrefix = _crypType.ToString().Replace("_", ".") + ":";

                // A value that already carries a recognised prefix falls to the final branch and
                // is returned unchanged, so repeated calls do not nest prefixes.
                ECryptType eCryptTypeCrypt = GetEncryptionPrefix(sValue);

                if (_crypType == ECryptType.CRYPT_1_PRIRENOR && eCryptTypeCrypt == ECryptType.NONE)
                {
                    return cryptPrefix + oCryptography.EncryptData(_cryptKey, sValue);
                }
                else if (_crypType == ECryptType.CRYPT_2_PRIRENOR && eCryptTypeCrypt == ECryptType.NONE)
                {
                    // CRYPT_2_PRIRENOR values go through Cryptography.Hash2EncryptData without the
                    // shared key; DecryptString returns such values as they are.
                    return cryptPrefix + oCryptography.Hash2EncryptData(sValue);
                }
                else
                {
                    // Reached when the value already has a prefix, or when the requested type is
                    // neither of the two handled ones (NONE, for example); the input is returned
                    // untouched.
                    return sValue;
                }

            }
            catch (Exception ex)
            {
                // Failures from Cryptography are wrapped, with the original kept as
                // InnerException.
                throw new Exception(string.Format("Unable to encrypt text. {0}", ex.Message), ex);
            }
        }

        /// <summary>
        /// gets whether or not a string is encrypted, based on whether or not it contains the
        /// cryptographic prefix
        /// </summary>
        /// <param name="sValue"></param>
        /// <returns></returns>
        public static bool IsEncrypted(string sValue)
        {
            // Relies entirely on GetEncryptionPrefix; a null value throws from its IndexOf call.
            return GetEncryptionPrefix(sValue) != ECryptType.NONE;
        }

        public static string GenerateRandomPassword(int iMinLength, int iMaxLength)
        {
            // Every draw comes from one cryptographic generator, which is disposed once the
            // password is built.
            using (System.Security.Cryptography.RandomNumberGenerator oRandom = System.Security.Cryptography.RandomNumberGenerator.Create())
            {
                // The upper bound is passed as iMaxLength + 1 because NextRandomNumber excludes
                // it, so both limits can occur: 8 and 12 give lengths 8 to 12. If iMaxLength is
                // below iMinLength, NextRandomNumber returns iMinLength.
                int iLenght = NextRandomNumber(oRandom, iMinLength, iMaxLength + 1);
                char[] chArray = new char[iLenght];

                // Randomly creating each character of the password
                for (int iIndex = 0; iIndex < iLenght; ++iIndex)
                {
                    // Randomly generates if the character will be a number or char
                    int iPossibility = NextRandomNumber(oRandom, 0, 100) + 1;

                    // iPossibility runs from 1 to 100, so values 1 to 9 pick a digit. On average 9
                    // characters in 100 are digits.
                    if (iPossibility < 10)
                    {
                        // Numbers from 0 to 9
                        chArray[iIndex] = (char)NextRandomNumber(oRandom, 48, 48 + 10);
                        // A digit skips the letter logic below for this position.
                        continue;
                    }

                    // Lower or uppercase
                    iPossibility = NextRandomNumber(oRandom, 0, 100) + 1;
                    // Values 51 to 100, half of the possible draws, set the flag.
                    bool bUppercase = (iPossibility > 50);

                    // The base draw lies in 65 to 90, the ASCII capital letters. When the flag is
                    // set, 32 is added, moving it to 97 to 122. Within either band, each of the 26
                    // letters is equally likely.
                    chArray[iIndex] = (char)(NextRandomNumber(oRandom, 65, 65 + 26) + (bUppercase ? 32 : 0));

                }


                // The char array is turned into the final string of the drawn length.
                return new string(chArray);
            }

        }

        /// <summary>
        /// Gets a uniformly distributed random number in [iMinValue, iMaxValue) from a cryptographic generator.
        /// </summary>
        /// <param name="oRandom">The random number generator.</param>
        /// <param name="iMinValue">The inclusive lower bound.</param>
        /// <param name="iMaxValue">The exclusive upper bound.</param>
        /// <returns></returns>
        private static int NextRandomNumber(System.Security.Cryptography.RandomNumberGenerator oRandom, int iMinValue, int iMaxValue)
        {
            // An empty or inverted range returns iMinValue, instead of dividing by zero in the
            // modulo below.
            if (iMaxValue <= iMinValue)
            {
                return iMinValue;
            }

            // Rejection sampling: any 32-bit value at or above the largest multiple of the range
            // is redrawn, so every residue is equally likely. For a range of 10, 2^32 mod 10 is 6,
            // so lLimit is 4294967290 and only the top six values are thrown away. long arithmetic
            // keeps the range and the 2^32 space from overflowing int.
            long lRange = (long)iMaxValue - iMinValue;
            long lSpace = (long)uint.MaxValue + 1;
            long lLimit = lSpace - (lSpace % lRange);
            byte[] abBuffer = new byte[4];
            long lValue;

            do
            {
                oRandom.GetBytes(abBuffer);
                // The four random bytes are read as an unsigned 32-bit value, from 0 to
                // 4294967295.
                lValue = BitConverter.ToUInt32(abBuffer, 0);
            }
            while (lValue >= lLimit);

            // Adding the residue to iMinValue gives a result in [iMinValue, iMaxValue).
            return (int)(iMinValue + (lValue % lRange));
        }



        /// <summary>
        /// Gets the cryptographic prefix contained in an encrypted/encoded string, based on the configuration
        /// authored in a collection of "cryptography declaration" items.
        ///
        /// Where no prefix is found, "ECryptType.NONE" would be returned.
        /// </summary>
        /// <param name="sValue"></param>
        /// <returns></returns>
        public static ECryptType GetEncryptionPrefix(string sValue)
        {
            // get the prefix in total
            if (sValue.IndexOf(".PRIRENOR:") > 0)
            {
                // The prefix is everything up to and including .PRIRENOR, without the colon. For
                // CRYPT.1.PRIRENOR:xyz, the marker starts at index 7, so the first 16 characters
                // are taken and become CRYPT_1_PRIRENOR for Enum.Parse. The marker must not sit at
                // index 0, because the test above requires IndexOf to be greater than zero.
                string sPrefix = sValue.Substring(0, sValue.IndexOf(".PRIRENOR:") + ".PRIRENOR".Length);

                // just in case the string would be all spaces
                if (sPrefix.Length > 0)
                {
                    // Enum.Parse is case-sensitive here. An unknown name such as ABC_PRIRENOR ends
                    // in the catch and yields NONE.
                    try
                    {
                        // get the matching enum value
                        ECryptType eResult = (ECryptType)Enum.Parse(typeof(ECryptType), sPrefix.Replace(".", "_"));
                        return eResult;
                    }
                    catch
                    {
                        // silently assume that there is no valid prefix
                        return ECryptType.NONE;
                    }
                }
            }

            // if we get to this part of the code, then there is no applicable
            // prefix whatsoever
            return ECryptType.NONE;
        }
        #endregion

        #region XML 

        /// <summary>
        /// Gets the annotation data.
        /// </summary>
        /// <param name="annotation">The annotation.</param>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public static string GetAnnotationData(XmlSchemaAnnotation annotation, string key)
        {
            // Looks for the first xs:documentation item whose Source equals key, and joins the
            // trimmed inner text of all its markup nodes with no separator. The result is null
            // when the annotation is null, when nothing matches, or when the match has no markup
            // nodes.
            string value = null;

            if (annotation != null)
            {
                foreach (XmlSchemaObject annotationObject in annotation.Items)
                {
                    XmlSchemaDocumentation doc = annotationObject as XmlSchemaDocumentation;
                    if (doc != null && doc.Source == key)
                    {
                        foreach (XmlNode node in doc.Markup)
                        {
                            value += node.InnerText.Trim();
                        }

                        return value;
                    }
                }
            }
            return value;
        }
        
        /// <summary>
        /// Gets the annotation to dictionary.
        /// </summary>
        /// <param name="annotation">The annotation.</param>
        /// <returns></returns>
        public static Dictionary<string, string> GetAnnotationToDictionary(XmlSchemaAnnotation annotation)
        {
            // A null annotation gives an empty dictionary rather than null.
            var dic = new Dictionary<string, string>();

            if (annotation == null)
            {
                return dic;
            }
            
            // A later item with the same Source overwrites an earlier one, and items whose Source
            // is null are skipped. Documentation with no markup maps to a null value.
            foreach (XmlSchemaObject annotationObject in annotation.Items)
            {
                var doc = annotationObject as XmlSchemaDocumentation;
                if (doc != null)
                {
                    string value = null;
                    foreach (XmlNode node in doc.Markup)
                    {
                        value += node.InnerText.Trim();
                    }

                    if (doc.Source != null)
                    {
                        if (!dic.ContainsKey(doc.Source))
                            dic.Add(doc.Source, value);
                        else
                            dic[doc.Source] = value;
                    }
                }
            }

            // Keys are the Source strings and values are the joined, trimmed markup text, the same
            // value GetAnnotationData returns for a single key.
            return dic;
        }

        /// <summary>
        /// Adds to annotation.
        /// </summary>
        /// <param name="annotation">The annotation.</param>
        /// <param name="dic">The dic.</param>
        public static void AddToAnnotation(XmlSchemaAnnotation annotation, Dictionary<string, string> dic)
        {
            // For each key, existing documentation with a matching Source is overwritten and new
            // keys are appended. Items whose Source is not in dic stay as they are; a null
            // annotation is ignored.
            if (annotation != null)
            {
                foreach (string key in dic.Keys)
                {
                    XmlSchemaDocumentation doc = GetExistentDocument(annotation, key);
                    if (doc == null)
                        annotation.Items.Add(GenerateDocumentation(key, dic[key]));
                    else
                        SetDocumentationValue(dic, key, doc);
                }
            }
        }

        /// <summary>
        /// Sets the documentation value.
        /// </summary>
        /// <param name="dic">The dic.</param>
        /// <param name="key">The key.</param>
        /// <param name="documentation">The documentation.</param>
        private static void SetDocumentationValue(Dictionary<string, string> dic, string key, XmlSchemaDocumentation documentation)
        {
            // The text node is created by a throwaway XmlDocument, because XmlNode instances can
            // only be made through an owning document.
            var xmlTemp = new XmlDocument();
            XmlNode value = xmlTemp.CreateTextNode(dic[key]);
            // Only element 0 of the existing Markup array is replaced; any later markup nodes
            // stay. An empty Markup array makes SetValue throw.
            documentation.Markup.SetValue(value, 0);
        }

        /// <summary>
        /// Generates the annotation.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="dic">The dic.</param>
        /// <returns></returns>
        public static XmlSchemaAnnotation GenerateAnnotation(string id, Dictionary<string, string> dic)
        {
            // Builds a new annotation with the given id. Because it starts empty and dictionary
            // keys are distinct, every key adds one new documentation item, in dictionary
            // enumeration order.
            var annotation = new XmlSchemaAnnotation();
            annotation.Id = id;
            
            foreach (string key in dic.Keys)
            {
                XmlSchemaDocumentation doc = GetExistentDocument(annotation, key);
                if (doc == null)
                    annotation.Items.Add(GenerateDocumentation(key, dic[key]));
                else
                    SetDocumentationValue(dic, key, doc);
            }

            return annotation;
        }

        /// <summary>
        /// Gets the existent document.
        /// </summary>
        /// <param name="annotation">The annotation.</param>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        private static XmlSchemaDocumentation GetExistentDocument(XmlSchemaAnnotation annotation, string key)
        {
            // Returns the first item whose Source equals key, using ordinal comparison; later
            // items with the same Source are never reached.
            foreach (XmlSchemaObject annotationObject in annotation.Items)
            {
                XmlSchemaDocumentation doc = annotationObject as XmlSchemaDocumentation;
                if (doc != null && doc.Source == key)
                {
                    return doc;
                }
            }

            return null;
        }

        /// <summary>
        /// Generates the documentation.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        private static XmlSchemaDocumentation GenerateDocumentation(string source, string value)
        {
            var xmlTemp = new XmlDocument();

            var doc = new XmlSchemaDocumentation();
            doc.Source = source;
            // A null value still produces one empty text node, so Markup always has an element 0
            // for SetDocumentationValue to replace.
            if (value != null)
                doc.Markup = new XmlNode[] { xmlTemp.CreateTextNode(value.ToString()) };
            else
                doc.Markup = new XmlNode[] { xmlTemp.CreateTextNode(string.Empty) };

            return doc;
        }

        /// <summary>
        /// Gets the param from XML.
        /// </summary>
        /// <param name="doc">The doc.</param>
        /// <param name="sXPathExpression">The s X path expression.</param>
        /// <returns></returns>
        public static string GetParamFromXml(XmlNode doc, String sXPathExpression)
        {
            // The defaults mean: throw when the node is absent, and use null as the default value.
            return GetParamFromXml(doc, sXPathExpression, true, null);
        }

        /// <summary>
        /// Gets the param from XML.
        /// </summary>
        /// <param name="doc">The doc.</param>
        /// <param name="sXPathExpression">The s X path expression.</param>
        /// <param name="bThrowExceptionIfNotPresent">if set to <c>true</c> [b throw exception if not present].</param>
        /// <param name="sDefaultValue">The s default value.</param>
        /// <returns></returns>
        /// <exception cref="System.ApplicationException"></exception>
        public static string GetParamFromXml(XmlNode doc, String sXPathExpression, bool bThrowExceptionIfNotPresent, string sDefaultValue)
        {
            string sValue;
            
            try
            {
                // Path separators are normalised before the query, so Settings.Db.Name and
                // Settings\Db\Name both become Settings/Db/Name. As a result, dots cannot appear
                // anywhere in the expression, including in predicates and node names.
                sXPathExpression = sXPathExpression.Replace("\\", "/");
                sXPathExpression = sXPathExpression.Replace(".", "/");
                XmlNode node = doc.SelectSingleNode(sXPathExpression);

                if (node == null)
                {
                    if (bThrowExceptionIfNotPresent)
                    {
                        throw new ApplicationException("Xml Parameter is not valid. Value searched: " + sXPathExpression);
                    }
                }
                
                // A node without children, such as an empty element, yields sDefaultValue.
                // Otherwise the Value of the first child is returned: <Name>x</Name> gives x,
                // while an element as first child gives null.
                if ((node == null && !bThrowExceptionIfNotPresent) || (node != null && node.FirstChild == null))
                {
                    sValue = sDefaultValue;    
                }
                else
                {
                    // Gets the value 
                    sValue = node.FirstChild.Value;
                }
            }
            catch
            {
                // Any exception, including an invalid XPath or a null doc, becomes sDefaultValue.
                return sDefaultValue;
            }

            return sValue;
        }

        /// <summary>
        /// Gets the param from XML with name spaces.
        /// </summary>
        /// <param name="xmlNode">The XML node.</param>
        /// <param name="xPath">The x path.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <param name="newXPath">The new x path.</param>
        /// <param name="nameSpaces">The name spaces.</param>
        /// <returns></returns>
        public static string GetParamFromXmlWithNameSpaces(XmlNode xmlNode, string xPath, string defaultValue, StringBuilder newXPath, Hashtable nameSpaces)
        {
            // Builds a namespace-qualified XPath one step per recursion level: each step is
            // appended to newXPath, each namespace gets a prefix in nameSpaces, and then the
            // accumulated expression is evaluated. For a root element root and child item sharing
            // one default namespace, the path root.item produces /n0:root/n0:item, with n0 mapped
            // to that namespace, and returns item's text. Callers pass an empty StringBuilder and
            // a Hashtable, which the recursion keeps filling.
            try 
            {
                XmlDocument xmldoc = xmlNode as XmlDocument;
                if (xmldoc != null)
                {
                    // Starting from DocumentElement skips any declaration and gives
                    // GetNameSpaceManager a node whose OwnerDocument is set; OwnerDocument is null
                    // on an XmlDocument itself.
                    xmlNode = xmldoc.DocumentElement;
                }

                //Remove Slash character at the begining
                if (xPath.IndexOf("\\") > -1 || xPath.IndexOf(".") > -1)
                {
                    // Uses the same separator normalisation as GetParamFromXml: backslashes and
                    // dots become slashes.
                    xPath = FormatXPathWithSlashCharacter(xPath);
                }
                if (xPath.IndexOf("/") == 0)
                {
                    // A leading slash is dropped, because the helpers below only split at a slash
                    // found after index 0.
                    xPath = xPath.Remove(0, 1);
                }				

                // For a:item[2]/value, the current step is item[2], its node name is item, and the
                // remaining path is value.
                string actualXPathNode = GetActualXPathNode(xPath);
                string actualXPathNodeName = GetActualXPathNodeName(actualXPathNode);
                string remainingXPath = GetRemainingXPath(xPath);
                
                while (true)
                {
                    // Scans forward through the siblings until XmlNode.Name equals the step name.
                    // Name includes any prefix, so a prefixed element never matches an unprefixed
                    // step. When nothing matches, the last sibling's namespace is used for the
                    // step, so the final query finds nothing and defaultValue is returned.
                    if (xmlNode.Name.Equals(actualXPathNodeName))
                    {
                        AddActualNodeToXPath(xmlNode, newXPath, nameSpaces, actualXPathNode);
                        break;
                    }

                    if (xmlNode.NextSibling == null)
                    {
                        AddActualNodeToXPath(xmlNode, newXPath, nameSpaces, actualXPathNode);
                        break;
                    }
                    xmlNode = xmlNode.NextSibling;
                }
    
                // Recursion continues only when the matched node's first child is an element. Its
                // return value is discarded; the call matters because it extends newXPath and
                // nameSpaces.
                if (remainingXPath != string.Empty && xmlNode.FirstChild != null && xmlNode.FirstChild is XmlElement)
                {
                    GetParamFromXmlWithNameSpaces(xmlNode.FirstChild, remainingXPath, defaultValue, newXPath, nameSpaces);
                }
                
                // Each recursion level evaluates the expression built so far. Because it starts
                // with a slash, it resolves from the document root, so the outermost level queries
                // the full path.
                XmlNode node = xmlNode.SelectSingleNode(newXPath.ToString(), GetNameSpaceManager(nameSpaces, xmlNode));
                if (node != null && node.HasChildNodes)
                {
                    // Only the first child's Value is used, which is the text of a simple element.
                    return node.FirstChild.Value;
                }				

                // Also reached when the node exists but has no children.
                return defaultValue;
            }
            catch
            {
                // Any exception, such as a null node or an XPath the query engine rejects, yields
                // defaultValue.
                return defaultValue;
            }
        }

        /// <summary>
        /// Gets the name space manager.
        /// </summary>
        /// <param name="nameSpaces">The name spaces.</param>
        /// <param name="xmlNode">The XML node.</param>
        /// <returns></returns>
        private static XmlNamespaceManager GetNameSpaceManager(Hashtable nameSpaces, XmlNode xmlNode)
        {
            // Registers every prefix collected in nameSpaces, so the manager can resolve the nN
            // prefixes written by AddActualNodeToXPath.
            IDictionaryEnumerator items = nameSpaces.GetEnumerator();
            XmlNamespaceManager nameSpaceMgr = new XmlNamespaceManager(xmlNode.OwnerDocument.NameTable);
            while (items.MoveNext())
            {
                nameSpaceMgr.AddNamespace(items.Key.ToString(), items.Value.ToString());
            }
            return nameSpaceMgr;
        }

        /// <summary>
        /// Adds the actual node to X path.
        /// </summary>
        /// <param name="xmlNode">The XML node.</param>
        /// <param name="newXPath">The new x path.</param>
        /// <param name="nameSpaces">The name spaces.</param>
        /// <param name="actualXPathNode">The actual x path node.</param>
        private static void AddActualNodeToXPath(XmlNode xmlNode, StringBuilder newXPath, Hashtable nameSpaces, string actualXPathNode)
        {
            // Elements in no namespace get an unprefixed step, and nameSpaces stays unchanged.
            string nameSpaceValue = "n";
            if (xmlNode.NamespaceURI != string.Empty)
            {
                IDictionaryEnumerator items = nameSpaces.GetEnumerator();
                bool nameSpaceExists = false;

                // Reuses the prefix already assigned to this namespace URI. Otherwise the next
                // prefix is nN, with N the current count, so the first namespace becomes n0 and
                // the second n1.
                while (items.MoveNext())
                {
                    if (items.Value.ToString() == xmlNode.NamespaceURI)
                    {
                        nameSpaceValue = items.Key.ToString();
                        nameSpaceExists = true;
                        break;
                    }
                }

                if (!nameSpaceExists)
                {
                    nameSpaceValue = string.Format("n{0}", nameSpaces.Count);
                    nameSpaces.Add(nameSpaceValue, xmlNode.NamespaceURI);
                }

                // For step item and prefix n0 this appends /n0:item. A predicate in the step is
                // kept, giving /n0:item[2].
                newXPath.Append(string.Format("/{0}:{1}", nameSpaceValue, actualXPathNode));
            }
            else
            {
                newXPath.Append(string.Format("/{0}", actualXPathNode));
            }
        }
        
        /// <summary>
        /// Gets the remaining X path.
        /// </summary>
        /// <param name="xPath">The x path.</param>
        /// <returns></returns>
        private static string GetRemainingXPath(string xPath)
        {
            string remainingXPath = string.Empty;
            // Returns what follows the first slash, provided that slash is neither at index 0 nor
            // the last character. So a/b/c gives b/c, while a, a/ and /a all give an empty string.
            if (xPath.IndexOf("/") > 0 && (xPath.IndexOf("/") < xPath.Length - 1))
            {
                remainingXPath = xPath.Substring(xPath.IndexOf("/") + 1);
            }
            return remainingXPath;
        }

        /// <summary>
        /// Gets the actual X path node.
        /// </summary>
        /// <param name="xPath">The x path.</param>
        /// <returns></returns>
        private static string GetActualXPathNode(string xPath)
        {
            string actualXPathNode = xPath;
            // Keeps the text before the first slash; a path without one is used whole.
            if (xPath.IndexOf("/") > 0)
            {
                actualXPathNode = actualXPathNode.Substring(0, xPath.IndexOf("/"));
            }
            // Removes a namespace prefix, so x:item becomes item. An axis such as child::item is
            // kept, because its first colon starts the double colon. The test looks at the whole
            // path, but the cut applies only to the first step.
            if (xPath.IndexOf(":") > 0 && xPath.IndexOf(":") != xPath.IndexOf("::"))
            {
                actualXPathNode = actualXPathNode.Substring(actualXPathNode.IndexOf(":") + 1);
            }			
            
            return actualXPathNode;
        }

        /// <summary>
        /// Gets the actual X path node name.
        /// </summary>
        /// <param name="xPath">The x path.</param>
        /// <returns></returns>
        private static string GetActualXPathNodeName(string xPath)
        {
            string actualXPathNode = xPath;
            // Drops a predicate, so item[2] gives item, which is then compared with XmlNode.Name.
            if (xPath.IndexOf("[") > 0)
            {
                actualXPathNode = actualXPathNode.Substring(0, xPath.IndexOf("["));
            }			
            return actualXPathNode;
        }

        /// <summary>
        /// To the XML document.
        /// </summary>
        /// <param name="serializer">The serializer.</param>
        /// <param name="o">The o.</param>
        /// <returns></returns>
        public static XmlDocument ToXmlDocument(XmlSerializer serializer, object o)
        {
            // The serializer writes into memory; the stream is then rewound, read back as UTF-8
            // text, adjusted with text replacements, and parsed into a new document.
            XmlDocument oXmlDocument = new XmlDocument();
            MemoryStream oMemoryStream = new MemoryStream();
            StreamReader oStreamReader = new StreamReader(oMemoryStream, Encoding.UTF8);
            StringBuilder sbData = new StringBuilder();

            serializer.Serialize(new StreamWriter(oMemoryStream), o);
            // Rewinding is required; without it the reader starts after the written data and reads
            // nothing.
            oMemoryStream.Position = 0;
            sbData.Append(oStreamReader.ReadToEnd());
            // Escaped angle brackets are turned back into markup, so string members holding XML
            // fragments become real elements when the text is parsed.
            sbData.Replace("&lt;", "<");
            sbData.Replace("&gt;", ">");
            sbData.Replace("&#xE;", "\n");
            sbData.Replace("&", "&amp;");
            oXmlDocument.LoadXml(sbData.ToString());

            return oXmlDocument;
        }

        /// <summary>
        /// To the XML document.
        /// </summary>
        /// <param name="xmlString">The XML string.</param>
        /// <returns></returns>
        public static XmlDocument ToXmlDocument(string xmlString)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the string are not
            // fetched while loading.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xmlString);            
            return xmlDoc;
        }

        /// <summary>
        /// Builds the process error XML.
        /// </summary>
        /// <param name="ex">The ex.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>
        public static System.Xml.XmlDocument BuildProcessErrorXml(System.Exception ex)
        {
            try
            {
                // Builds a fixed document: processes, then process, with processId 0,
                // processRadNumber 0, and a processError holding errorCode 1 and an errorMessage
                // taken from ex.Message.
                System.Xml.XmlDocument xmldoc = new System.Xml.XmlDocument();

                // generate the declaration node
                xmldoc.CreateXmlDeclaration("1.0", "utf-8", "");

                // create the main processes node
                System.Xml.XmlNode oProcesses = xmldoc.CreateNode(System.Xml.XmlNodeType.Element, "processes", "");

                // create the attributes
                System.Xml.XmlAttribute oAttribute1 = xmldoc.CreateAttribute("xmlns:xsi");
                // The root declares the XML Schema instance and XML Schema namespace prefixes,
                // plus an empty default namespace.
                oAttribute1.Value = "http://www.w3.org/2001/XMLSchema-instance";
                System.Xml.XmlAttribute oAttribute2 = xmldoc.CreateAttribute("xmlns:xsd");
                oAttribute2.Value = "http://www.w3.org/2001/XMLSchema";
                System.Xml.XmlAttribute oAttribute3 = xmldoc.CreateAttribute("xmlns");
                oAttribute3.Value = "";


                // add the attributes to the node
                oProcesses.Attributes.Append(oAttribute1);
                oProcesses.Attributes.Append(oAttribute2);
                oProcesses.Attributes.Append(oAttribute3);

                // append the node in the document root
                xmldoc.AppendChild(oProcesses);

                // create the process node
                System.Xml.XmlNode oProcess = xmldoc.CreateNode(System.Xml.XmlNodeType.Element, "process", null);

                // create the nodes that belong to the process node
                // processId
                System.Xml.XmlNode oProcessId = xmldoc.CreateNode(System.Xml.XmlNodeType.Element, "processId", null);
                System.Xml.XmlNode oProcessIdValue = xmldoc.CreateNode(System.Xml.XmlNodeType.Text, null, null);
                // Both identifiers are written as the literal text 0.
                oProcessIdValue.Value = "0";
                oProcessId.AppendChild(oProcessIdValue);

                // processRadNumber
                System.Xml.XmlNode oProcessRadNumber = xmldoc.CreateNode(System.Xml.XmlNodeType.Element, "processRadNumber", null);
                System.Xml.XmlNode oProcessRadNumberValue = xmldoc.CreateNode(System.Xml.XmlNodeType.Text, null, null);
                oProcessRadNumberValue.Value = "0";
                oProcessRadNumber.AppendChild(oProcessRadNumberValue);

                // processError
                System.Xml.XmlNode oProcessError = xmldoc.CreateNode(System.Xml.XmlNodeType.Element, "processError", null);
                // errorcode 
                System.Xml.XmlNode oErrorCode = xmldoc.CreateNode(System.Xml.XmlNodeType.Element, "errorCode", null);
                System.Xml.XmlNode oErrorCodeValue = xmldoc.CreateNode(System.Xml.XmlNodeType.Text, null, null);
                // errorCode is always 1, whatever the exception.
                oErrorCodeValue.Value = "1";
                oErrorCode.AppendChild(oErrorCodeValue);
                oProcessError.AppendChild(oErrorCode);
                // errormessag
                System.Xml.XmlNode oErrorMessage = xmldoc.CreateNode(System.Xml.XmlNodeType.Element, "errorMessage", null);
                System.Xml.XmlNode oErrorMessageValue = xmldoc.CreateNode(System.Xml.XmlNodeType.Text, null, null);
                // The message text node starts empty. It is filled by the XPath assignment below
                // once the tree is attached to the document, so the path can resolve.
                oErrorMessage.AppendChild(oErrorMessageValue);
                oProcessError.AppendChild(oErrorMessage);

                // append process children
                oProcess.AppendChild(oProcessId);
                oProcess.AppendChild(oProcessRadNumber);
                oProcess.AppendChild(oProcessError);

                // append containers node
                oProcesses.AppendChild(oProcess);

                // fill the error message
                xmldoc.SelectSingleNode("/processes/process/processError/errorMessage").InnerText = ex.Message;

                // return the generated xmldocument
                return xmldoc;
            }
            catch (System.Exception exCommon)
            {
                // The exception is passed on to the caller; no document is returned in that case.
                throw exCommon;
            }
        }

        /// <summary>
        /// Performs the Xml transform.
        /// </summary>
        /// <param name="xmlDoc">The XML doc.</param>
        /// <param name="oXsl">The o XSL.</param>
        /// <returns></returns>
        public static System.Xml.XmlDocument TransformXml(XmlNode xmlDoc, byte[] oXsl)
        {
            XmlDocument oXsltResult;
            // The node is serialised again as UTF-8 and loaded into an XPathDocument, a read-only
            // store used as the transform input.
            byte[] oXmlBytes = (new UTF8Encoding()).GetBytes(xmlDoc.OuterXml);

            // Get XsltTransform object
            MemoryStream oStreamXsl = new MemoryStream(oXsl);
            MemoryStream oStreamXml = new MemoryStream(oXmlBytes);
            XmlTextReader oReaderXsl = new XmlTextReader(oStreamXsl);
            // External resources named in the stylesheet are not resolved while it is read.
            oReaderXsl.XmlResolver = null;
            XPathDocument xmldoc2 = new XPathDocument(oStreamXml);


            XslCompiledTransform oXsltTransform = new XslCompiledTransform();
            // A new XslCompiledTransform compiles the stylesheet on every call; nothing is cached
            // between calls.
            oXsltTransform.Load(oReaderXsl);
            Stream oStream = new MemoryStream();

            // Write to output stream
            XmlWriter oXw = new XmlTextWriter(oStream, System.Text.Encoding.UTF8);
            oXsltTransform.Transform(xmldoc2, oXw);
            // Flush pushes the buffered output into the memory stream before it is rewound and
            // reloaded.
            oXw.Flush();
            oStream.Position = 0;

            // Load it into an XmlDocument
            oXsltResult = new XmlDocument();
            // Load needs well-formed XML with a single root. Text or HTML output makes it throw;
            // TransformXmlAsObject handles that case instead.
            oXsltResult.Load(oStream);

            return oXsltResult;

        }

        /// <summary>
        /// Transforms the XML as object.
        /// </summary>
        /// <param name="xmlDoc">The XML doc.</param>
        /// <param name="xslDoc">The XSL doc.</param>
        /// <returns></returns>
        public static object TransformXmlAsObject(XmlNode xmlDoc, XmlNode xslDoc)
        {
            string sXml;

            // A stylesheet whose text mentions PrireNorWSResponse expects that wrapper, so the
            // input's children are wrapped in PrireNorWSResponse/Entities. The result is written
            // back into xmlDoc.InnerXml, so the caller's node changes: <Entity/> becomes
            // <PrireNorWSResponse><Entities><Entity/></Entities></PrireNorWSResponse>.
            if (xslDoc.OuterXml.IndexOf("PrireNorWSResponse") >= 0)
            {
                //Concatenate content in PrireNorWSResponse/Entities for 
                //get valid XML, in order to all data will be xtract.
                sXml = xmlDoc.InnerXml;
                sXml = sXml.Insert(0, "<PrireNorWSResponse><Entities>");
                sXml = sXml.Insert(sXml.Length, "</Entities></PrireNorWSResponse>");
                xmlDoc.InnerXml = sXml;
            }
            
            // The stylesheet node is serialised to UTF-8 bytes and passed to the byte-array
            // overload.
            byte[] xslByte = (new UTF8Encoding()).GetBytes(xslDoc.OuterXml);
            return TransformXmlAsObject(xmlDoc, xslByte);
        }

        /// <summary>
        /// Transforms the XML as object.
        /// </summary>
        /// <param name="xmlDoc">The XML doc.</param>
        /// <param name="oXsl">The o XSL.</param>
        /// <returns></returns>
        public static object TransformXmlAsObject(XmlNode xmlDoc, byte[] oXsl)
        {
            object returnValue;

            // Uses the same pipeline as TransformXml: the input is re-serialised as UTF-8, the
            // stylesheet is read without a resolver, and the output goes to a memory stream.
            byte[] oXmlBytes = (new UTF8Encoding()).GetBytes(xmlDoc.OuterXml);

            // Get XsltTransform object
            MemoryStream oStreamXsl = new MemoryStream(oXsl);
            MemoryStream oStreamXml = new MemoryStream(oXmlBytes);
            XmlTextReader oReaderXsl = new XmlTextReader(oStreamXsl);
            oReaderXsl.XmlResolver = null;
            XPathDocument xmldoc2 = new XPathDocument(oStreamXml);

            XslCompiledTransform oXsltTransform = new XslCompiledTransform();

            oXsltTransform.Load(oReaderXsl);

            // it’s an XML transformation, we will create an XmlWriter.
            Stream oStream = new MemoryStream();

            // Write to output stream
            XmlWriter oXw = new XmlTextWriter(oStream, System.Text.Encoding.UTF8);
            oXsltTransform.Transform(xmldoc2, oXw);
            oXw.Flush();
            oStream.Position = 0;
            
            // Load it into an XmlDocument
            XmlDocument oXsltResult;
            StreamReader omStreamReader;

            try
            {
                oXsltResult = new XmlDocument();
                // Output that is well-formed XML is returned as an XmlDocument.
                oXsltResult.Load(oStream);
                returnValue = oXsltResult;
            }
            catch
            {
                // Otherwise the stream is rewound and the raw output is returned as a string.
                // Callers must therefore check the result's runtime type.
                oStream.Position = 0;
                
                omStreamReader = new StreamReader(oStream);                            
                returnValue = omStreamReader.ReadToEnd();
            }

            return returnValue;

        }

        /// <summary>
        /// Transforms the XML.
        /// </summary>
        /// <param name="xmlDoc">The XML doc.</param>
        /// <param name="xslDoc">The XSL doc.</param>
        /// <returns></returns>
        public static XmlDocument TransformXml(XmlNode xmlDoc, XmlNode xslDoc)
        {
            string sXml;

            // As in TransformXmlAsObject, a stylesheet that mentions PrireNorWSResponse causes the
            // caller's node to be wrapped in place.
            if (xslDoc.OuterXml.IndexOf("PrireNorWSResponse") >= 0)
            {   
                //Concatenate content in PrireNorWSResponse/Entities for 
                //get valid XML, in order to all data will be xtract.
                sXml = xmlDoc.InnerXml;
                sXml = sXml.Insert(0, "<PrireNorWSResponse><Entities>");
                sXml = sXml.Insert(sXml.Length, "</Entities></PrireNorWSResponse>");
                xmlDoc.InnerXml = sXml;
            }

            byte[] xslByte = (new UTF8Encoding()).GetBytes(xslDoc.OuterXml);
            // The stylesheet text is converted to UTF-8 bytes for the byte-array overload.
            return TransformXml(xmlDoc, xslByte);
        }

        /// <summary>
        /// Valida el contenido del XML contra un XSD
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="xsd"></param>
        /// <returns></returns>
        public static bool ValidateXmlXsd(XmlDocument xml, XmlDocument xsd)
        {
            // The input is copied into a fresh document, so setting the namespace below leaves the
            // caller's xml untouched.
            XmlDocument docT = new XmlDocument();
            docT.XmlResolver = null;
            XmlNode node = xml.Clone();
            docT.LoadXml(node.OuterXml);
            bool isValid = false;
            string nameSpace = "";

            // targetNamespace is read from xsd.LastChild, which must be the schema element. A
            // different last node, such as a comment, makes the cast throw. A schema without
            // targetNamespace leaves nameSpace empty.
            if (((XmlElement)(xsd.LastChild)).Attributes != null
                && ((XmlElement)(xsd.LastChild)).Attributes["targetNamespace"] != null)
            {
                nameSpace = ((XmlElement)(xsd.LastChild)).Attributes["targetNamespace"].Value;
            }

            // The instance root gets a default xmlns equal to the schema's target namespace, so
            // its elements are checked against the schema whatever default namespace the input
            // had.
            XmlNameSpace(docT, nameSpace);

            // The edited document is serialised and read again, so the validating reader sees the
            // namespace as it appears in the text.
            MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(docT.OuterXml));
            XmlTextReader tr = new XmlTextReader(ms);
            tr.XmlResolver = null;
            XmlSchemaCollection schema = new XmlSchemaCollection();
            schema.Add(nameSpace, new XmlNodeReader(xsd));
            XmlValidatingReader vr = new XmlValidatingReader(tr);
            vr.ValidationType = ValidationType.Schema;
            vr.Schemas.Add(schema);
            // The callback throws on every validation event, warnings included, so the first
            // problem ends the Read loop and lands in the catch.
            vr.ValidationEventHandler += new ValidationEventHandler(ValidationXmlXsdCallBack);

            try
            {
                while (vr.Read());
                // Reaching this line means the whole document was read without any validation
                // event.
                isValid = true;
            }
            catch
            {
                // Parse errors and validation errors both give false; the reason is not passed
                // back.
                isValid = false;
            }

            return isValid;
        }

        private static void ValidationXmlXsdCallBack(object sender, ValidationEventArgs args)
        {
            // Turning each event into an exception is what lets ValidateXmlXsd stop at the first
            // problem.
            throw new Exception(args.Exception.Message);
        }

        private static void XmlNameSpace(XmlDocument xml, string nameSpace)
        {
            XmlNode node = null;

            // The root is taken as LastChild when the document starts with an XML declaration, and
            // as FirstChild otherwise.
            if (xml.FirstChild.NodeType == XmlNodeType.XmlDeclaration)
            {

                node = xml.LastChild;
            }
            else
            {
                node = xml.FirstChild;
            }

            if (node != null)
            {
                // An existing xmlns attribute is overwritten; otherwise a new one is appended to
                // the root.
                if (node.Attributes != null
                    && node.Attributes.Count > 0
                    && node.Attributes["xmlns"] != null)
                {
                    node.Attributes["xmlns"].Value = nameSpace;
                }
                else
                {
                    XmlAttribute att = xml.CreateAttribute("xmlns");
                    att.Value = nameSpace;
                    node.Attributes.Append(att);
                }
            }
        }

        /// <summary>
        /// Formats the X path with slash character.
        /// </summary>
        /// <param name="XPath">The x path.</param>
        /// <returns></returns>
        private static string FormatXPathWithSlashCharacter(string XPath)
        {
            XPath = XPath.Replace("\\", "/");
            XPath = XPath.Replace(".", "/");
            return XPath;
        }
        #endregion

        #region XMLELEMENT
        /// <summary>
        /// Reads the value of an specific node on an XML file;
        /// first, be check if the attribute exists and then,
        /// read and return it value or, if it not exists,
        /// check if exists the second key and then, return
        /// it's value
        /// </summary>
        /// <param name="node">XmlNode</param>
        /// <param name="key">string with key name for read attribute</param>
        /// <param name="secondKey">string with second key name for read attribute</param>					
        /// <returns>Attribute's Value</returns>
        public static string GetXmlNodeAttributeValue(XmlNode node, string key, string secondKey)
        {
            // Attributes is null for nodes that are not elements; such nodes yield an empty
            // string.
            if (node.Attributes != null)
            {
                // key is tried first, and secondKey only when key is empty or absent. If neither
                // attribute exists, the result is string.Empty, not null.
                if (!String.IsNullOrEmpty(key) && node.Attributes[key] != null)
                {
                    return node.Attributes[key].Value;
                }
                else
                {
                    if (!string.IsNullOrEmpty(secondKey) && node.Attributes[secondKey] != null)
                    {
                        return node.Attributes[secondKey].Value;
                    }
                }
            }

            return string.Empty;
        }
        #endregion

        #region CHARS

        /// <summary>
        /// Esta función toma una cadena de texto y la codica para que pueda ser 
        /// entendida por un documento XML y escapa los caracteres especiales tipo: &, ".", "'", ">" y "<"
        /// </summary>
        /// <param name="sData">Cadena de texto original</param>
        /// <returns>Cadena codificada en el standar de XML</returns>
        public static string ToXmlChars(string sData, bool bUseCDATA)
        {
            // The control characters U+0001 and U+0002 are removed in both modes, since XML 1.0
            // does not allow them in a document.
            sData = sData.Replace("\u0002", ""); // \u0002=START OF TEXT - omitir este caracter especial
            sData = sData.Replace("\u0001", ""); // \u0001=START OF HEADING - omitir este caracter especial

            // bUseCDATA chooses between escaping each special character as an entity and wrapping
            // the whole text in one CDATA section.
            if (!bUseCDATA)
            {
                // Se usarán entidades para encodear los caracteres problemáticos.
                // Metodo recomendado porque permite que se puedan manipular los datos sin problema (especialmente.. con xpath o xpath).
                //
                sData = sData.Replace("&", "&amp;");  //--> '&' se escapa '&amp;' OJO: este debe ir de primeras porqe todos los reemplazos generan un '&'
                // The ampersand replacement above must stay first; if it ran later, each &lt;
                // produced here would turn into &amp;lt;. For example, Tom & "Jerry" becomes Tom
                // &amp; &quot;Jerry&quot;.
                sData = sData.Replace("<", "&lt;");   //--> '<' se escapa '&lt;' 
                sData = sData.Replace(">", "&gt;");   //--> '>' se escapa '&gt;'
                sData = sData.Replace("'", "&apos;");
                sData = sData.Replace("\"", "&quot;");// --> '"' se escapa '&quot;'
            }
            else
            {
                //Se usará CDATA para poner toda la cadena tal cual y que el parser de XML no le eche un vistazo.
                //Solo con el fin de generar XML que el humano pueda entender facilmente.
                //
                sData = "<![CDATA[" + sData + "]]>";
            }

            // Null input throws NullReferenceException at the first Replace.
            return sData;
        }
        #endregion

        #region Memory

        public static void Assert(bool bTestValue)
        {
            // Does nothing when the condition holds. Otherwise it throws a plain Exception naming
            // the calling class and method.
            if (!bTestValue)
            {
                StackTrace oStackTrace = new StackTrace(true);
                // Frame 1 is the method that called Assert; frame 0 is Assert itself.
                StackFrame oStackFrame = oStackTrace.GetFrame(1);
                System.Reflection.MethodBase oMethodBase = oStackFrame.GetMethod();
                // The line number is only known when debugging symbols are available. Without them
                // it is 0 and is left out of the message.
                int iFileLineNumber = oStackFrame.GetFileLineNumber();

                string sMessage = string.Format(
                    "Unexpected assert condition failed. (Internal information for support: {0}.{1}{2})",
                    oMethodBase.ReflectedType.Name,
                    oMethodBase.Name,
                    iFileLineNumber > 0 ? " " + iFileLineNumber.ToString() : string.Empty);

                throw new Exception(sMessage);
            }
        }

        public static void Assert(bool bTestValue, string sMessage)
        {
            if (!bTestValue)
            {
                // This overload builds the trace without file information, so GetFileLineNumber
                // returns 0 and the message never contains a line number.
                StackTrace oStackTrace = new StackTrace();
                StackFrame oStackFrame = oStackTrace.GetFrame(1);
                System.Reflection.MethodBase oMethodBase = oStackFrame.GetMethod();
                int iFileLineNumber = oStackFrame.GetFileLineNumber();

                // Assert(false, "Key missing") called from Loader.Load yields: Unexpected assert
                // condition failed. Key missing. (Internal information for support: Loader.Load)
                string sException = string.Format(
                    "Unexpected assert condition failed. {3}. (Internal information for support: {0}.{1}{2})",
                    oMethodBase.ReflectedType.Name,
                    oMethodBase.Name,
                    iFileLineNumber > 0 ? " " + iFileLineNumber.ToString() : string.Empty,
                    sMessage);

                throw new Exception(sException);
            }
        }

        // This cached static flag is used by the CollectGC method, to avoid repeated calls to
        // GC.Collect(int generation, GCCollectionMode) which do not exist on the Compact Framework v1.0
        private static bool _existsNewGcCollectMethod = true;

        /// <summary>
        /// Collects the garbage.
        /// This method tries to use GC.Collect(2, GCCollectionMode.Forced), but falls back to
        /// GC.Collect() if an exception (MissingMethodException) is thrown.
        /// </summary>
        public static void CollectGC()
        {
            // The flag starts as true and is cleared after the first MissingMethodException, so
            // later calls go straight to the parameterless GC.Collect without the try.
            if (_existsNewGcCollectMethod)
            {
                try
                {
                    // The two-parameter Garbage Collect method does not exist on the Compact Framework 1.0,
                    // in that case a MissingMethodException is caught below.
                    System.GC.Collect(2, System.GCCollectionMode.Forced);
                }
                catch (MissingMethodException)
                {
                    // Remembering the failure avoids throwing and catching on every later call.
                    _existsNewGcCollectMethod = false;
                    // Both branches then reach WaitForPendingFinalizers, so the call blocks until
                    // all queued finalizers have run.
                    System.GC.Collect();
                }
            }
            else
            {
                // The Compact Framework 1.0 does not support the Garbage Collect-2 method with 
                // Forced argument so we use the alternative technique.
                System.GC.Collect();
            }

            // Wait for all the finalizers to be executed.
            System.GC.WaitForPendingFinalizers();
        }
        #endregion

        #region Streams and Encodings

        /// <summary>
        /// Convierte un MemoryStream en String usando la codificación (UTF-8, Windows 1252, etc) pasada como parámetro
        /// </summary>
        /// <param name="oMemoryStream"></param>
        /// <param name="oEncoding"></param>
        /// <returns></returns>
        public static string ConvertMemoryStreamToString(ref System.IO.MemoryStream oMemoryStream, System.Text.Encoding oEncoding)
        {
            // garbage collect before we get started to minimize memory issues.
            UtilCommon.CollectGC();

            
            // The caller's stream is closed, and the caller's variable is set to null through ref,
            // so it must not be used after this call. A full collection runs before the copy,
            // after the stream is dropped, and again in finally.
            try
            {
                // convert the memory stream to a byte array and close it
                byte[] abMemoryStream = oMemoryStream.ToArray();
                oMemoryStream.Close();
                oMemoryStream = null;

                // garbage collect, as there is no longer a reference to the memory stream and we want to survive the page swap
                UtilCommon.CollectGC();

                // formatear stream como StringBuilder ya con Encoding
                string s = ConvertMemoryStreamToString(abMemoryStream, oEncoding);
                abMemoryStream = null;

                return s;
            }
            finally
            {
                UtilCommon.CollectGC();
            }
        }

        /// <summary>
        /// Converts the bytes of a stream to a string, skipping the encoding preamble when present.
        /// </summary>
        /// <param name="abMemoryStream"></param>
        /// <param name="oEncoding"></param>
        /// <returns></returns>
        private static string ConvertMemoryStreamToString(byte[] abMemoryStream, System.Text.Encoding oEncoding)
        {
            // Skips a leading encoding preamble, such as the 3-byte UTF-8 mark, when the data
            // starts with it; otherwise decoding starts at byte 0.
            byte[] baFinalByteArray = abMemoryStream;
            byte[] baPreamble = oEncoding.GetPreamble();
            //puntero au dbut del stream sin considerar los bitecillos
            int iBeginPosition = 0;
            //tamao del stream sin contar los bitecillos
            int iBytesForString = baFinalByteArray.Length;

            //verificar si se usan bytes adicionales (no datos)
            if (baPreamble != null && baPreamble.Length > 0)
            {
                //asumiendo que si la codificacion es diferente a la default la cadena
                //comenzar con los bytes adicionales, de otra forma no.
                bool bIsExtraBytes = true;
                //Verificar si array tiene bytes extra debuelve true, de otra forma false
                for (int i = 0; i < baPreamble.Length; i++)
                {
                    // The preamble is removed only if every byte matches; a single mismatch keeps
                    // the whole array.
                    if (baPreamble[i] != baFinalByteArray[i])
                    {
                        bIsExtraBytes = false;
                        break;
                    }
                }
                //si se usan depurarlos
                if (bIsExtraBytes)
                {
                    // With UTF-8, its 3-byte preamble and 10 bytes of data in total, decoding
                    // starts at index 3 and covers 7 bytes.
                    iBeginPosition = baPreamble.Length;
                    iBytesForString = baFinalByteArray.Length - baPreamble.Length;
                }
            }

            // Encode back to a string using the original encoding
            // Codificación y decodificación del archivo a string
            string sString = oEncoding.GetString(baFinalByteArray, iBeginPosition, iBytesForString);

            return sString;
        }
        
        #endregion

        #region Generic Methods

        /// <summary>
        /// Casts the object using generic method inference
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="subClassObject"></param>
        /// <returns></returns>
        public static T CastTo<T>(object subClassObject) where T : class
        {
            // it will not work with null input, but neither will the "as" operator
            return Cast.To<T>(subClassObject);
        }

        #region Reflection Methods
        /// <summary>
        /// Gets all the values of an enumeration as list
        /// </summary>
        /// <typeparam name="TEnum"></typeparam>
        /// <returns></returns>
        public static List<TEnum> GetEnumValues<TEnum>()
        {
            // Enum.GetValues returns the members sorted by underlying value, not in declaration
            // order. Members sharing a value each appear in the list.
            List<TEnum> values = new List<TEnum>((TEnum[])Enum.GetValues(typeof(TEnum)));
            return values;
        }

        /// <summary>
        /// Gets the custom attribute for a type
        /// </summary>
        /// <typeparam name="TAttribute"></typeparam>
        /// <param name="type"></param>
        /// <returns></returns>
        public static TAttribute GetCustomAttribute<TAttribute>(Type type) where TAttribute : Attribute
        {
            // Only attributes declared directly on the type count, because the shared
            // implementation passes inherit as false.
            return GetCustomAttribute<TAttribute, Type>(type);
        }

        /// <summary>
        /// Gets a single attribute matching the type given to a given field
        /// </summary>
        /// <typeparam name="TAttribute">The type of the A.</typeparam>
        /// <param name="fieldInfo">The field info.</param>
        /// <returns></returns>
        public static TAttribute GetCustomAttribute<TAttribute>(FieldInfo fieldInfo) where TAttribute : Attribute
        {
            return GetCustomAttribute<TAttribute, FieldInfo>(fieldInfo);
        }

        /// <summary>
        /// Gets a single attribute matching the type given to a given property
        /// </summary>
        /// <typeparam name="TAttribute">The type of the A.</typeparam>
        /// <param name="propertyInfo">The property info.</param>
        /// <returns></returns>
        public static TAttribute GetCustomAttribute<TAttribute>(PropertyInfo propertyInfo) where TAttribute : Attribute
        {
            return GetCustomAttribute<TAttribute, PropertyInfo>(propertyInfo);
        }

        /// <summary>
        /// Gets a single attribute matching the type given to a given constructor
        /// </summary>
        /// <typeparam name="TAttribute">The type of the A.</typeparam>
        /// <param name="constructorInfo">The property info.</param>
        /// <returns></returns>
        public static TAttribute GetCustomAttribute<TAttribute>(ConstructorInfo constructorInfo) where TAttribute : Attribute
        {
            return GetCustomAttribute<TAttribute, ConstructorInfo>(constructorInfo);
        }

        /// <summary>
        /// Gets a single attribute matching the type given to a given method
        /// </summary>
        /// <typeparam name="TAttribute">The type of the A.</typeparam>
        /// <param name="methodInfo">The property info.</param>
        /// <returns></returns>
        public static TAttribute GetCustomAttribute<TAttribute>(MethodInfo methodInfo) where TAttribute : Attribute
        {
            return GetCustomAttribute<TAttribute, MethodInfo>(methodInfo);
        }

        /// <summary>
        /// Gets a single attribute matching the type given to a given Member info
        /// </summary>
        /// <typeparam name="TAttribute"></typeparam>
        /// <param name="memberInfo"></param>
        /// <returns></returns>
        public static TAttribute GetCustomAttribute<TAttribute, TMemberInfo>(TMemberInfo memberInfo)
            where TAttribute : Attribute
            where TMemberInfo : MemberInfo
        {
            // GetCustomAttributes is called with inherit false, so attributes on base types or
            // overridden members are ignored. No match gives null and one match gives that
            // attribute. More than one, which is only possible for attributes that allow multiple
            // use, throws.
            object[] attributes = memberInfo.GetCustomAttributes(typeof(TAttribute), false);
            if (attributes.Length == 0)
            {
                return null;
            }
            if (attributes.Length == 1)
            {
                return (TAttribute)attributes[0];
            }
            throw new Exception("Multiple attributes found when only one is expected.");
        }

        /// <summary>
        /// Gets a single attribute matching the type given to a given parameter
        /// </summary>
        /// <typeparam name="TAttribute">The type of the A.</typeparam>
        /// <param name="parameterInfo">The property info.</param>
        /// <returns></returns>
        public static TAttribute GetCustomAttribute<TAttribute>(ParameterInfo parameterInfo) where TAttribute : Attribute
        {
            // Same zero, one and many rules as the MemberInfo version, applied to a parameter.
            object[] attributes = parameterInfo.GetCustomAttributes(typeof(TAttribute), false);
            if (attributes.Length == 0)
            {
                return null;
            }
            if (attributes.Length == 1)
            {
                return (TAttribute)attributes[0];
            }
            throw new Exception("Multiple attributes found when only one is expected.");
        }

        /// <summary>
        /// Gets all attributes matching the type given to a given type
        /// </summary>
        /// <typeparam name="TAttribute"></typeparam>
        /// <param name="type"></param>
        /// <returns></returns>
        public static List<TAttribute> GetCustomAttributes<TAttribute>(Type type) where TAttribute : Attribute
        {
            return GetCustomAttributes<TAttribute, Type>(type);
        }

        /// <summary>
        /// Gets the custom attributes.
        /// </summary>
        /// <typeparam name="TAttribute">The type of the A.</typeparam>
        /// <param name="fieldInfo">The field info.</param>
        /// <returns></returns>
        public static List<TAttribute> GetCustomAttributes<TAttribute>(FieldInfo fieldInfo) where TAttribute : Attribute
        {
            return GetCustomAttributes<TAttribute, FieldInfo>(fieldInfo);
        }

        /// <summary>
        /// Gets a single attribute matching the type given to a given property
        /// </summary>
        /// <typeparam name="TAttribute">The type of the A.</typeparam>
        /// <param name="propertyInfo">The property info.</param>
        /// <returns></returns>
        public static List<TAttribute> GetCustomAttributes<TAttribute>(PropertyInfo propertyInfo) where TAttribute : Attribute
        {
            return GetCustomAttributes<TAttribute, PropertyInfo>(propertyInfo);
        }

        /// <summary>
        /// Gets a single attribute matching the type given to a given constructor
        /// </summary>
        /// <typeparam name="TAttribute">The type of the A.</typeparam>
        /// <param name="constructorInfo">The property info.</param>
        /// <returns></returns>
        public static List<TAttribute> GetCustomAttributes<TAttribute>(ConstructorInfo constructorInfo) where TAttribute : Attribute
        {
            return GetCustomAttributes<TAttribute, ConstructorInfo>(constructorInfo);
        }

        /// <summary>
        /// Gets a single attribute matching the type given to a given method
        /// </summary>
        /// <typeparam name="TAttribute">The type of the A.</typeparam>
        /// <param name="methodInfo">The property info.</param>
        /// <returns></returns>
        public static List<TAttribute> GetCustomAttributes<TAttribute>(MethodInfo methodInfo) where TAttribute : Attribute
        {
            return GetCustomAttributes<TAttribute, MethodInfo>(methodInfo);
        }

        /// <summary>
        /// Gets a single attribute matching the type given to a given Member info
        /// </summary>
        /// <typeparam name="TAttribute"></typeparam>
        /// <param name="memberInfo"></param>
        /// <returns></returns>
        public static List<TAttribute> GetCustomAttributes<TAttribute, TMemberInfo>(TMemberInfo memberInfo)
            where TAttribute : Attribute
            where TMemberInfo : MemberInfo
        {
            // Returns every matching attribute, also without inheritance. The list is empty, not
            // null, when none is present.
            object[] selectedAttributes = memberInfo.GetCustomAttributes(typeof(TAttribute), false);
            List<TAttribute> attributes = new List<TAttribute>();
            foreach (object attribute in selectedAttributes)
            {
                attributes.Add((TAttribute)attribute);
            }
            return attributes;
        }

        /// <summary>
        /// Gets a single attribute matching the type given to a given parameter
        /// </summary>
        /// <typeparam name="TAttribute">The type of the A.</typeparam>
        /// <param name="parameterInfo">The property info.</param>
        /// <returns></returns>
        public static List<TAttribute> GetCustomAttributes<TAttribute>(ParameterInfo parameterInfo) where TAttribute : Attribute
        {
            // Parameter version of GetCustomAttributes; it returns an empty list when nothing
            // matches.
            object[] selectedAttributes = parameterInfo.GetCustomAttributes(typeof(TAttribute), false);
            List<TAttribute> attributes = new List<TAttribute>();
            foreach (object attribute in selectedAttributes)
            {
                attributes.Add((TAttribute)attribute);
            }
            return attributes;
        }

        /// <summary>
        /// Gets the methods with an attribute of a given type.
        /// </summary>
        /// <typeparam name="TAnnotationAttribute">Type of the attribute.</typeparam>
        /// <param name="type">The type.</param>
        /// <param name="bindingFlags">The flags.</param>
        /// <returns></returns>
        public static List<MethodInfo> GetMethodsWithAttribute<TAnnotationAttribute>(Type type, BindingFlags bindingFlags)
        {
            // TAnnotationAttribute is not constrained to Attribute; a non-attribute type makes
            // IsDefined throw ArgumentException.
            return GetMethodsWithAttribute(type, bindingFlags, typeof(TAnnotationAttribute));
        }

        /// <summary>
        /// Gets the methods with an attribute of a given type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="bindingFlags">The flags.</param>
        /// <param name="annotationAttribute">Type of the attribute.</param>
        /// <returns></returns>
        public static List<MethodInfo> GetMethodsWithAttribute(Type type, BindingFlags bindingFlags, Type annotationAttribute)
        {
            // bindingFlags must include Instance or Static together with Public or NonPublic, or
            // GetMethods finds nothing. Attributes are checked without inheritance.
            List<MethodInfo> allMethods = new List<MethodInfo>(type.GetMethods(bindingFlags));
            List<MethodInfo> methodsWithAttribute = allMethods.FindAll(
                delegate(MethodInfo method)
                {
                    return method.IsDefined(annotationAttribute, false);
                });
            return methodsWithAttribute;
        }

        /// <summary>
        /// Gets whether or not a type is a well known basic type - (object, string, byte, sbyte, ushort, short, uint, int, ulong, long, float, double, decimal).
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsBasicType(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException();
            }
            // Only object, CLR primitives (bool, char, integer and floating-point types, IntPtr,
            // UIntPtr) and enums count as basic here. string and decimal are not primitives, so
            // they give false.
            return type == typeof(object) || type.IsPrimitive || type.IsEnum;
        }

        /// <summary>
        /// Gets whether or not a type is a well known basic type - (object, string, byte, sbyte, ushort, short, uint, int, ulong, long, float, double, decimal, ValueType).
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsBasicOrValueType(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException();
            }
            // Only System.ValueType itself is added to the basic set; a struct such as Guid or
            // DateTime still gives false.
            return IsBasicType(type) || type == typeof(ValueType);
        }

        /// <summary>
        /// Returns the upper most type in the specified type's hyrachy, immediately under a given base type.
        /// </summary>
        /// <example>
        /// If we have the following declaration:
        /// class Transaction : DatabaseObject
        /// class Order : Transaction, IInvoice
        /// class DatabaseOrder : Order
        /// 
        /// The result of GetHyrachy(typeof(DatabaseORder), typeof(Transaction)) would be :
        /// typeof(Order)
        /// </example>
        /// <param name="type"></param>
        /// <param name="baseType"></param>
        /// <returns></returns>
        public static Type GetImmediateSubClass(Type type, Type baseType)
        {
            // Walks up the base-class chain and returns the type whose direct base is baseType. In
            // the example above, DatabaseOrder's base is Order, not Transaction, so the walk moves
            // to Order, whose base is Transaction, and returns Order. If type derives from
            // baseType directly, type itself is returned. If baseType is not an ancestor,
            // including when type is baseType, the result is null.
            Type walkCursor = type;
            while (walkCursor.BaseType != null)
            {
                if (walkCursor.BaseType == baseType)
                {
                    return walkCursor;
                }
                walkCursor = walkCursor.BaseType;
            }
            return null;
        }

        /// <summary>
        /// Gets the types of an assembly declared in a namespace or in its sub namespaces.
        /// </summary>
        /// <param name="assembly"></param>
        /// <param name="nameSpace"></param>
        /// <returns></returns>
        public static List<Type> GetTypesInNamespace(Assembly assembly, string nameSpace)
        {
            List<Type> allTypes = new List<Type>(assembly.GetTypes());
            // Matches the namespace exactly or as a dotted prefix, case-sensitively. For A.B,
            // types in A.B and A.B.C are included but A.BC is not. Types with no namespace are
            // skipped.
            return allTypes.FindAll(delegate(Type t)
            {
                return t.Namespace != null &&
                    (String.Equals(t.Namespace, nameSpace, StringComparison.InvariantCulture) ||
                    (t.Namespace.StartsWith(nameSpace + ".", StringComparison.InvariantCulture)));
            });
        }

        /// <summary>
        /// Gets all the interfaces from a given type.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static List<Type> GetInterfaces(Type type, bool includeInherited)
        {
            return GetInterfaces(type, includeInherited, true);
        }

        /// <summary>
        /// Gets all the interfaces from a given type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="includeInherited">if set to <c>true</c> [include inherited].</param>
        /// <param name="includeInheritedFromInterfaces">if set to <c>true</c> [include inherited from interfaces].</param>
        /// <returns></returns>
        public static List<Type> GetInterfaces(Type type, bool includeInherited, bool includeInheritedFromInterfaces)
        {
            // Type.GetInterfaces already lists every interface, including those inherited from
            // base classes and from other interfaces.
            List<Type> interfaces = new List<Type>(type.GetInterfaces());

            // remove inherited if asked
            if (!includeInherited && type.BaseType != null)
            {
                // Interfaces the base class also implements are removed, even when this type
                // re-implements them.
                List<Type> baseInterfaces = new List<Type>(type.BaseType.GetInterfaces());
                interfaces.RemoveAll(delegate (Type i) { return baseInterfaces.Contains(i); });
            }

            // remove inherited from interfaces if asked
            if (!includeInheritedFromInterfaces && interfaces.Count > 0)
            {
                List<Type> inheritedFrominterfaces = new List<Type>();
                // Every interface that is a parent of another listed interface is removed, leaving
                // only the most derived ones. For class C : IB where IB : IA, the list IB, IA
                // becomes IB.
                interfaces.ForEach(delegate (Type i) { inheritedFrominterfaces.AddRange(i.GetInterfaces()); });

                interfaces.RemoveAll(delegate (Type i) { return inheritedFrominterfaces.Contains(i); });
            }

            return interfaces;
        }

        /// <summary>
        /// Determines whether a specified type is a built in collection type
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public static bool IsFrameworkCollection(Type type)
        {
            // Interfaces are matched by name, ignoring case: IList finds the non-generic
            // System.Collections.IList, not IList<T>. The namespace must be exactly
            // System.Collections or System.Collections.Generic. So List<T> and
            // Dictionary<TKey,TValue> give true, while HashSet<T> (neither interface) and
            // ObservableCollection<T> (another namespace) give false.
            return (type.GetInterface("IList", true) != null || type.GetInterface("IDictionary", true) != null)
                && (string.Compare(type.Namespace, "System.Collections") == 0 || string.Compare(type.Namespace, "System.Collections.Generic") == 0);
        }

        /// <summary>
        /// Retrieves all generic interfaces of a given type with the same generic interface definition.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="genericInterfaceDefinition"></param>
        /// <returns></returns>
        public static List<Type> GetGenericInterfaces(Type type, Type genericInterfaceDefinition)
        {
            // The preconditions go through Check. genericInterfaceDefinition must be an open
            // generic interface, such as IEnumerable<>.
            Check.IsNotNull(type, null);
            Check.IsNotNull(genericInterfaceDefinition, null);
            Check.IsTrue(genericInterfaceDefinition.IsInterface && genericInterfaceDefinition.IsGenericTypeDefinition, null);
            
            List<Type> foundInterfaces = new List<Type>();
            foreach (Type interfaceType in type.GetInterfaces())
            {
                // For Dictionary<int,string> and IEnumerable<>, this returns
                // IEnumerable<KeyValuePair<int,string>>. Several closed forms of the same
                // definition are all returned.
                if (interfaceType.IsGenericType && interfaceType.GetGenericTypeDefinition() == genericInterfaceDefinition)
                {
                    foundInterfaces.Add(interfaceType);
                }
            }
            return foundInterfaces;
        }

        /// <summary>
        /// Collects all the methods declared by an interface as well as it's super set.
        /// </summary>
        /// <param name="interfaceType"></param>
        /// <returns></returns>
        public static List<MethodInfo> GetAllInterfaceInheritedMethods(Type interfaceType)
        {
            Check.IsTrue(interfaceType.IsInterface, null);

            List<MethodInfo> allMethods = new List<MethodInfo>();
            // The same list is passed down the recursion and filled in place.
            GetAllInterfaceInheritedMethodsAux(interfaceType, allMethods);
            return allMethods;
        }

        private static void GetAllInterfaceInheritedMethodsAux(Type interfaceType, List<MethodInfo> allMethods)
        {
            // GetInterfaces on an interface already returns all of its ancestors. A grandparent's
            // methods are therefore added once directly and again through each intermediate
            // parent, so the list can contain duplicates.
            allMethods.AddRange(interfaceType.GetMethods());
            foreach (Type inheritedInterfaceType in interfaceType.GetInterfaces())
            {
                GetAllInterfaceInheritedMethodsAux(inheritedInterfaceType, allMethods);
            }
        }
        #endregion

        #region Delegates
        /// <summary>
        /// Gets a generic method info from a expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <param name="genericTypeArguments">The generic type arguments.</param>
        /// <returns></returns>
        public static MethodInfo MakeGenericMethodInfo(Expression<Action> expression, params Type[] genericTypeArguments)
        {
            // Get generic method info instance
            MethodInfo dummyMethodDefinition = StaticReflection.GetMember<MethodInfo>(expression);

            // Get generic method info instance with given generic arguments...
            return MakeGenericMethodInfo(dummyMethodDefinition, genericTypeArguments);
        }

        /// <summary>
        /// Gets a generic method info from a method definition.
        /// </summary>
        /// <param name="dummyMethodDefinition">The method definition.</param>
        /// <param name="genericTypeArguments">The generic type arguments.</param>
        /// <returns></returns>
        public static MethodInfo MakeGenericMethodInfo(MethodInfo dummyMethodDefinition, params Type[] genericTypeArguments)
        {
            // Get generic method definition instance..
            MethodInfo genericMethodDefinition = dummyMethodDefinition.GetGenericMethodDefinition();
            // genericTypeArguments must supply one type per generic parameter of the definition.
            // GetGenericMethodDefinition throws InvalidOperationException if the method is not
            // generic. If the expression refers to Convert<object>, passing typeof(int) yields
            // Convert<int>.
            Check.IsTrue(genericMethodDefinition.GetGenericArguments().Length == genericTypeArguments.Length, null);
            

            // Get generic method info instance...
            MethodInfo genericMethod = genericMethodDefinition.MakeGenericMethod(genericTypeArguments);
            return genericMethod;
        }

        /// <summary>
        /// Makes a delegate from a given generic method expression.
        /// </summary>
        /// <typeparam name="TDelegate">The type of the delegate.</typeparam>
        /// <param name="expression">The expression.</param>
        /// <param name="genericTypeArguments">The generic type arguments.</param>
        /// <param name="targetInstance">The target instance.</param>
        /// <returns></returns>
        public static TDelegate MakeGenericDelegate<TDelegate>(Expression<Action> expression, Type[] genericTypeArguments, object targetInstance = null)
            where TDelegate : class
        {
            MethodInfo genericMethod = MakeGenericMethodInfo(expression, genericTypeArguments);
            // The method is closed over genericTypeArguments first and then bound, optionally to
            // targetInstance.
            return MakeDelegate<TDelegate>(genericMethod, targetInstance);
        }

        /// <summary>
        /// Makes a delegate from a given method expression.
        /// </summary>
        /// <typeparam name="TDelegate">The type of the t delegate.</typeparam>
        /// <param name="expression">The expression.</param>
        /// <param name="targetInstance">The target instance (optional)</param>
        /// <returns></returns>
        public static TDelegate MakeDelegate<TDelegate>(Expression<Action> expression, object targetInstance = null)
            where TDelegate : class
        {
            // The method is taken from the expression as is; a generic one must already be closed
            // for the delegate to be created.
            MethodInfo methodDefinition = StaticReflection.GetMember<MethodInfo>(expression);
            return MakeDelegate<TDelegate>(methodDefinition, targetInstance);
        }

        /// <summary>
        /// Makes the delegate.
        /// </summary>
        /// <typeparam name="TDelegate">The type of the delegate.</typeparam>
        /// <param name="methodDefinition">The method definition.</param>
        /// <param name="targetInstance">The target instance.</param>
        /// <returns></returns>
        public static TDelegate MakeDelegate<TDelegate>(MethodInfo methodDefinition, object targetInstance = null)
            where TDelegate : class
        {
            // as returns null if the created delegate is not a TDelegate; CreateDelegate is asked
            // for exactly that type, so it either builds one or throws.
            return MakeDelegate(typeof(TDelegate), methodDefinition, targetInstance) as TDelegate;
        }

        /// <summary>
        /// Makes a delegate from a given generic method expression.
        /// </summary>
        /// <param name="delegateType">Type of the delegate.</param>
        /// <param name="expression">The expression.</param>
        /// <param name="genericTypeArguments">The generic type arguments.</param>
        /// <param name="targetInstance">The target instance.</param>
        /// <returns></returns>
        public static Delegate MakeGenericDelegate(Type delegateType, Expression<Action> expression, Type[] genericTypeArguments, object targetInstance = null)
        {
            // Get generic method info instance with given generic arguments...
            MethodInfo genericMethod = MakeGenericMethodInfo(expression, genericTypeArguments);

            // Make delegate
            return MakeDelegate(delegateType, genericMethod, targetInstance);
        }

        /// <summary>
        /// Makes a delegate from a given method definition.
        /// </summary>
        /// <param name="delegateType">The delegate type.</param>
        /// <param name="methodDefinition">The method definition.</param>
        /// <param name="targetInstance">The target instance (optional).</param>
        /// <returns></returns>
        public static Delegate MakeDelegate(Type delegateType, MethodInfo methodDefinition, object targetInstance = null)
        {
            // With a target, the delegate is bound to that instance. Without one, the method must
            // be static, or the delegate type must take the instance as its first parameter.
            if (targetInstance != null)
                return Delegate.CreateDelegate(delegateType, targetInstance, methodDefinition);
            return Delegate.CreateDelegate(delegateType, methodDefinition);
        }
        #endregion

        /// <summary>
        /// Converts all enumberable items.
        /// </summary>
        /// <typeparam name="T">The type of the.</typeparam>
        /// <param name="collection">The collection.</param>
        /// <returns></returns>
        public static List<T> ConvertAllEnumerable<T>(IEnumerable<T> collection)
        {
            // Copies the sequence into a new List through an identity converter.
            return ConvertAllEnumerable(collection,
                delegate (T x)
                {
                    return x;
                });
        }

        /// <summary>
        /// Converts all enumberable items.
        /// </summary>
        /// <typeparam name="TInput">The type of the input.</typeparam>
        /// <typeparam name="TOutput">The type of the output.</typeparam>
        /// <param name="collection">The collection.</param>
        /// <param name="converter">The converter.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">converter</exception>
        public static List<TOutput> ConvertAllEnumerable<TInput, TOutput>(IEnumerable<TInput> collection, Converter<TInput, TOutput> converter)
        {
            // The collection itself is not checked; a null collection throws
            // NullReferenceException when the foreach starts.
            if (converter == null)
            {
                throw new ArgumentNullException("converter");
            }
            List<TOutput> newList = new List<TOutput>();
            foreach (var item in collection)
            {
                newList.Add(converter(item));
            }
            return newList;
        }

        /// <summary>
        /// Converts all enumberable items.
        /// </summary>
        /// <typeparam name="T">The type of the.</typeparam>
        /// <param name="collection">The collection.</param>
        /// <returns></returns>
        public static List<T> ConvertAllEnumerable<T>(IEnumerable collection)
        {
            // Each element of the non-generic sequence is cast to T, so a mismatched element
            // throws InvalidCastException part-way through.
            return ConvertAllEnumerable<T, T>(collection,
                delegate (T x)
                {
                    return x;
                });
        }

        /// <summary>
        /// Converts all enumberable items.
        /// </summary>
        /// <typeparam name="TInput">The type of the input.</typeparam>
        /// <typeparam name="TOutput">The type of the output.</typeparam>
        /// <param name="collection">The collection.</param>
        /// <param name="converter">The converter.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">converter</exception>
        public static List<TOutput> ConvertAllEnumerable<TInput, TOutput>(IEnumerable collection, Converter<TInput, TOutput> converter)
        {
            if (converter == null)
            {
                throw new ArgumentNullException("converter");
            }
            List<TOutput> newList = new List<TOutput>();
            foreach (var item in collection)
            {
                // The cast to TInput runs before the converter. Null items pass the cast for
                // reference types and are handed to converter as null.
                newList.Add(converter((TInput)item));
            }
            return newList;
        }

        /// <summary>
        /// Converts enumerable to dictionary.
        /// </summary>
        /// <typeparam name="TSource"></typeparam>
        /// <typeparam name="TKey"></typeparam>
        /// <param name="source"></param>
        /// <param name="keySelector"></param>
        /// <returns></returns>
        public static Dictionary<TKey, TSource> EnumerableToDictionary<TSource, TKey>(IEnumerable<TSource> source, KeySelectorDelegate<TSource, TKey> keySelector)
        {
            // The values are the source elements themselves; a null comparer means default
            // equality for TKey.
            return EnumerableToDictionary<TSource, TKey, TSource>(source, keySelector,
                delegate (TSource x)
                {
                    return x;
                }, null);
        }

        /// <summary>
        /// Converts enumerable to dictionary.
        /// </summary>
        /// <typeparam name="TSource"></typeparam>
        /// <typeparam name="TKey"></typeparam>
        /// <param name="source"></param>
        /// <param name="keySelector"></param>
        /// <param name="comparer"></param>
        /// <returns></returns>
        public static Dictionary<TKey, TSource> EnumerableToDictionary<TSource, TKey>(IEnumerable<TSource> source, KeySelectorDelegate<TSource, TKey> keySelector, IEqualityComparer<TKey> comparer)
        {
            return EnumerableToDictionary<TSource, TKey, TSource>(source, keySelector,
                delegate (TSource x)
                {
                    return x;
                }, comparer);
        }

        /// <summary>
        /// Converts enumerable to dictionary.
        /// </summary>
        /// <typeparam name="TSource"></typeparam>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="source"></param>
        /// <param name="keySelector"></param>
        /// <param name="elementSelector"></param>
        /// <returns></returns>
        public static Dictionary<TKey, TValue> EnumerableToDictionary<TSource, TKey, TValue>(IEnumerable<TSource> source, KeySelectorDelegate<TSource, TKey> keySelector, ValueSelectorDelegate<TSource, TValue> elementSelector)
        {
            // A null comparer is passed on, which selects the default equality for TKey.
            return EnumerableToDictionary(source, keySelector, elementSelector, null);
        }

        /// <summary>
        /// Converts enumerable to dictionary.
        /// </summary>
        /// <typeparam name="TSource"></typeparam>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="source"></param>
        /// <param name="keySelector"></param>
        /// <param name="elementSelector"></param>
        /// <param name="comparer"></param>
        /// <returns></returns>
        public static Dictionary<TKey, TValue> EnumerableToDictionary<TSource, TKey, TValue>(IEnumerable<TSource> source, KeySelectorDelegate<TSource, TKey> keySelector, ValueSelectorDelegate<TSource, TValue> elementSelector, IEqualityComparer<TKey> comparer)
        {
            if (source == null)
            {
                throw new System.ArgumentNullException("source");
            }
            if (keySelector == null)
            {
                throw new System.ArgumentNullException("keySelector");
            }
            if (elementSelector == null)
            {
                throw new System.ArgumentNullException("elementSelector");
            }

            // Passing a null comparer to the Dictionary constructor selects
            // EqualityComparer<TKey>.Default.
            Dictionary<TKey, TValue> dic = new Dictionary<TKey, TValue>(comparer);
            foreach (TSource element in source)
            {
                // Add rejects duplicates: two elements mapping to the same key throw
                // ArgumentException, and a null key throws ArgumentNullException. The partly
                // filled dictionary is never returned.
                dic.Add(keySelector(element), elementSelector(element));
            }
            return dic;
        }

        /// <summary>
        /// Collects all the items matching a certain criteria into an IList
        /// </summary>
        /// <typeparam name="TAllElements"></typeparam>
        /// <typeparam name="TFilteredElements"></typeparam>
        /// <param name="list"></param>
        /// <param name="match"></param>
        /// <returns></returns>
        public static List<TFilteredElements> FindAllInList<TAllElements, TFilteredElements>(List<TAllElements> list, Predicate<TAllElements> match)
            where TAllElements : class
            where TFilteredElements : class
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }
            if (match == null)
            {
                throw new ArgumentNullException("match");
            }

            // Matching items are converted with CastTo, in list order; the source list is not
            // changed.
            List<TFilteredElements> list2 = new List<TFilteredElements>();
            for (int i = 0; i < list.Count; i++)
            {
                if (match(list[i]))
                {
                    list2.Add(CastTo<TFilteredElements>(list[i]));
                }
            }
            return list2;
        }

        /// <summary>
        /// Removes duplicates from list.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list">The list.</param>
        public static void RemoveDuplicatesFromlist<T>(List<T> list)
        {
            // Rebuilds the list in place, so every reference to the same List sees the
            // deduplicated content. For example, 3, 1, 3, 2, 1 becomes 3, 1, 2.
            List<T> distinctItems = RemoveDuplicates(list);
            list.Clear();
            list.AddRange(distinctItems);
        }

        /// <summary>
        /// Removes duplicates.
        /// </summary>
        /// <typeparam name="T">The type of the.</typeparam>
        /// <param name="list">The list.</param>
        /// <returns></returns>
        public static List<T> RemoveDuplicates<T>(IEnumerable<T> list)
        {
            // Keeps the first occurrence of each value, in order, comparing with object.Equals.
            // Each item scans the result built so far, so the cost grows with the square of the
            // item count.
            List<T> source = new List<T>();
            foreach (T local in list)
            {
                if (!source.Exists(e => object.Equals(e, local)))
                {
                    source.Add(local);
                }
            }

            return source;
        }
        #endregion

        #region Serialization

        public static string SerializeToXml<T>(T obj) where T : class, new()
        {
            // A null object gives null instead of an empty document.
            if (obj == null)
                return null;

            using (MemoryStream memoryStream = new MemoryStream())
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                xmlSerializer.Serialize(memoryStream, obj);
                // The bytes written by XmlSerializer are decoded as UTF-8 into the returned
                // string.
                return Encoding.UTF8.GetString(memoryStream.ToArray());
            }
        }

        public static T DeserializeFromXml<T>(string xml) where T : new()
        {
            // The string is encoded as UTF-8 bytes for the serializer. Malformed XML, or content
            // that does not fit T, makes Deserialize throw InvalidOperationException.
            using (MemoryStream memoryStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml)))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                T obj = (T)xmlSerializer.Deserialize(memoryStream);
                return obj;
            }
        }

        #endregion
    }
}
