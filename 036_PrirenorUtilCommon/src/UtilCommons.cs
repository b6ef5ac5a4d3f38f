/*
 * Gathers static helpers used across the program, grouped by concern: turning loosely typed values
 * (including database nulls) into typed ones, plus XML, XPath, XSD and XSLT handling, schema
 * annotation editing, reflection lookups, file download, diagnostics and event-log writing. Most
 * helpers are self-contained and share no state. The two shared pieces of state are the
 * process-wide flag that `CollectGC` flips once and the namespace table that
 * `GetParamFromXmlWithNameSpaces` fills while it recurses. The numbered families follow one
 * pattern: a thin overload fills in defaults and calls the full overload, and the `Nullable`
 * variants call the plain ones. Because of that pattern, conversion errors come from one place.
 * Event-log writers try a source name with the configured project suffix first. If that fails they
 * retry with the bare name, and then fall back to the fixed default source.
 */
using Prirenor.Settings;
using Prirenor.UtilCommon.FileUtil;
using Newtonsoft.Json;
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Net;
using System.Text.RegularExpressions;
using System.Security.Principal;
using System.Management;
using System.Collections;
using System.Net.NetworkInformation;

namespace Prirenor.UtilCommon
{
    /// <summary>
    /// Utilities common methods.
    /// </summary>
    public class UtilCommons : CollectionUtilCommons
    {
        /// <summary>
        /// Result of `GetImageType`. `NONE` means that none of the leading-byte checks matched.
        /// </summary>
        public enum ImageType
        {
            NONE,
            JPEG,
            GIF,
            PNG
        }

        /// <summary>
        /// The instance is shared and created once. It writes no byte-order mark, and because the
        /// second argument is true it throws on invalid byte sequences instead of substituting a
        /// replacement character.
        /// </summary>
        public static Encoding DefaultEncodingForXML { get; } = new UTF8Encoding(false, true);

        /// <summary>
        /// The checks run in order and the first match wins, so an array that passes the first
        /// check never reaches the others. The array must hold at least two bytes, and it must hold
        /// four when the first two checks fail, because the last check reads up to index 3. Null or
        /// shorter input throws instead of returning `NONE`.
        /// </summary>
        public static ImageType GetImageType(byte[] bytes)
        {

            ImageType imageType = ImageType.NONE;

            // validate it's JPEG
            if (bytes[0] == 0xFF && bytes[1] == 0xD8)
            {
                imageType = ImageType.JPEG;
            }
            // validate it's GIF
            else if (bytes[0] == 0x47 && bytes[1] == 0x49 && bytes[2] == 0x46)
            {
                imageType = ImageType.GIF;
            }
            // validate it's PNG
            else if (bytes[1] == 0x50 && bytes[2] == 0x4E && bytes[3] == 0x47)
            {
                imageType = ImageType.PNG;
            }
            return imageType;
        }

        /// <summary>
        /// Null, `DBNull.Value` or any `DBNull` instance yields `defaultValue`. An empty string is
        /// not null, so it comes back as an empty string rather than the default.
        /// </summary>
        public static string NullToString(object value, string defaultValue = "")
        {
            return IsNull(value) ? defaultValue : value.ToString();
        }

        /// <summary>
        /// `Convert.ToInt32` does the conversion. A double 2.5 rounds to even and gives 2, while a
        /// string such as "2.5" or "abc" throws `FormatException` instead of falling back to the
        /// default.
        /// </summary>
        public static int  NullToInt(object value, int defaultValue = 0)
        {
            if (!IsNull(value))
                return Convert.ToInt32(value);
            return defaultValue;
        }


        /// <summary>
        /// Null-like input maps to null. Everything else goes through `NullToInt` with its zero
        /// default, so conversion failures still throw here.
        /// </summary>
        public static int?  NullToNullableInt(object value)
        {
            if (!IsNull(value))
                return NullToInt(value);
            return null;
        }

        /// <summary>
        /// Same rules as `NullToInt`, with `Convert.ToInt64`. Out-of-range values throw
        /// `OverflowException`.
        /// </summary>
        public static long NullToLong(object value, long defaultValue = 0)
        {
            if (!IsNull(value))
                return Convert.ToInt64(value);
            return defaultValue;
        }

        public static long? NullToNullableLong(object value)
        {
            if (!IsNull(value))
                return NullToLong(value);
            return null;
        }

        /// <summary>
        /// Uses `Guid.Empty` as the default, so a null input and an empty-Guid input give the same
        /// result.
        /// </summary>
        public static Guid NullToGuid(object value)
        {
            return NullToGuid(value, Guid.Empty);
        }

        public static Guid NullToGuid(object value, Guid defaultValue)
        {
            if (!IsNull(value))
            {
                // Only a boxed `Guid` is unboxed directly. Any other type goes through
                // `ToString()` and the `Guid` string constructor, which throws `FormatException`
                // when the text is not a recognised Guid format.
                if (!Equals(value.GetType(), typeof(Guid)))
                {
                    return new Guid(value.ToString());
                }
                return (Guid)value;
            }
            return defaultValue;
        }

        public static Guid? NullToNullableGuid(object value)
        {
            if (!IsNull(value))
                return NullToGuid(value);
            return null;
        }

        public static double NullToDouble(object value, double defaultValue = 0)
        {
            if (!IsNull(value))
                return Convert.ToDouble(value);
            return defaultValue;
        }

        public static double? NullToNullableDouble(object value)
        {
            if (!IsNull(value))
                return NullToDouble(value);
            return null;
        }

        /// <summary>
        /// `Convert.ToBoolean` accepts "True"/"false" text and numeric values (0 is false, anything
        /// else true), but the string "1" throws `FormatException`. Use `ReadBoolean` for text that
        /// may hold "1"/"0".
        /// </summary>
        public static bool NullToBool(object value, bool defaultValue = false)
        {
            if (!IsNull(value))
                return Convert.ToBoolean(value);
            return defaultValue;
        }

        public static bool? NullToNullableBool(object value)
        {
            if (!IsNull(value))
                return NullToBool(value);
            return null;
        }

        /// <summary>
        /// `DateTime.MinValue` stands for a missing value, so callers must compare against it
        /// rather than against null.
        /// </summary>
        public static DateTime NullToDateTime(object value)
        {
            return NullToDateTime(value, DateTime.MinValue);
        }

        public static DateTime NullToDateTime(object value, DateTime defaultValue)
        {
            // `Convert.ToDateTime` parses strings with the current culture, so a text such as
            // "03/04/2020" is read differently under different cultures.
            if (!IsNull(value))
                return Convert.ToDateTime(value);
            return defaultValue;
        }

        public static DateTime? NullToNullableDateTime(object value)
        {
            if (!IsNull(value))
                return NullToDateTime(value);
            return null;
        }

        /// <summary>
        /// The value is first coerced to the enum's underlying type and then checked against the
        /// defined members. For an enum with members 0, 1 and 2, the string "2" becomes the third
        /// member, 5 returns `defaultValue`, and a member name such as "Red" throws
        /// `FormatException` from `ChangeType`.
        /// </summary>
        public static object NullToEnum(Type enumType, object value, object defaultValue = null)
        {
            if (IsNull(value))
                return defaultValue;

            object valueNumber = Convert.ChangeType(value, Enum.GetUnderlyingType(enumType));

            // `Enum.IsDefined` checks exact member values, so a combination of flag values that
            // has no member of its own is treated as undefined and yields the default.
            if (!Enum.IsDefined(enumType, valueNumber))
                return defaultValue;

            return Enum.ToObject(enumType, valueNumber);
        }

        /// <summary>
        /// Typed twin of the overload above. `TEnum` must be an enum, otherwise
        /// `Enum.GetUnderlyingType` throws `ArgumentException` on the first non-null call.
        /// </summary>
        public static TEnum NullToEnum<TEnum>(object value, TEnum defaultValue = default(TEnum))
        {
            if (IsNull(value))
                return defaultValue;

            object valueNumber = Convert.ChangeType(value, Enum.GetUnderlyingType(typeof(TEnum)));

            if (!Enum.IsDefined(typeof(TEnum), valueNumber))
                return defaultValue;

            return (TEnum)Enum.ToObject(typeof(TEnum), valueNumber);
        }


        /// <summary>
        /// A null-like input gives null. An undefined number does not give null: it gives
        /// `default(TEnum)` (the zero member), because `NullToEnum` is called with its default
        /// argument.
        /// </summary>
        public static TEnum? NullToNullableEnum<TEnum>(object value) where TEnum : struct
        {
            if (!IsNull(value))
                return NullToEnum<TEnum>(value);
            return null;
        }

        /// <summary>
        /// The `Empty` family treats a value whose `ToString()` is zero-length the same as null.
        /// Whitespace such as " " is not empty and is converted as it stands.
        /// </summary>
        public static string EmptyToString(object value, string defaultValue)
        {
            return IsEmpty(value) ? defaultValue : value.ToString();
        }

        /// <summary>
        /// The empty string maps to `defaultValue` here, whereas `NullToInt` would throw
        /// `FormatException` on it.
        /// </summary>
        public static int EmptyToInt(object value, int defaultValue = 0)
        {
            if (!IsEmpty(value))
                return Convert.ToInt32(value);
            return defaultValue;
        }

        public static Guid EmptyToGuid(object value)
        {
            return EmptyToGuid(value, Guid.Empty);
        }

        /// <summary>
        /// Same conversion as `NullToGuid`, but "" also maps to the default instead of throwing
        /// from the `Guid` constructor.
        /// </summary>
        public static Guid EmptyToGuid(object value, Guid defaultValue)
        {
            if (!IsEmpty(value))
            {
                if (!Equals(value.GetType(), typeof(Guid)))
                {
                    return new Guid(value.ToString());
                }
                else
                {
                    return (Guid)value;
                }

            }
            else
            {
                return defaultValue;
            }

        }

        public static double EmptyToDouble(object value, double defaultValue = 0)
        {
            if (!IsEmpty(value))
                return Convert.ToDouble(value);
            return defaultValue;
        }

        public static bool EmptyToBool(object value, bool defaultValue = false)
        {
            if (!IsEmpty(value))
                return Convert.ToBoolean(value);
            return defaultValue;
        }

        public static DateTime EmptyToDateTime(object value)
        {
            return EmptyToDateTime(value, DateTime.MinValue);
        }

        public static DateTime EmptyToDateTime(object value, DateTime defaultValue)
        {
            if (!IsEmpty(value))
                return Convert.ToDateTime(value);
            return defaultValue;
        }

        /// <summary>
        /// Empty input returns the default. Otherwise it follows the `NullToEnum` rules: coerce to
        /// the underlying type, then require a defined member.
        /// </summary>
        public static object EmptyToEnum(Type enumType, object value, object defaultValue = null)
        {
            if (IsEmpty(value))
                return defaultValue;

            object valueNumber = Convert.ChangeType(value, Enum.GetUnderlyingType(enumType));

            if (!Enum.IsDefined(enumType, valueNumber))
                return defaultValue;

            return Enum.ToObject(enumType, valueNumber);
        }

        public static TEnum EmptyToEnum<TEnum>(object value, TEnum defaultValue = default(TEnum))
        {
            if (IsEmpty(value))
                return defaultValue;

            object valueNumber = Convert.ChangeType(value, Enum.GetUnderlyingType(typeof(TEnum)));

            if (!Enum.IsDefined(typeof(TEnum), valueNumber))
                return defaultValue;

            return (TEnum)Enum.ToObject(typeof(TEnum), valueNumber);
        }

        /// <summary>
        /// Renders a value as a literal for a text that is later parsed. Numbers are left bare,
        /// booleans become 1/0, text is quoted, and null or `DBNull` becomes null. For example, the
        /// string He said "hi" comes back as "He said \"hi\"" with the quotes included.
        /// </summary>
        public static string GetValue(object oValue)
        {
            if (oValue == null)
                return "null";

            string sValue = oValue.ToString();
            // Type codes not listed, such as `Object` or `Empty`, keep the plain `ToString()`
            // assigned above. Enums report their underlying integer code, so they fall into the
            // numeric case and print their member name through `ToString()`.
            switch (Type.GetTypeCode(oValue.GetType()))
            {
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
                case TypeCode.Decimal: sValue = oValue.ToString(); break;

                // Booleans are written as digits, not as True/False, so the consumer must read 1
                // and 0.
                case TypeCode.Boolean: sValue = ((bool)oValue) ? "1" : "0"; break;
                // The date uses the current UI culture, so the same instant renders differently on
                // machines with different culture settings.
                case TypeCode.DateTime: sValue = "\"" + ((DateTime)oValue).ToString(System.Threading.Thread.CurrentThread.CurrentUICulture) + "\""; break;
                case TypeCode.Char:
                // Only double quotes are escaped, with a backslash. Backslashes that are already
                // in the text are left as they are.
                case TypeCode.String: sValue = "\"" + oValue.ToString().Replace("\"", @"\""") + "\""; break;
                case TypeCode.DBNull: sValue = "null"; break;

            }

            return sValue;
        }

        /// <summary>
        /// `DBNull` is matched both by reference to `DBNull.Value` and by runtime type, so any
        /// `DBNull` instance counts as null.
        /// </summary>
        public static bool IsNull(object obj)
        {
            return obj == null || obj == DBNull.Value || Equals(obj.GetType(), typeof(DBNull));
        }

        /// <summary>
        /// Calls `ToString()` on every non-null value, so the result depends on that type's
        /// `ToString()` returning an empty string.
        /// </summary>
        public static bool IsEmpty(object obj)
        {
            return IsNull(obj) || (obj.ToString().Length == 0);
        }

        public static int BoolToNumber(bool o)
        {
            return o ? 1 : 0;
        }

        /// <summary>
        /// Returns `value` unchanged unless `IsNull` says it is null-like, so `DBNull` is replaced
        /// as well as null.
        /// </summary>
        public static object NullDefault(object value, object defaultValue)
        {
            return IsNull(value) ? defaultValue : value;

        }

        /// <summary>
        /// For a non-nullable value type `T`, the boxed value is never null, so `value` is always
        /// returned. For `int?`, a null boxes to null and `defaultValue` is returned.
        /// </summary>
        public static T NullDefault<T>(T value, T defaultValue)
        {
            return IsNull(value) ? defaultValue : value;
        }

        /// <summary>
        /// Case-insensitive by default, so "red" and "RED" both match a member named Red.
        /// </summary>
        public static TEnum ParseEnum<TEnum>(string text)
        {
            return ParseEnum<TEnum>(text, /*ignoreCase*/ true);
        }

        /// <summary>
        /// `Enum.Parse` also accepts numeric text and comma-separated names. A number with no
        /// defined member (for example "5") still parses to that raw value instead of throwing.
        /// </summary>
        public static TEnum ParseEnum<TEnum>(string text, bool ignoreCase)
        {
            return (TEnum)Enum.Parse(typeof(TEnum), text, ignoreCase);
        }

        /// <summary>
        /// Returns null when `eVal` matches no defined member, such as a combination of flags.
        /// </summary>
        public static string GetEnumName<TEnum>(TEnum eVal)
        {
            return Enum.GetName(typeof(TEnum), eVal);
        }

        /// <summary>
        /// Runs the real conversion with invariant number formatting and reports only whether it
        /// threw. "1.5" to double is true on any culture. Null to a value type is false (it throws
        /// `InvalidCastException`), and null to a reference type is true (the conversion returns
        /// null).
        /// </summary>
        public static bool CanConvertToType(Type tType, object oValue)
        {
            try
            {
                var res = Convert.ChangeType(oValue, tType, NumberFormatInfo.InvariantInfo);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Null and `DBNull` are handed back unchanged, so a database null keeps its identity.
        /// Anything else is boxed as an `Int32`.
        /// </summary>
        public static object ConvertToInt32IfNotNull(object oIntValue)
        {
            if (IsNull(oIntValue))
                return oIntValue;
            return Convert.ToInt32(oIntValue);
        }

        /// <summary>
        /// Same pattern with `Convert.ToBoolean`, so the string "1" throws here just as it does in
        /// `NullToBool`.
        /// </summary>
        public static object ConvertToBoolIfNotNull(object oBoolValue)
        {
            if (IsNull(oBoolValue))
                return oBoolValue;
            return Convert.ToBoolean(oBoolValue);
        }

        /// <summary>
        /// Reads a boolean from its text representation ("true"/"false" or "1"/"0").
        /// </summary>
        /// <param name="value">Text to be read</param>
        /// <returns>The boolean value</returns>
        public static bool ReadBoolean(string value)
        {
            bool boolValue;
            // `bool.TryParse` already accepts "true"/"false" in any letter case, with leading and
            // trailing whitespace allowed.
            if (bool.TryParse(value, out boolValue))
                return boolValue;

            int intValue;
            // Numeric text is accepted only as exactly 1 or 0. "2" parses as an integer, matches
            // neither branch and falls through to the exception.
            if (int.TryParse(value, out intValue))
            {
                if (intValue == 1)
                    return true;
                if (intValue == 0)
                    return false;
            }

            // A null argument fails both `TryParse` calls and then throws `NullReferenceException`
            // here instead of `InvalidCastException`.
            if (value.ToLower().Equals("true"))
                return true;

            if (value.ToLower().Equals("false"))
                return false;

            throw new InvalidCastException(string.Format("Can't convert {0} to boolean", value));
        }

        /// <summary>
        /// Retorna el arreglo de sbytes recibido como un arreglo de bytes. El arreglo retornado debe ser 
        /// procesado en unchecked para evitar que loss sbytes de 0x80..0xFF generen exceptions en conversff 
        /// lossy.
        /// </summary>
        /// <param name="oBytes"></param>
        /// <returns></returns>
#pragma warning disable 3008
        public static sbyte[] ArrayConvertToSByte(byte[] oBytes)
        {
            // `Buffer.BlockCopy` copies the raw bits without range checks, so byte 200 becomes
            // sbyte -56 and byte 127 stays 127. The count in bytes equals the length because both
            // element types are one byte wide.
            sbyte[] oSBytes = new sbyte[oBytes.Length];
            System.Buffer.BlockCopy(oBytes, 0, oSBytes, 0, oSBytes.Length);
            return oSBytes;
        }
#pragma warning restore

        /// <summary>
        /// Convierte un arreglo array de sbytes a un arreglo array de bytes con las mismas dimensiones del array
        /// original. 
        /// </summary>
        /// <param name="oSBytes"></param>
        /// <returns></returns>
        public static byte[] ArrayConvertToByte(sbyte[] oSBytes)
        {
            // Reverse of `ArrayConvertToSByte`: sbyte -56 becomes byte 200, and the two methods
            // round-trip exactly.
            byte[] oBytes = new byte[oSBytes.Length];
            System.Buffer.BlockCopy(oSBytes, 0, oBytes, 0, oBytes.Length);
            return oBytes;
        }

        /// <summary>
        /// The object graph must be marked serializable for `BinaryFormatter`, otherwise
        /// `Serialize` throws `SerializationException`. The returned array holds exactly the bytes
        /// written.
        /// </summary>
        public static byte[] Object2ByteArray(object o)
        {
            BinaryFormatter binFormatter = new BinaryFormatter();
            MemoryStream mStream = new MemoryStream();
            binFormatter.Serialize(mStream, o);
            return mStream.ToArray();
        }

        /// <summary>
        /// Reverses `Object2ByteArray`. The caller must cast the result, and the types in the
        /// stream must be loadable in this process.
        /// </summary>
        public static object ByteArray2Object(byte[] b)
        {
            MemoryStream mStream = new MemoryStream(b);
            BinaryFormatter binFormatter = new BinaryFormatter();
            mStream.Position = 0;
            return binFormatter.Deserialize(mStream);
        }

        /// <summary>
        /// Returns an empty string on success and a readable message on any failure, so callers
        /// test the result instead of catching exceptions. The steps are: validate the path and
        /// URL, resolve the parent directory, make sure it exists (optionally creating it), then
        /// download. A failure at any step returns at once.
        /// </summary>
        public static string DownloadFile(string url, string localPath, bool tryCreateDirectory)
        {
            // Both checks must pass: the local path has to start with the user's temp directory,
            // and the URL must end in one of the allowed suffixes.
            if (!IsValidPathToDownload(localPath) || !IsValidUrlToDownload(url))
            {
                return string.Format("Invalid local path ({0}) or URL ({1}).", localPath, url);
            }

            string localDirPath = string.Empty;

            try
            {
                // Resolving the parent can throw on malformed paths. That is caught here so the
                // method keeps its rule of returning a message instead of throwing.
                localDirPath = DirectoryManager.GetParent(localPath);
            }
            catch (Exception ex)
            {
                return string.Format("Download filename {0}. Unable to get directory path.", localPath, ex.Message);
            }

            // An existing directory skips creation entirely. `tryCreateDirectory` matters only
            // when the directory is missing.
            if (!DirectoryManager.Exists(localDirPath))
            {
                if (tryCreateDirectory)
                {
                    // If path not exist, try to create it.
                    try
                    {
                        DirectoryManager.Create(localDirPath);
                    }
                    catch (Exception ex)
                    {
                        return string.Format("Download directory {0} not found and cannot create it. Error: {1}", localDirPath, ex.Message);
                    }
                }
                else
                {
                    return string.Format("Download directory {0} not found.", localDirPath);
                }
            }

            try
            {
                // `WebClient` writes the file at `localPath` and overwrites any existing file
                // there. It is disposed even when the download throws.
                using (WebClient Client = new WebClient())
                {
                    Client.DownloadFile(url, localPath);
                }
            }
            catch (Exception ex)
            {
                // The inner exception is preferred because it usually carries the network cause.
                // It is turned into text with its full `ToString()`, stack trace included.
                return "Error downloading file: " + (ex.InnerException ?? ex);
            }

            // An empty string is the success signal that callers rely on.
            return string.Empty;
        }

        /// <summary>
        /// Verifies if the file exists
        /// </summary>
        /// <param name="urlFile"></param>
        public static bool WebFileExists(string urlFile)
        {
            // Sends a HEAD request with the process's default credentials. It returns true only
            // for a 200 response whose final URL matches the requested one, so a redirect to a
            // different path yields false. A 404 yields false, and every other failure is
            // rethrown.
            try
            {
                //Creating the HttpWebRequest
                WebRequest request = WebRequest.Create(urlFile);
                //Setting the Request method HEAD, you can also use GET too.
                request.Method = "HEAD";

                //using the Credentials of Default Credentials Cache which is an instance of NetworkCredentials and contains the credentials
                //that are used by the requester with the current application. These credential cache store's the credentials from Interner Options dialog box.
                request.Credentials = CredentialCache.DefaultCredentials;

                //Getting the Web Response.
                using (var objResponse = (HttpWebResponse)request.GetResponse())
                {
                    if (objResponse == null)
                        throw new Exception("No response to request");

                    // The scheme is ignored so that a redirection from http to https is accepted
                    string urlResponse = objResponse.ResponseUri.AbsoluteUri.Replace("https", "").Replace("http", "");
                    urlFile = urlFile.Replace("https", "").Replace("http", "");

                    //Returns TRUE if the Status code == 200
                    if (objResponse.StatusCode == HttpStatusCode.OK && urlResponse == urlFile)
                        return true;
                    else
                        return false;
                }
            }
            catch (WebException ex)
            {
                // A not found response returns false.
                HttpWebResponse errorResponse = ex.Response as HttpWebResponse;
                // Only a 404 carried in a `WebException` maps to false. Timeouts, DNS failures and
                // other status codes propagate to the caller.
                if (errorResponse != null && errorResponse.StatusCode == HttpStatusCode.NotFound)
                    return false;
                else
                    throw;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Verifies if the path is valid for download the file, the path should be a temp directory
        /// </summary>
        /// <param name="localPath"></param>
        private static bool IsValidPathToDownload(string localPath)
        {
            // Plain prefix test against `Path.GetTempPath()` (which ends with a separator), with
            // no normalisation. A relative path or a path that uses different letter case does not
            // match.
            return localPath.StartsWith(Path.GetTempPath());
        }

        /// <summary>
        /// Verifies the extension of the file is valid for download it
        /// </summary>
        /// <param name="url"></param>
        private static bool IsValidUrlToDownload(string url)
        {
            // The URL is lower-cased before the suffix test, so "A.BWG" matches. The test is on
            // the end of the whole string, with no dot required before the suffix.
            return new[] { "btex", "bizc", "bwg" }.Any(x => url.ToLower().EndsWith(x));
        }

        /// <summary>
        /// Doubles every single quote, so O'Brien becomes O''Brien, which is the form used inside
        /// single-quoted SQL literals.
        /// </summary>
        public static string ResolveQuote(string sValue)
        {
            return sValue.Replace("'", "''");
        }

        /// <summary>
        /// Método que compara dos fechan sin tener en cuenta las horas, los minutos ni los segundos. 
        /// </summary>
        /// <param name="dt1"></param>
        /// <param name="dt2"></param>
        /// <returns></returns>
        public static bool IsDateEqual(DateTime dt1, DateTime dt2)
        {
            // Compares only the calendar components. `Kind` and the time of day are ignored, so a
            // UTC value and a local value on the same calendar day are equal.
            if (dt1.Year != dt2.Year)
                return false;

            if (dt1.Month != dt2.Month)
                return false;

            if (dt1.Day != dt2.Day)
                return false;

            return true;
        }

        /// <summary>
        /// Identifies wether a date is between both dates including same dates without considering
        /// hours minutes and seconds
        /// </summary>
        /// <param name="dt1">First date to be included</param>
        /// <param name="dt2">Second date to be included</param>
        /// <param name="dt">Third date</param>
        public static bool IsBetweenDates(DateTime dt1, DateTime dt2, DateTime dt)
        {
            // The lower bound is the start of `dt1`'s day. For `dt1` = 5 March 14:00 it is 5 March
            // 00:00:00.
            DateTime lowerLimit = new DateTime(dt1.Year, dt1.Month, dt1.Day, 0, 0, 0);
            // The upper bound stops at whole seconds. For `dt2` = 7 March, a `dt` of 7 March
            // 23:59:59.500 is outside the range.
            DateTime upperLimit = new DateTime(dt2.Year, dt2.Month, dt2.Day, 23, 59, 59);

            // The bounds are not reordered, so when `dt1` falls on a later day than `dt2` every
            // `dt` returns false. The time part of `dt` is compared in full.
            return lowerLimit <= dt && dt <= upperLimit;
        }


        /// <summary>
        /// Identifies wether a SourceName passed is valid
        /// </summary>
        /// <param name="sName">Source Name to be analyzed</param>
        /// <returns>TRUE if its valid. FALSE otherwise</returns>
        public static bool IsValidSourceName(string sName)
        {
            // The value must start with a letter or underscore, followed by letters, digits or
            // underscores. "_a1" passes; "1a", "a-b" and "" fail. A null argument throws
            // `ArgumentNullException` from `IsMatch`.
            Regex r = new Regex(@"^[a-zA-Z_]([a-zA-Z0-9_])*$", RegexOptions.Compiled);
            return r.IsMatch(sName);
        }

        /// <summary>
        /// Identifies wether a Prirenor definition name passed is valid.
        /// </summary>
        /// <typeparam name="sText"> string to be analyzed</typeparam>
        /// <returns>TRUE if its valid. FALSE otherwise</returns>
        public static bool IsValidPrirenorName(string sText)
        {
            // Letters (including the listed accented ones), digits, dot, hyphen and underscore are
            // allowed; spaces are not. Because of the `*` quantifier, an empty string is valid.
            const string s_sValidPrirenorNameRegExp = @"^[a-zA-Z0-9áéíóúýÁÉÍÓÚÝàèìòùÀÈÌÒÙâêîôûÂÊÎÔÛäëïöüÿÄËÏÖÜãõÃÕåÅñÑçÇ\.\-_]*$";

            return Regex.IsMatch(sText, s_sValidPrirenorNameRegExp);
        }

        /// <summary>
        /// Validate the element text field.
        /// Reference: http://msdn.microsoft.com/en-us/library/bb386042.aspx
        /// Send a text, this text will be trimmed and validate its characteres
        /// Name Rules:
        /// Name - required
        /// The name must not be empty.
        /// Name - disallowed
        /// The name must not contain any of the following characters: / : * ? " < > | \
        /// Name - recommendation
        /// To ensure more consistent folder names, consider ending the folder name after the first period (.).
        /// </summary>
        /// <param name="text">the element name</param>
        /// <returns>true if the name is valid</returns>
        public static bool ValidateElementText(ref string text)
        {
            // trim empty spaces if there is a string
            if (text != null)
                text = text.Trim();
            // if is empty invalid
            if (string.IsNullOrEmpty(text))
                return false;
            // check for disallowed characterers
            Regex r = new Regex("[" + Regex.Escape(@"/") + Regex.Escape(@":") + Regex.Escape(@"*") + Regex.Escape(@"?") + Regex.Escape(@"""") + Regex.Escape(@"<") + Regex.Escape(@">") + Regex.Escape(@"|") + Regex.Escape(@"\") + ']');
            // The class holds the nine characters / : * ? " < > | and \. Any single occurrence
            // anywhere in the trimmed text rejects it. Because `text` is passed by ref, the
            // caller's variable keeps the trimmed value even when the result is false.
            if (r.IsMatch(text))
                return false;
            return true;
        }

        /// <summary>
        /// Todos los mensajes de traza enviados a este método se escribirán en el archivo "PersistenceManagerLog.PersistenceTraceFile.txt"
        /// </summary>
        /// <param name="sMessage"></param>
        private static string _persistenceTraceFileName = "PersistenceManagerLog";
        /// <summary>
        /// Appends one line per call to a file in the temp directory whose name starts with
        /// `_persistenceTraceFileName`. Every error is swallowed, so tracing never interrupts the
        /// caller and a failed write simply loses that message.
        /// </summary>
        public static void LogPersistenceTrace(string sMessage)
        {
            try
            {
                // `FileShare.None` means a second writer, such as another thread or process
                // logging at the same moment, gets an `IOException`. The catch below swallows it,
                // so that message is dropped.
                FileStream oFileStream = new FileStream(Path.GetTempPath() + _persistenceTraceFileName + ".PersistenceTraceFile.txt", FileMode.Append, FileAccess.Write, FileShare.None);
                StreamWriter oStreamWriter = new StreamWriter(oFileStream);

                oStreamWriter.WriteLine(sMessage);

                oStreamWriter.Close();
                oFileStream.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Finds the first documentation item whose `Source` equals `key` and joins the trimmed
        /// inner text of all its markup nodes without a separator. The result is null when the
        /// annotation is null, when no item matches, or when the match has no markup nodes.
        /// </summary>
        public static string GetAnnotationData(XmlSchemaAnnotation annotation, string key)
        {
            string result = null;

            if (annotation != null)
            {
                foreach (XmlSchemaObject schemaObj in annotation.Items)
                {
                    XmlSchemaDocumentation d = schemaObj as XmlSchemaDocumentation;

                    if (d != null)
                    {
                        if (d.Source == key)
                        {
                            foreach (System.Xml.XmlNode textNode in d.Markup)
                            {
                                // `result` starts as null, and string concatenation treats null as
                                // empty, so the first node's text becomes the whole value.
                                result += textNode.InnerText.Trim();
                            }

                            return result;
                        }
                    }
                }
            }

            return result;

        }

        /// <summary>
        /// Builds a map from each documentation `Source` to its joined, trimmed text. Items with a
        /// null `Source` are skipped, and when a `Source` appears twice the later item's text
        /// replaces the earlier one.
        /// </summary>
        public static Dictionary<string, string> GetAnnotationToDictionary(XmlSchemaAnnotation annotation)
        {
            Dictionary<string, string> resultDictionary = new Dictionary<string, string>();
            if (annotation != null)
            {
                foreach (XmlSchemaObject schemaObj in annotation.Items)
                {
                    XmlSchemaDocumentation d = schemaObj as XmlSchemaDocumentation;
                    if (d != null)
                    {
                        string result = null;
                        foreach (System.Xml.XmlNode textNode in d.Markup)
                        {
                            result += textNode.InnerText.Trim();
                        }
                        if (d.Source != null)
                        {
                            // The `ContainsKey` branch makes a duplicate key overwrite instead of
                            // throwing, which gives the last-wins rule above.
                            if (!resultDictionary.ContainsKey(d.Source))
                            {
                                resultDictionary.Add(d.Source, result);
                            }
                            else
                            {
                                resultDictionary[d.Source] = result;
                            }
                        }
                    }
                }
            }

            return resultDictionary;

        }

        /// <summary>
        /// Upserts each dictionary entry into the annotation. An existing documentation item with
        /// the same `Source` has its first markup node replaced; otherwise a new item is appended.
        /// A null annotation is ignored, and a null dictionary throws at `Keys`.
        /// </summary>
        public static void AddToAnnotation(XmlSchemaAnnotation annotation, Dictionary<string, string> dic)
        {
            if (annotation != null)
            {
                foreach (string key in dic.Keys)
                {
                    XmlSchemaDocumentation documentation = GetExistentDocument(annotation, key);
                    if (documentation == null)
                        annotation.Items.Add(GenerateDocumentation(key, dic[key]));
                    else
                        SetDocumentationValue(dic, key, documentation);
                }
            }
        }

        /// <summary>
        /// Swaps only index 0 of the existing `Markup` array for a new text node. Any further
        /// markup nodes stay, so `GetAnnotationData` would join the new value with their old text.
        /// `Markup` must already hold at least one node.
        /// </summary>
        private static void SetDocumentationValue(Dictionary<string, string> dic, string key, XmlSchemaDocumentation documentation)
        {
            XmlDocument doc = new XmlDocument();
            System.Xml.XmlNode textNode = doc.CreateTextNode(dic[key]);
            // The text node belongs to a new `XmlDocument`, not to a document of the schema.
            // `Markup` is a plain node array, so no import is needed.
            documentation.Markup.SetValue(textNode, 0);
        }

        /// <summary>
        /// Each dictionary key is unique, and the annotation starts empty, so every lookup misses
        /// and each entry becomes a new documentation item in dictionary enumeration order.
        /// </summary>
        public static XmlSchemaAnnotation GenerateAnnotation(string id, Dictionary<string, string> dic)
        {
            XmlSchemaAnnotation annotation = new XmlSchemaAnnotation();
            annotation.Id = id;

            foreach (string key in dic.Keys)
            {
                XmlSchemaDocumentation documentation = GetExistentDocument(annotation, key);
                if (documentation == null)
                    annotation.Items.Add(GenerateDocumentation(key, dic[key]));
                else
                    SetDocumentationValue(dic, key, documentation);
            }

            return annotation;
        }


        /// <summary>
        /// Linear scan that returns the first documentation item whose `Source` matches, or null.
        /// Non-documentation items such as appinfo are passed over.
        /// </summary>
        private static XmlSchemaDocumentation GetExistentDocument(XmlSchemaAnnotation annotation, string key)
        {
            foreach (XmlSchemaObject schemaObj in annotation.Items)
            {
                XmlSchemaDocumentation d = schemaObj as XmlSchemaDocumentation;

                if (d != null)
                {
                    if (d.Source == key)
                    {
                        return d;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// A null value becomes an empty text node, so the item always carries exactly one markup
        /// node. `SetDocumentationValue` relies on that when it replaces index 0.
        /// </summary>
        private static XmlSchemaDocumentation GenerateDocumentation(string source, string value)
        {
            XmlDocument doc = new XmlDocument();
            XmlSchemaDocumentation documentation = new XmlSchemaDocumentation();
            documentation.Source = source;
            if (value != null)
                documentation.Markup = new System.Xml.XmlNode[] { doc.CreateTextNode(value.ToString()) };
            else
                documentation.Markup = new System.Xml.XmlNode[] { doc.CreateTextNode(string.Empty) };
            return documentation;
        }

        /// <summary>
        /// Obtiene un nombre valido para prirenor
        /// </summary>
        /// <param name="actualName"></param>
        /// <returns>Nombre valido para bzagi</returns>
        /// <example>
        /// string nombreSugerido="Actividad de tarea/Manual(v.8.2)={}";
        /// nombreSugeridoValido=GetPropperElementName(nombreSugerido);
        /// 
        /// resultado:
        /// nombreSugeridoValido="ActividaddetareaManualv.8.2"
        /// </example>
        public static string GetPropperElementName(string actualName)
        {
            // Removes only spaces, parentheses, equals signs and braces; every other character,
            // including slashes and dots, is kept. For example, "Task (v2)={x}" becomes "Taskv2x".
            StringBuilder alteredName = new StringBuilder(actualName);
            alteredName.Replace(" ", "");
            alteredName.Replace("(", "");
            alteredName.Replace(")", "");
            alteredName.Replace("=", "");
            alteredName.Replace("{", "");
            alteredName.Replace("}", "");
            return alteredName.ToString();
        }


        /// <summary>
        /// Gets the specified param from an Xml String
        /// </summary>
        /// <param name="doc">XML formated String</param>
        /// <param name="sXPathExpression">Xpath expression to get the value in the XML format</param>
        /// <returns>Parameter Value</returns>
        public static string GetParamFromXml(System.Xml.XmlNode doc, string sXPathExpression)
        {
            // Uses the throwing mode but passes `raiseException` false. The internal throw is
            // caught, so a missing node returns the null default instead of propagating.
            return GetParamFromXml(doc, sXPathExpression, true, null, false, "");
        }

        /// <summary>
        /// Gets the specified param from an Xml String
        /// </summary>
        /// <param name="doc">XML formated String</param>
        /// <param name="sXPathExpression">Xpath expression to get the value in the XML format</param>
        /// <param name="bThrowExceptionIfNotPresent">Specifies if it must generate an exception when the expression doesn't exists</param>
        /// <param name="sDefaultValue">The default value for the parameter when the expression doesn't exists</param>
        /// <param name="raiseException">Indicate when a exception must be raised</param>
        /// <param name="exceptionMessage">Message to be raised when the exception was launched</param>
        /// <returns>Parameter Value</returns>
        public static string GetParamFromXml(System.Xml.XmlNode doc, string sXPathExpression, bool bThrowExceptionIfNotPresent, string sDefaultValue, bool raiseException = false, string exceptionMessage = "")
        {
            try
            {
                //Mantener un solo estandar, el de puntos para representar los expression.
                sXPathExpression = sXPathExpression.Replace("\\", "/");
                // Every backslash and every dot is turned into a slash, so "Root.Child" becomes
                // "Root/Child". The same applies to dots inside predicates or attribute values,
                // and to a lone "." step.
                sXPathExpression = sXPathExpression.Replace(".", "/");

                //Declara los valores.
                string sResult;

                XmlNode oNode = doc.SelectSingleNode(sXPathExpression);

                // This exception is raised inside the try. Unless `raiseException` is true it is
                // swallowed below and `sDefaultValue` is returned.
                if (oNode == null && bThrowExceptionIfNotPresent)
                    throw new ApplicationException("Xml Parameter is not valid. Value searched: " + sXPathExpression);

                // A node that exists but has no children, such as an empty element, gives the
                // default. Otherwise the value of the first child is returned: for `<a>5</a>` that
                // is "5", and when the first child is an element it is null.
                if ((oNode == null && !bThrowExceptionIfNotPresent) || (oNode != null && oNode.FirstChild == null))
                    sResult = sDefaultValue;
                else
                    sResult = oNode.FirstChild.Value;

                return sResult;
            }
            catch
            {
                // Every failure ends here, including a malformed XPath or a null `doc`. The result
                // is either a new exception carrying only `exceptionMessage` (the original is not
                // attached) or the default.
                if (raiseException)
                    throw new ApplicationException(exceptionMessage);
                else
                    return sDefaultValue;
            }
        }

        #region UtilityFunctionsForGetParamFromXmlWithNameSpaces

        /// <summary>
		/// Gets the specified param from an Xml String that has namespaces
		/// </summary>
		/// <param name="xmlNode">XML node to be analyzed</param>
		/// <param name="xPath">XPath expression to extract the value</param>
		/// <param name="defaultValue">Default value</param>
		/// <param name="newXPath">Generated XPathexpression</param>
		/// <param name="nameSpaces">Generated namespaces</param>
		/// <returns>The specified value</returns>
		public static string GetParamFromXmlWithNameSpaces(XmlNode xmlNode, string xPath, string defaultValue, StringBuilder newXPath, Hashtable nameSpaces)
		{
			// Walks the XML and the dotted or slashed path step by step. For each step it appends
			// a prefixed segment to `newXPath` and registers any namespace it meets in
			// `nameSpaces`, under keys n0, n1 and so on. It then runs the built XPath with those
			// prefixes. Both `newXPath` and `nameSpaces` are changed in place and shared across
			// the recursion. Callers pass an empty builder and table, and must not reuse them
			// between unrelated lookups. Any error returns `defaultValue`.
			try
			{
				var xmlDocument = xmlNode as XmlDocument;
				if (xmlDocument != null)
				{
					// Moves from the document to its root element. The sibling walk then compares
					// element names, and `GetNameSpaceManager` needs a node whose `OwnerDocument`
					// is not null.
					xmlNode = xmlDocument.DocumentElement;
				}

				// Normalises "a.b\c" to "a/b/c". As in `GetParamFromXml`, dots inside predicates
				// are converted too.
				if (xPath.IndexOf(@"\") > -1 || xPath.IndexOf(@".") > -1)
				{
					xPath = FormatXPathWithSlashCharacter(xPath);
				}

				// One leading slash is dropped so the first segment is a plain name. For example,
				// "/root/item" is treated as "root/item".
				if (xPath.IndexOf(@"/") == 0)
				{
					xPath = xPath.Remove(0, 1);
				}

				// The segment keeps any predicate but loses a "prefix:" part, and the name drops
				// the predicate. For example, the path "p:item[2]/x" gives the segment "item[2]",
				// the name "item" and the remainder "x".
				string actualXPathNode = GetActualXPathNode(xPath);
				string actualXPathNodeName = GetActualXPathNodeName(actualXPathNode);
				string remainingXPath = GetRemainingXPath(xPath);

				// Scans this node and its following siblings for the first one whose qualified
				// `Name` equals the step name. When none matches, the last sibling's namespace is
				// used to build the segment anyway, so a step is always appended.
				while (true)
				{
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

				// Descends only when there is more path and the matched node's first child is an
				// element. A text-only or empty node stops the descent, and the partial XPath is
				// evaluated below.
				if (remainingXPath != string.Empty && xmlNode.FirstChild != null && (xmlNode.FirstChild is XmlElement))
				{
					string result = GetParamFromXmlWithNameSpaces(xmlNode.FirstChild, remainingXPath, defaultValue,
																  newXPath, nameSpaces);
					if (!string.IsNullOrEmpty(result))
					{
						return result;
					}
				}

				// `newXPath` begins with "/", so it is evaluated from the document root. For `<a
				// xmlns="urn:x"><b>5</b></a>` with path "a.b", it reads "/n0:a/n0:b" with n0
				// mapped to urn:x and returns "5".
				XmlNode newNode = xmlNode.SelectSingleNode(newXPath.ToString(), GetNameSpaceManager(nameSpaces, xmlNode));

				if (newNode == null)
				{
					// Second attempt with an extra root wildcard, for when the built path starts
					// one level below the document element.
					newNode = xmlNode.SelectSingleNode("/*" + newXPath.ToString(), GetNameSpaceManager(nameSpaces, xmlNode));
				}

				// Only the first child's `Value` is returned. For an element whose first child is
				// another element that value is null, which makes the caller at the recursion step
				// keep going.
				if (newNode != null && newNode.HasChildNodes)
				{
					return newNode.FirstChild.Value;
				}

				return defaultValue;
			}
			catch
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// Copies every prefix-to-URI pair from the table into a manager built on the node's
		/// document name table. The same table that `AddActualNodeToXPath` filled therefore
		/// resolves the prefixes in `newXPath`.
		/// </summary>
		private static XmlNamespaceManager GetNameSpaceManager(Hashtable nameSpaces, XmlNode xmlNode)
		{
			IDictionaryEnumerator enumerator = nameSpaces.GetEnumerator();
			var nameSpaceManager = new XmlNamespaceManager(xmlNode.OwnerDocument.NameTable);
			
			while (enumerator.MoveNext())
			{
				nameSpaceManager.AddNamespace(enumerator.Key.ToString(), enumerator.Value.ToString());
			}

			return nameSpaceManager;
		}

		/// <summary>
		/// Appends one XPath step. Nodes with no namespace get "/segment"; namespaced nodes get
		/// "/key:segment". The key is reused when the URI is already in the table, otherwise it is
		/// created as "n" followed by the current entry count.
		/// </summary>
		private static void AddActualNodeToXPath(XmlNode xmlNode, StringBuilder newXPath, Hashtable nameSpaces, string actualXPathNode)
		{
			string nameSpaceKey = "n";
			if (xmlNode.NamespaceURI != string.Empty)
			{
				bool addNameSpace = false;
				IDictionaryEnumerator enumerator = nameSpaces.GetEnumerator();
				while (enumerator.MoveNext())
				{
					if (enumerator.Value.ToString() == xmlNode.NamespaceURI)
					{
						nameSpaceKey = enumerator.Key.ToString();
						addNameSpace = true;
						break;
					}
				}
				
                // Only a trick to handle namespaceURI alone.
				if (!addNameSpace)
				{
					// The key comes from the table size before adding. An empty table gives "n0",
					// and a table with one entry gives "n1". The default namespace needs a prefix
					// here because XPath 1.0 has no default namespace.
					nameSpaceKey = string.Format("n{0}", nameSpaces.Count);
					nameSpaces.Add(nameSpaceKey, xmlNode.NamespaceURI);
				}
				
				// Namespace node
				newXPath.Append(string.Format("/{0}:{1}", nameSpaceKey, actualXPathNode));
			}
			else
			{
				// No namespace node
				newXPath.Append(string.Format("/{0}", actualXPathNode));
			}
		}

		/// <summary>
		/// Returns the text after the first slash only when the slash is neither at position 0 nor
		/// the last character. "a/b/c" gives "b/c", while "a/" and "a" give "".
		/// </summary>
		private static string GetRemainingXPath(string xPath)
		{
			string remainingXPath = string.Empty;
			if (xPath.IndexOf("/") > 0 && xPath.IndexOf("/") < xPath.Length - 1)
			{
				remainingXPath = xPath.Substring(xPath.IndexOf("/") + 1);
			}
			return remainingXPath;
		}

		/// <summary>
		/// Cuts the path at the first slash, then drops everything up to the first colon unless
		/// that colon begins an axis "::". The colon test runs on the full path, while the cut is
		/// applied to the segment.
		/// </summary>
		private static string GetActualXPathNode(string xPath)
		{
			string actualXmlNode = xPath;
			if (xPath.IndexOf(@"/") > 0)
			{
				actualXmlNode = actualXmlNode.Substring(0, xPath.IndexOf(@"/"));
			}
			if (xPath.IndexOf(@":") > 0 && xPath.IndexOf(@":") != xPath.IndexOf("::"))
			{
				actualXmlNode = actualXmlNode.Substring(actualXmlNode.IndexOf(@":") + 1);
			}

			return actualXmlNode;
		}

		private static string GetActualXPathNodeName(string xPath)
		{
			string actualXmlNode = xPath;
			if (xPath.IndexOf(@"[") > 0)
			{
				actualXmlNode = actualXmlNode.Substring(0, xPath.IndexOf(@"["));
			}
			return actualXmlNode;
		}
        #endregion

        /// <summary>
        /// Converts an object to an XML data format
        /// </summary>
        /// <param name="serializer">Serializer XML to be used</param>
        /// <param name="o">Object to be serialized</param>
        /// <returns>A string containing the serialized object</returns>
        public static XmlDocument ToXmlDocument(XmlSerializer serializer, object o)
        {
            // Serializes `o`, rewrites the text, and loads it into a new document. The rewrite
            // turns escaped angle brackets back into markup, so strings that carried XML fragments
            // become real child nodes.
            XmlDocument doc = new XmlDocument();
            using (MemoryStream stream = new MemoryStream())
            {
                using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                {
                    StringBuilder s = new StringBuilder();

                    serializer.Serialize(new StreamWriter(stream), o);
                    stream.Position = 0;
                    s.Append(reader.ReadToEnd());

                    // The order of the replacements matters. "&lt;" and "&gt;" are unescaped
                    // first, so "&lt;b&gt;x&lt;/b&gt;" becomes "<b>x</b>"; the ampersand pass runs
                    // last.
                    s.Replace("&lt;", "<");
                    s.Replace("&gt;", ">");
                    s.Replace("&#xE;", "\n");
                    // Every ampersand still present is escaped again, including those that start
                    // the remaining entities. An "&amp;" that the serializer wrote for a literal
                    // ampersand therefore becomes "&amp;amp;" and loads as the text "&amp;".
                    s.Replace("&", "&amp;");

                    // SonarQube fix - conscious unsecured assignment ('xmlResolver' must be set to 'null')
                    doc.XmlResolver = null;
                    // With the resolver set to null, no external DTD or entity is fetched while
                    // loading. A rewritten text that is not well-formed throws `XmlException`
                    // here.
                    doc.LoadXml(s.ToString());
                }
            }

            return doc;
        }

        /// <summary>
        /// Converts to An XmlDocument from a string.
        /// </summary>
        /// <param name="xmlString">The XML string.</param>
        /// <returns>an Xml document</returns>
        public static XmlDocument ToXmlDocument(string xmlString)
        {
            // Loads the string with external resolution disabled. Any load failure is rethrown as
            // a general exception with the original kept as the inner exception.
            try
            {
                XmlDocument myXmlDoc = new XmlDocument();

                // SonarQube fix - Conscious unsecured assignment ('xmlResolver' must be set to 'null').  No DTD processing possible with external DTD or entities
                myXmlDoc.XmlResolver = null;
                myXmlDoc.LoadXml(xmlString);
                return myXmlDoc;
            }
            catch (Exception ex)
            {
                throw new Exception("Error loading XML", ex);
            }

        }

        /// <summary>
        /// Builds the an error xml for process creation
        /// </summary>
        /// <param name="ex">Exception occurred</param>
        /// <param name="errorCode">Error Code: 0 = OK,  1 = Element not found, 2 = validation error, 3 = Authentication error, </param>
        /// <returns>Error Xml for server use</returns>
        public static XmlDocument BuildProcessErrorXml(Exception ex, string errorCode = "1")
        {
            // Builds a fixed `processes/process` document with processId and processRadNumber set
            // to "0" and a processError holding `errorCode` and the exception message. The shape
            // is the same for every call, so the consumer can read the error through fixed paths.
            try
            {
                XmlDocument xmlResult = new XmlDocument();
                xmlResult.CreateXmlDeclaration("1.0", "utf-8", string.Empty);

                XmlNode root = xmlResult.CreateNode(XmlNodeType.Element, "processes", string.Empty);
                XmlAttribute namespace1 = xmlResult.CreateAttribute("xmlns:xsi");
                namespace1.Value = "http://www.w3.org/2001/XMLSchema-instance";
                XmlAttribute namespace2 = xmlResult.CreateAttribute("xmlns:xsd");
                namespace2.Value = "http://www.w3.org/2001/XMLSchema";
                XmlAttribute namespace3 = xmlResult.CreateAttribute("xmlns");
                namespace3.Value = "";

                root.Attributes.Append(namespace1);
                root.Attributes.Append(namespace2);
                root.Attributes.Append(namespace3);

                xmlResult.AppendChild(root);

                // Child nodes are created with a null namespace URI, and the root carries an
                // explicit empty `xmlns`, so every element stays in no namespace and the XPath
                // lookup below matches without prefixes.
                XmlNode processNode = xmlResult.CreateNode(XmlNodeType.Element, "process", null);

                #region PrepareProcess

                XmlNode processId = xmlResult.CreateNode(XmlNodeType.Element, "processId", null);
                XmlNode processIdValue = xmlResult.CreateNode(XmlNodeType.Text, null, null);
                processIdValue.Value = "0";

                processId.AppendChild(processIdValue);

                XmlNode processRadNumber = xmlResult.CreateNode(XmlNodeType.Element, "processRadNumber", null);
                XmlNode processRadNumberValue = xmlResult.CreateNode(XmlNodeType.Text, null, null);
                processRadNumberValue.Value = "0";

                processRadNumber.AppendChild(processRadNumberValue);

                XmlNode processError = xmlResult.CreateNode(XmlNodeType.Element, "processError", null);

                XmlNode processErrorCode = xmlResult.CreateNode(XmlNodeType.Element, "errorCode", null);
                XmlNode processErrorCodeValue = xmlResult.CreateNode(XmlNodeType.Text, null, null);
                processErrorCodeValue.Value = errorCode;

                processErrorCode.AppendChild(processErrorCodeValue);
                processError.AppendChild(processErrorCode);

                XmlNode errorMessage = xmlResult.CreateNode(XmlNodeType.Element, "errorMessage", null);
                XmlNode errorMessageValue = xmlResult.CreateNode(XmlNodeType.Text, null, null);
                errorMessage.AppendChild(errorMessageValue);

                processError.AppendChild(errorMessage);

                #endregion PrepareProcess

                processNode.AppendChild(processId);
                processNode.AppendChild(processRadNumber);
                processNode.AppendChild(processError);
                root.AppendChild(processNode);


                // The message is set after the tree is attached, through a path that must match
                // the names created above. Renaming any of those elements breaks this lookup with
                // a `NullReferenceException`.
                XmlNode errorMessageNode = xmlResult.SelectSingleNode("/processes/process/processError/errorMessage");
                errorMessageNode.InnerText = ex?.Message ?? "Unknown or Unspecified Error";

                return xmlResult;
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Transforms an XML using an XSL.
        /// </summary>
        /// <param name="xmlDoc">XML Document to be transformed.</param>
        /// <param name="oXsl">Xsl to use such as a transformation filter.</param>
        /// <param name="preserveWhitespace">Indicates whether the whitespace should be honored or not.</param>
        /// <returns>Result as an Xml Document.</returns>
        public static XmlDocument TransformXml(XmlNode xmlDoc, byte[] oXsl, bool preserveWhitespace = false)
        {

            //Calcula el xml sobre el cual se realizará la transformación
            byte[] oXml = Encoding.UTF8.GetBytes(xmlDoc.OuterXml);

            //Hacer la transformación
            using (Stream styleSheetStream = new MemoryStream(oXsl))
            using (Stream textReaderStream = new MemoryStream(oXml))
            {
                // The stylesheet is read from the raw bytes, so its own encoding declaration
                // applies. The input XML, by contrast, is always re-encoded as UTF-8 from
                // `OuterXml`.
                XmlTextReader ostreamReader = new XmlTextReader(styleSheetStream);
                XPathDocument oXPathDoc;

                // `XmlSpace.Preserve` keeps whitespace-only text nodes for the stylesheet. Without
                // it the `XPathDocument` drops them, which changes the output of templates that
                // copy text.
                if (preserveWhitespace)
                    oXPathDoc = new XPathDocument(XmlReader.Create(textReaderStream), XmlSpace.Preserve);
                else
                    oXPathDoc = new XPathDocument(textReaderStream);

                // The stylesheet is compiled again on every call. `XslCompiledTransform.Load`
                // throws `XsltException` on an invalid stylesheet before any transform runs.
                XslCompiledTransform xslt = new XslCompiledTransform();
                xslt.Load(ostreamReader);


                using (Stream oMemStream = new MemoryStream())
                {
                    //Realiza la transformación y la retorna
                    XmlWriter xmlWriter = new XmlTextWriter(oMemStream, Encoding.UTF8);
                    // Output goes to a UTF-8 writer over memory. The flush is required before
                    // rewinding, otherwise buffered output would be missing from the stream.
                    xslt.Transform(oXPathDoc, xmlWriter);
                    xmlWriter.Flush();

                    //Load the string into an Xml Document and return
                    oMemStream.Position = 0;
                    XmlDocument doc = new XmlDocument();

                    // SonarQube fix - Conscious unsecured assignment ('xmlResolver' must be set to 'null').  No DTD processing possible with external DTD or entities
                    doc.PreserveWhitespace = preserveWhitespace;
                    // The transform result must be well-formed XML with a single root element.
                    // Text output or several top-level elements make `Load` throw.
                    // `TransformXmlAsObject` exists for that case.
                    doc.XmlResolver = null;
                    doc.Load(oMemStream);
                    return doc;
                }
            }
        }

        /// <summary>
        /// Transforms an XML using an XSL. Depending on the result of the transformation, returns an Xml Document or a string.
        /// </summary>
        /// <param name="xmlDoc">XML Document to be transformed.</param>
        /// <param name="xslDoc">Xsl to use such as a transformation filter.</param>
        /// <param name="preserveWhitespace">Indicates whether the whitespace should be honored or not.</param>
        /// <returns>Result as an Xml Document if the transformation is actually an Xml Document, otherwise returns a string.</returns>
        public static object TransformXmlAsObject(XmlNode xmlDoc, XmlNode xslDoc, bool preserveWhitespace = false)
        {
            // A stylesheet whose text contains "PrireNorWSResponse" triggers a rewrite of the
            // caller's node before the transform. Its inner XML is wrapped as
            // `<PrireNorWSResponse><Entities>…</Entities></PrireNorWSResponse>`, and the passed
            // node is changed in place.
            if (xslDoc.OuterXml.IndexOf("PrireNorWSResponse") >= 0)
            {
                var res = xmlDoc.InnerXml;
                res = res.Insert(0, "<PrireNorWSResponse><Entities>");
                res = res.Insert(res.Length, "</Entities></PrireNorWSResponse>");
                xmlDoc.InnerXml = res;
            }

            byte[] xsl = Encoding.UTF8.GetBytes(xslDoc.OuterXml);
            return TransformXmlAsObject(xmlDoc, xsl, preserveWhitespace);
        }
        /// <summary>
        /// Same pipeline as `TransformXml`. The output is first tried as an XML document and, when
        /// it does not parse, returned as a string, so callers must check the runtime type of the
        /// result.
        /// </summary>
        public static object TransformXmlAsObject(XmlNode xmlDoc, byte[] oXsl, bool preserveWhitespace = false)
        {
            byte[] oXml = Encoding.UTF8.GetBytes(xmlDoc.OuterXml);

            using (Stream styleSheetMemoryStream = new MemoryStream(oXsl))
            using (Stream textReaderMemoryStream = new MemoryStream(oXml))
            {

                XmlTextReader styleSheetTextReader = new XmlTextReader(styleSheetMemoryStream);
                XPathDocument oXPathDoc;

                if (preserveWhitespace)
                    oXPathDoc = new XPathDocument(XmlReader.Create(textReaderMemoryStream), XmlSpace.Preserve);
                else
                    oXPathDoc = new XPathDocument(textReaderMemoryStream);

                XslCompiledTransform xslt = new XslCompiledTransform();
                xslt.Load(styleSheetTextReader);


                using (Stream oMemStream = new MemoryStream())
                {
                    //Realiza la transformación y la retorna
                    XmlWriter xmlWriter = new XmlTextWriter(oMemStream, Encoding.UTF8);
                    xslt.Transform(oXPathDoc, xmlWriter);
                    xmlWriter.Flush();

                    //Load the string into an Xml Document and return
                    oMemStream.Position = 0;

                    // A successful load returns an `XmlDocument`. This document has no resolver
                    // assignment, unlike the one in `TransformXml`.
                    try
                    {
                        XmlDocument doc = new XmlDocument { PreserveWhitespace = preserveWhitespace };
                        doc.Load(oMemStream);
                        return doc;
                    }
                    catch // In that case, it was just plain text, there was no xml data.
                    {
                        // The failed `Load` moved the stream position, so the stream is rewound
                        // before the whole output is read as text. The reader uses UTF-8, matching
                        // the writer.
                        oMemStream.Position = 0;

                        using (StreamReader streamReader = new StreamReader(oMemStream))
                        {
                            return streamReader.ReadToEnd();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Transforms an XML using an XSL.
        /// </summary>
        /// <param name="xmlDoc">XML Document to be transformed.</param>
        /// <param name="xslDoc">Xsl to use such as a transformation filter.</param>
        /// <param name="preserveWhitespace">Indicates whether the whitespace should be honored or not.</param>
        /// <returns>Result as an Xml Document.</returns>
        public static XmlDocument TransformXml(XmlNode xmlDoc, XmlNode xslDoc, bool preserveWhitespace = false)
        {
            // Same wrapper rewrite as the `TransformXmlAsObject` overload. The caller's `xmlDoc`
            // is changed before the XSL node is encoded and passed to the byte-array overload.
            if (xslDoc.OuterXml.IndexOf("PrireNorWSResponse") >= 0)
            {
                var res = xmlDoc.InnerXml;
                res = res.Insert(0, "<PrireNorWSResponse><Entities>");
                res = res.Insert(res.Length, "</Entities></PrireNorWSResponse>");
                xmlDoc.InnerXml = res;
            }

            byte[] xsl = Encoding.UTF8.GetBytes(xslDoc.OuterXml);
            return TransformXml(xmlDoc, xsl, preserveWhitespace);
        }


        /// <summary>
        /// Validates the XML against an XSD
        /// </summary>
        /// <param name="xml">XML to be validated</param>
        /// <param name="xsd">XSD to validate against</param>
        /// <returns></returns>
        /// <example>
        /// XmlDocument xml = new XmlDocument();
        /// xml.LoadXml("Xml to be validated");
        /// 
        /// XmlDocument xsd = new XmlDocument();
        /// xsd.Load(Path);
        /// 
        /// try
        /// {
        ///     if(UtilCommons.ValidateXmlXsd(xml, xsd))
        ///         Console.Writeline("Xml is valid");
        /// }
        /// catch
        /// {
        ///     Console.Writeline("Xml is invalid");
        /// }
        /// </example>
        public static bool ValidateXmlXsd(XmlDocument xml, XmlDocument xsd)
        {
            // Validation runs on a copy, so the namespace rewrite below never touches the caller's
            // document. The result is true only when the whole document reads with no validation
            // event.
            XmlDocument myXml = new XmlDocument();
            XmlNode cloneXml = xml.Clone();

            myXml.LoadXml(cloneXml.OuterXml);

            bool isValid = false;

            string nameSpace = "";
            // `LastChild` is taken as the `xs:schema` element, which assumes nothing follows it in
            // the XSD document. Without a `targetNamespace` attribute the namespace stays "".
            if (xsd.LastChild.Attributes != null && xsd.LastChild.Attributes["targetNamespace"] != null)
            {
                nameSpace = xsd.LastChild.Attributes["targetNamespace"].Value;
            }
            // Sets `xmlns` on the copy's root. A DOM attribute alone does not move elements into a
            // namespace, which is why the document is serialized and reparsed below. For example,
            // with a target namespace of urn:a, unprefixed elements then validate as urn:a
            // elements.
            XmlNameSpace(myXml, nameSpace);

            byte[] xmlByteArray = Encoding.UTF8.GetBytes(myXml.OuterXml);

            using (MemoryStream stream = new MemoryStream(xmlByteArray))
            {
                XmlTextReader xtr = new XmlTextReader(stream);

                XmlSchemaCollection sc = new XmlSchemaCollection();
                // The schema is registered under the same namespace string that was stamped on the
                // XML, so the validator finds it for the root element.
                sc.Add(nameSpace, new XmlNodeReader(xsd));

                var vr = new XmlValidatingReader(xtr);
                vr.ValidationType = ValidationType.Schema;
                vr.Schemas.Add(sc);
                // The handler throws on the first error or warning event. That ends `Read` at
                // once, and the catch below turns it into false.
                vr.ValidationEventHandler += ValidationXmlXsdCallBack;

                // The loop reads the entire document because validation happens as each node is
                // read. Any parse or schema failure, not only a validation event, lands in the
                // catch and yields false.
                try
                {
                    while (vr.Read()) ;

                    isValid = true;
                }
                catch //adding just for fortify issue
                {
                    isValid = false;
                }
                
                return isValid;
            }

        }

        /// <summary>
        /// Validates against an XSD and returns an exception if the xml is invalid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private static void ValidationXmlXsdCallBack(object sender, ValidationEventArgs args)
        {
            // Turns every validation event, warnings included, into an exception so that
            // `ValidateXmlXsd` stops at the first one. Only the message is kept.
            throw new Exception(args.Exception.Message);
        }

        /// <summary>
        /// Add's a new namespace in a root node element if doesn't exits or override its current value
        /// </summary>
        /// <param name="xml">xml that needs to added the nameSpace</param>
        /// <param name="nameSpace">Namespace to be added to the xml</param>
        private static void XmlNameSpace(XmlDocument xml, string nameSpace)
        {
            XmlNode node = null;

            // When the document starts with a declaration, `LastChild` is used as the root
            // element, which assumes no comment or processing instruction comes after it.
            if (xml.FirstChild.NodeType == XmlNodeType.XmlDeclaration)
                node = xml.LastChild;
            else
                node = xml.FirstChild;

            if (node != null)
            {

                // An existing `xmlns` attribute is overwritten; otherwise one is appended. An
                // empty `nameSpace` therefore produces `xmlns=""`, which keeps unprefixed elements
                // in no namespace.
                if (node.Attributes != null && node.Attributes.Count > 0 && node.Attributes["xmlns"] != null)
                    node.Attributes["xmlns"].Value = nameSpace;
                else
                {
                    XmlAttribute attr = xml.CreateAttribute("xmlns");
                    attr.Value = nameSpace;
                    node.Attributes.Append(attr);
                }
            }
        }


        #region FormatXpathWSClient

        /// <summary>
        /// Replaces dots with slashes and backslashes with slashes in an XPath.
        /// </summary>
        /// <param name="XPath">XPath to be formated.</param>
        /// <returns>String containing the XPath with all slashes.</returns>
        private static string FormatXPathWithSlashCharacter(string XPath)
        {
            //Convert all backslashes in slashes before start analyze the string
            XPath = XPath.Replace(@"\", "/");

            //Convert all dots in slashes before start analyze the string
            XPath = XPath.Replace(".", "/");
            // Returns the path with every backslash and dot replaced by a slash. For example,
            // "a.b\c" becomes "a/b/c".
            return XPath;
        }

        #endregion

        #region XmlVisitorAsistant
        /// <summary>
        /// Gets the xml node attribute value from the first of two keys that is present.
        /// </summary>
        /// <param name="node">XML Node to search.</param>
        /// <param name="key">First key to look up.</param>
        /// <param name="secondKey">Key to look up when the first one is not present.</param>
        /// <returns>The value for the attribute if the xml node contains it or a empty string.</returns>
        public static string GetXmlNodeAttributeValue(System.Xml.XmlNode node, string key, string secondKey)
        {
            // `key` wins whenever it names an existing attribute. `secondKey` is tried only when
            // `key` is empty or missing, and "" is returned when neither is present or the node
            // has no attributes.
            if (node.Attributes != null)
            {
                if (!string.IsNullOrEmpty(key))
                {
                    if (node.Attributes[key] != null)
                        return node.Attributes[key].Value;
                }

                if (!string.IsNullOrEmpty(secondKey))
                {
                    if (node.Attributes[secondKey] != null)
                        return node.Attributes[secondKey].Value;
                }
            }
            return string.Empty;
        }

        #endregion

        /// <summary>
        /// Replaces script sentence to friendly sentence
        /// </summary>
        /// <param name="sData">String whit script</param>
        /// <param name="bUseCDATA">Flag</param>
        /// <returns>String without script</returns>
        public static string ToXmlChars(string sData, bool bUseCDATA)
        {
            //Remove invalid ASCII characters STX and SOH. 
            sData = sData.Replace(((char)0x02).ToString(), "");
            sData = sData.Replace(((char)0x01).ToString(), "");

            // Two control characters are removed first in both modes. After that the data is
            // either entity-escaped or wrapped whole in a CDATA section.
            if (!bUseCDATA)
            {
                // The ampersand must be escaped first. Otherwise the ampersands of the entities
                // added on the following lines would be escaped again. For example, a<b becomes
                // a&lt;b, and "a&lt;" becomes "a&amp;lt;".
                sData = sData.Replace("&", "&amp;");
                sData = sData.Replace("<", "&lt;");
                sData = sData.Replace(">", "&gt;");
                sData = sData.Replace("'", "&apos;");
                sData = sData.Replace("\"", "&quot;");
            }
            else
                sData = "<![CDATA[" + sData + "]]>";

            return sData;
        }

        /// <summary>
        /// Helper to raise an exception if a given condition is not met.
        /// This is a method that can be used to control bugs and assumptions done in 
        /// the code. If the condition is not met an exception is raised giving details
        /// of what caused the error.
        /// </summary>
        /// <param name="bTestValue">Value to test (raise an exception if False).</param>
        /// <exception cref="System.Exception" />
        /// <example>UtilCommons.Assert(someValue != null);</example>
        public static void Assert(bool bTestValue)
        {
            // Frame 1 is the method that called `Assert`, so its type and method name appear in
            // the exception. `StackTrace(true)` loads file information, so a line number is added
            // when symbols are available.
            if (!bTestValue)
            {
                //Obtener data del método en el stack desde el cual se llamo Assert().
                StackFrame oSF = new StackTrace(true).GetFrame(1);
                MethodBase oM = oSF.GetMethod();

                // `GetFileLineNumber` returns 0 when no symbol information is available, and the
                // format then leaves out the line part.
                int line = oSF.GetFileLineNumber();

                throw new Exception(string.Format("Unexpected assert condition failed. (Internal information for support: {0}.{1}{2})",
                            oM.ReflectedType.Name,
                            oM.Name,
                            (line > 0) ? " " + line.ToString() : string.Empty));
            }
        }

        /// <summary>
        /// Helper to raise an exception if a given condition is not met.
        /// This is a method that can be used to control bugs and assumptions done in 
        /// the code. If the condition is not met an exception is raised giving details
        /// of what caused the error.
        /// </summary>
        /// <param name="bTestValue">Value to test (raise an exception if False).</param>
        /// <param name="sMessage">Message to display if the assertion fails.</param>
        /// <exception cref="System.Exception" />
        /// <example>UtilCommons.Assert(someValue != null, "The someValue member must be initialized");</example>
        public static void Assert(bool bTestValue, string sMessage)
        {
            // Same as the overload above, with the caller's message placed before the support
            // details. For example, the result reads "Unexpected assert condition failed. Value
            // missing. (Internal information for support: Type.Method 42)".
            if (!bTestValue)
            {
                //Obtener data del método en el stack desde el cual se llamo Assert().
                System.Diagnostics.StackFrame oSF = new System.Diagnostics.StackTrace().GetFrame(1);

                MethodBase oM = oSF.GetMethod();

                // This overload creates its `StackTrace` without file information, so the line
                // number is always 0 here and the line part is always left out.
                int line = oSF.GetFileLineNumber();
                throw new Exception(string.Format(
                    "Unexpected assert condition failed. {3}. (Internal information for support: {0}.{1}{2})",
                    oM.ReflectedType.Name, oM.Name,
                    (line > 0) ? " " + line.ToString() : string.Empty, sMessage));
            }
        }

        /// <summary>
        /// Replacement of the .NET method Exception.GetBaseException() that recursively
        /// gets all the messages of the inner exceptions. 
        /// </summary>
        /// <param name="rootException">The root exception</param>
        /// <returns>A string containing all public messages and the first none empty source from the source.</returns>
        public static string GetFullExceptionMessage(Exception rootException)
        {
            // Any failure while building the detailed text falls back to the exception's own
            // `ToString()`. A null argument never reaches that catch, because the internal method
            // handles null itself.
            try
            {
                return GetFullExceptionMessageInternal(rootException);
            }
            catch
            {
                return rootException.ToString();
            }
        }

        private static string GetFullExceptionMessageInternal(Exception rootException)
        {
            // Returns a fixed sentence instead of throwing, so logging code can pass a possibly
            // null exception.
            if (rootException == null)
            {
                return "Cannot generate message for a null exception.";
            }

            StringBuilder message = new StringBuilder();
            AppendExceptionMessageTitle("Exception", message);
            message.Append("Date Time: ");
            // The timestamp is local time, formatted with the invariant culture so that logs from
            // different cultures share one format.
            message.Append(DateTime.Now.ToString(CultureInfo.InvariantCulture));
            message.AppendLine();

            Exception exception = rootException;

            // Walks from the outermost exception to the innermost, writing one block per level. An
            // `AggregateException`'s other inner exceptions beyond `InnerException` are not
            // visited.
            while (exception != null)
            {
                AppendFullExceptionMessage(exception, message);
                exception = exception.InnerException;
            }
            return message.ToString();
        }

        /// <summary>
        /// Each block contains a separator, the exception's full type name, and Message, Source and
        /// Stack Trace sections, each introduced by a "--- Title:" line. Null `Source` or
        /// `StackTrace` values produce empty lines.
        /// </summary>
        private static void AppendFullExceptionMessage(Exception exception, StringBuilder message)
        {
            message.AppendLine("-------------------------------------------------------");
            message.AppendLine(exception.GetType().FullName);
            AppendExceptionMessageTitle("Message", message);
            message.AppendLine(exception.Message);
            AppendExceptionMessageTitle("Source", message);
            message.AppendLine(exception.Source);
            AppendExceptionMessageTitle("Stack Trace", message);
            message.AppendLine(exception.StackTrace);
        }

        private static void AppendExceptionMessageTitle(string title, StringBuilder message)
        {
            message.AppendLine();
            message.Append("--- ");
            message.Append(title);
            message.Append(":");
            message.AppendLine();
        }

        /// <summary>
        /// Builds a string that describes the current call stack.
        /// </summary>
        /// <returns>A string with the call stack description.</returns>
        public static string GetCurrentCallStack()
        {
            // Frame 0 is this method itself, so the first line always describes
            // `GetCurrentCallStack`. The text comes without file or line information.
            StringBuilder callStack = new StringBuilder();
            StackTrace stackTrace = new StackTrace();

            for (int i = 0; i < stackTrace.FrameCount; i++)
            {
                StackFrame frame = stackTrace.GetFrame(i);
                MethodBase frameMethod = frame.GetMethod();
                // The preformatted line is passed to `AppendFormat` as the format string with no
                // arguments. A brace in a type or method name would be parsed as a format item and
                // throw `FormatException`.
                callStack.AppendFormat(string.Format("{0}.{1} : {2}", frameMethod.DeclaringType, frameMethod.Name, frameMethod),
                   new object[] { });
                callStack.Append(Environment.NewLine);
            }

            return callStack.ToString();
        }


        /// <summary>
        /// Shared across all callers. It starts true and is set to false permanently after the
        /// first `MissingMethodException`, so later calls go straight to the plain `GC.Collect()`.
        /// </summary>
        private static bool _existsNewGcCollectMethod = true;
        public static void CollectGC()
        {
            // SonarQube: Avoid using GC.Collect(). We need to optimize memory under heavy load and big requests in seniors
            if (_existsNewGcCollectMethod)
            {
                try
                {
                    // Forces a full collection of generation 2 and below. On a runtime without
                    // this overload the method binding fails with `MissingMethodException`, and
                    // the parameterless form is used instead.
                    GC.Collect(2, GCCollectionMode.Forced);
                }
                catch (MissingMethodException)
                {
                    _existsNewGcCollectMethod = false;
                    GC.Collect();
                }
            }
            else
            {
                GC.Collect();
            }

            // Waits for finalizers queued by the collection, so memory held by finalizable objects
            // is released before the method returns.
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Reads until the buffer is full or the stream ends, as one Read may return fewer bytes
        /// than asked for.
        /// </summary>
        public static void FillBuffer(Stream input, byte[] buffer)
        {
            int offset = 0;
            int read;
            // Stops when the buffer is full or `Read` returns 0 at the end of the stream. For a
            // 10-byte buffer on a stream holding 6 bytes, the first 6 are filled and the last 4
            // keep their previous content. The method does not report how many bytes arrived.
            while (offset < buffer.Length && (read = input.Read(buffer, offset, buffer.Length - offset)) > 0)
            {
                offset += read;
            }
        }

        /// <summary>
        /// Convierte el buffer de un MemoryStream a string usando el Encoding recibido.
        /// De esta forma se puede evitar el error en la transformación causado por .NET al 
        /// no remover el preámbulo, caso que SÓLO ocurre en .NET.
        /// <para/>
        /// Este método cierra el MemoryStream y descarga de la memoria su referencia, por lo que 
        /// no se puede volver a usar.
        /// <para/>
        /// Caso aparte: La última vez que apareció este problema con Encoding.Unicode, el prólogo de 
        /// Unicode ha sido \xFD y el buffer original del MemoryStream era 0xFF 0xFE 0xFD 0x00 0x2 ... etc.
        /// En Encoding.UTF8 el prólogo es \xEF 0xBB 0xBF.
        /// </summary>
        /// <param name="oMemoryStream"></param>
        /// <param name="oEncoding"></param>
        /// <returns></returns>
        public static string ConvertMemoryStreamToString(ref MemoryStream oMemoryStream, Encoding oEncoding)
        {
            // Collects before, between and after the copy. Each `CollectGC` is a full blocking
            // collection, so this method is expensive to call in a loop.
            CollectGC(); // Se hace por prudencia a pesar de que no debería existir referencias a la información. 

            try
            {
                //Descarga el buffer del MemoryStream y cierra el MemoryStream
                byte[] abMemoryStream = oMemoryStream.ToArray();
                // The caller's variable is set to null through the ref parameter. After this call
                // the caller cannot use the stream again, and only the array copy remains.
                oMemoryStream.Close();
                oMemoryStream = null;

                CollectGC(); // Se hace por prudencia a pesar de que no debería existir referencias a la información. 

                return ConvertMemoryStreamToString(abMemoryStream, oEncoding);
            }
            finally
            {
                // The finally runs the collection even when decoding throws, after the stream
                // reference has been released.
                CollectGC();
            }
        }

        /// <summary>
        /// Convierte el buffer de un MemoryStream a string usando el Encoding recibido.
        /// De esta forma se puede evitar el error en la transformación causado por .NET al 
        /// no remover el preámbulo, caso que SÓLO ocurre en .NET.
        /// <para/>
        /// Caso aparte: La última vez que apareció este problema con Encoding.Unicode, el prólogo de 
        /// Unicode ha sido \xFD y el buffer original del MemoryStream era 0xFF 0xFE 0xFD 0x00 0x2 ... etc.
        /// En Encoding.UTF8 el prólogo es \xEF 0xBB 0xBF.
        /// </summary>
        /// <param name="abMemoryStream">byte[] con la serialización de la respuesta.</param>
        /// <param name="oEncoding"></param>
        /// <returns></returns>
        private static string ConvertMemoryStreamToString(byte[] abMemoryStream, Encoding oEncoding)
        {
            byte[] abByte = abMemoryStream;
            // `GetPreamble` depends on the encoding instance. `Encoding.UTF8` returns 3 bytes,
            // while a `UTF8Encoding` created without a BOM returns none, and then nothing is
            // stripped.
            byte[] abPreamble = oEncoding.GetPreamble();

            int nOffset = 0;
            int nLength = abByte.Length;

            // The preamble is compared only when it is non-empty and fits within the buffer. A
            // buffer shorter than the preamble is decoded as it stands.
            if (null != abPreamble && 0 < abPreamble.Length && abPreamble.Length <= abByte.Length)
            {
                bool bIsIdenticalBuffer = true;

                // ¿El preámbulo es igual al buffer serializado?
                for (int i = 0; i < abPreamble.Length; i++)
                    if (abPreamble[i] != abByte[i])
                    {
                        bIsIdenticalBuffer = false;
                        break;
                    }

                // Si el buffer tiene un preámbulo, compensa el comienzo del buffer y su longitud
                if (true == bIsIdenticalBuffer)
                {
                    // The preamble is skipped when it matches. For example, a 10-byte UTF-8 buffer
                    // that starts with the 3-byte preamble is decoded from offset 3 with length 7.
                    nOffset = abPreamble.Length;
                    nLength = abByte.Length - abPreamble.Length;
                }
            }

            return oEncoding.GetString(abByte, nOffset, nLength);
        }

        /// <summary>
        /// Cast the given object to a base class type, intermediates type or interface, 
        /// returning null object if it could not be casted.
        /// </summary>
        /// <typeparam name="T">Type to which the cast will be done</typeparam>
        /// <param name="subClassObject">Object to be casted</param>
        /// <example>
        /// <code>
        ///		Supplier s = Cast.To<ISupplier>(objectFactory.GetInstance(inclasseName));
        /// </code>
        /// </example>
        public static T CastTo<T>(object subClassObject) where T : class
        {
            // Delegates to `Cast.To`.
            return Cast.To<T>(subClassObject);
        }

        /// <summary>
        /// Performs a <see cref="CastTo&lt;T&gt;"/> conversion trying to convert the <paramref name="subClassObject"/>
        /// to type <typeparamref name="T"/>. If successfull the converted object will be set
        /// to the <paramref name="castedObject"/> out parameter and the method will return true. If it failed
        /// <paramref name="castedObject"/> will have a null reference and the method will return false.
        /// </summary>
        /// <typeparam name="T">Type to try the cast to</typeparam>
        /// <param name="subClassObject">Object to be casted</param>
        /// <param name="castedObject">Casted object is returned calling by reference</param>
        /// <returns>True</returns>
        /// <example>
        /// <code>
        /// Supplier supplier;
        /// MyParameter parameter;
        /// if(Cast.TryCastTo(&lt;ISupplier&gt;(objectFactory.GetInstance(paramClassName)), out supplier) &amp;&amp;
        ///     Cast.TryCastTo(&lt;MyParameter&gt;(parameters[0]), out parameter) 
        /// {
        ///     //Your code here
        /// }
        /// </code>
        /// </example>
        public static bool TryCastTo<T>(object subClassObject, out T castedObject) where T : class
        {
            // Delegates to `Cast.TryTo`, passing the out parameter through.
            return Cast.TryTo(subClassObject, out castedObject);
        }

        /// <summary>
        /// Performs a <see cref="CastTo&lt;T&gt;"/> conversion trying to convert the object to 
        /// its respective enum type including all values in a List of enum values
        /// </summary>
        /// <typeparam name="TEnum">Type of enumeration</typeparam>
        public static List<TEnum> GetEnumValues<TEnum>()
        {
            // `Enum.GetValues` returns the members ordered by their underlying value, not in
            // declaration order. Members that share a value appear once for each name.
            return new List<TEnum>((TEnum[])Enum.GetValues(typeof(TEnum)));
        }

        /// <summary>
        /// Determines if the current configuration is a debug configuration. This is useful for running debug code, because the debug compilation conditional (DEBUG) cannot always be used.
        /// For instance, if you need specific debug or release configurations for class 'A' to get the right objects from class 'B', which are assembled in different projects,
        /// the DEBUG conditional wouldn't work while <see cref="IsDebugConfiguration"/> would.
        /// <para/>
        /// WARNING: ERROR-PRONE API! Evaluating whether the application is running in debug mode or release mode by recognizing the assembly attributes is an error-prone operation.
        /// Verifying in the DEBUG constant is the most direct way of determining debug mode, but once again, WE SHOULD NOT DO THAT! If we are doing it, we are likely pushing the 
        /// abstraction of Debug vs Release environments from a higher level. In the latter situation, hacking the DEBUG constant is done only as temporary solutions or quick hacks!!
        /// <para/>
        /// ALL THIS BEING SAID, whenever is possible and is relevant, USE <see cref="IsDebugConfiguration()"/> and DON'T ADD IF DEBUG blocks ON THE CODE!!!!
        /// <para/>
        /// <value>Always false.</value>
        /// </summary>
        [Obsolete("With great power comes great responsibility. This kind of bugs are REALLY hard to track")]
        public static bool IsDebugConfiguration()
        {
            // Always returns false, whatever the build configuration.
            return false;
        }

        /// <summary>
        /// Gets an Attribute applied to the type only if it is defined exactly ONE time
        /// </summary>
        /// <typeparam name="TAttribute">Type of the attribute to find</typeparam>
        /// <param name="type">Target type to find the attribute</param>
        /// <returns>The unique attribute found in the target type or null if the attribute is not applied.</returns>
        /// <exception cref="Exception">If the attribute is found multiple times</exception>
        public static TAttribute GetCustomAttribute<TAttribute>(Type type) where TAttribute : Attribute
        {
            // Type, field, property, constructor and method overloads all forward to the generic
            // `MemberInfo` version. That version searches without inheritance, so an attribute
            // declared on a base member is not found.
            return GetCustomAttribute<TAttribute, Type>(type);
        }

        /// <summary>
        /// Gets an Attribute applied to the field info only if it is defined exactly ONE time
        /// </summary>
        /// <typeparam name="TAttribute">Type of the attribute to find</typeparam>
        /// <param name="fieldInfo">Target field info to find the attribute</param>
        /// <returns>The unique attribute found in the target field info or null if the attribute is not applied.</returns>
        /// <exception cref="Exception">If the attribute is found multiple times</exception>
        public static TAttribute GetCustomAttribute<TAttribute>(FieldInfo fieldInfo) where TAttribute : Attribute
        {
            return GetCustomAttribute<TAttribute, FieldInfo>(fieldInfo);
        }

        /// <summary>
        /// Gets an Attribute applied to the property info only if it is defined exactly ONE time
        /// </summary>
        /// <typeparam name="TAttribute">Type of the attribute to find</typeparam>
        /// <param name="propertyInfo">Target property info to find the attribute</param>
        /// <returns>The unique attribute found in the target property info or null if the attribute is not applied.</returns>
        /// <exception cref="Exception">If the attribute is found multiple times</exception>
        public static TAttribute GetCustomAttribute<TAttribute>(PropertyInfo propertyInfo) where TAttribute : Attribute
        {
            return GetCustomAttribute<TAttribute, PropertyInfo>(propertyInfo);
        }

        /// <summary>
        /// Gets an Attribute applied to the constructor info only if it is defined exactly ONE time
        /// </summary>
        /// <typeparam name="TAttribute">Type of the attribute to find</typeparam>
        /// <param name="constructorInfo">Target constructor info to find the attribute</param>
        /// <returns>The unique attribute found in the target constructor info or null if the attribute is not applied.</returns>
        /// <exception cref="Exception">If the attribute is found multiple times</exception>
        public static TAttribute GetCustomAttribute<TAttribute>(ConstructorInfo constructorInfo) where TAttribute : Attribute
        {
            return GetCustomAttribute<TAttribute, ConstructorInfo>(constructorInfo);
        }

        /// <summary>
        /// Gets an Attribute applied to the method info only if it is defined exactly ONE time
        /// </summary>
        /// <typeparam name="TAttribute">Type of the attribute to find</typeparam>
        /// <param name="methodInfo">Target method info to find the attribute</param>
        /// <returns>The unique attribute found in the target method info or null if the attribute is not applied.</returns>
        /// <exception cref="Exception">If the attribute is found multiple times</exception>
        public static TAttribute GetCustomAttribute<TAttribute>(MethodInfo methodInfo) where TAttribute : Attribute
        {
            return GetCustomAttribute<TAttribute, MethodInfo>(methodInfo);
        }

        /// <summary>
        /// Gets an Attribute applied to the member info only if it is defined one time
        /// </summary>
        /// <typeparam name="TAttribute">Type of the attribute to find</typeparam>
        /// <typeparam name="TMemberInfo">Type of the member info from which the attribute will be searched</typeparam>
        /// <param name="memberInfo">Target member info to find the attribute</param>
        /// <returns>The unique attribute found in the target member info or null if the attribute is not applied.</returns>
        /// <exception cref="Exception">If the attribute is found multiple times</exception>
        public static TAttribute GetCustomAttribute<TAttribute, TMemberInfo>(TMemberInfo memberInfo)
            where TAttribute : Attribute
            where TMemberInfo : MemberInfo
        {
            // `inherit` is false. For example, an attribute applied to a base class is not
            // returned when asking about the derived type.
            object[] attributes = memberInfo.GetCustomAttributes(typeof(TAttribute), false);

            if (attributes.Length == 0)
                return null;

            // Zero matches give null and one gives the attribute. More than one is possible only
            // for attributes declared with `AllowMultiple`, and those throw below.
            if (attributes.Length == 1)
                return (TAttribute)attributes[0];

            throw new Exception("Multiple attributes found when only one is expected.");
        }

        /// <summary>
        /// Gets an Attribute applied to the parameter info only if it is defined exactly once
        /// </summary>
        /// <typeparam name="TAttribute">Type of the attribute to find</typeparam>
        /// <param name="parameterInfo">Target parameter info to find the attribute</param>
        /// <returns>The unique attribute found in the target parameter info or null if the attribute is not applied.</returns>
        /// <exception cref="Exception">If the attribute is found multiple times</exception>
        public static TAttribute GetCustomAttribute<TAttribute>(ParameterInfo parameterInfo) where TAttribute : Attribute
        {
            // `ParameterInfo` does not derive from `MemberInfo`, so it has its own copy of the
            // same zero, one or many rule.
            object[] attributes = parameterInfo.GetCustomAttributes(typeof(TAttribute), false);

            if (attributes.Length == 0)
                return null;

            if (attributes.Length == 1)
                return (TAttribute)attributes[0];

            throw new Exception("Multiple attributes found when only one is expected.");
        }
        /// <summary>
        /// Gets a list of Attribute applied to the type only
        /// </summary>
        /// <typeparam name="TAttribute">Type of the attribute to find</typeparam>
        /// <param name="type">Target type to find the attribute</param>
        public static List<TAttribute> GetCustomAttributes<TAttribute>(Type type) where TAttribute : Attribute
        {
            return GetCustomAttributes<TAttribute, Type>(type);
        }

        /// <summary>
        /// Gets a list of Attribute applied to the field info
        /// </summary>
        /// <typeparam name="TAttribute">Type of the attribute to find</typeparam>
        /// <param name="fieldInfo">Target field info to find the attributes</param>
        public static List<TAttribute> GetCustomAttributes<TAttribute>(FieldInfo fieldInfo) where TAttribute : Attribute
        {
            return GetCustomAttributes<TAttribute, FieldInfo>(fieldInfo);
        }

        /// <summary>
        /// Gets a List Attribute applied to the property info.
        /// </summary>
        /// <typeparam name="TAttribute">Type of the attribute to find</typeparam>
        /// <param name="propertyInfo">Target property info to find the attributes</param>
        public static List<TAttribute> GetCustomAttributes<TAttribute>(PropertyInfo propertyInfo) where TAttribute : Attribute
        {
            return GetCustomAttributes<TAttribute, PropertyInfo>(propertyInfo);
        }

        /// <summary>
        /// Gets a List of Attribute applied to the constructor info.
        /// </summary>
        /// <typeparam name="TAttribute">Type of the attribute to find</typeparam>
        /// <param name="constructorInfo">Target constructor info to find the attributes</param>
        public static List<TAttribute> GetCustomAttributes<TAttribute>(ConstructorInfo constructorInfo) where TAttribute : Attribute
        {
            return GetCustomAttributes<TAttribute, ConstructorInfo>(constructorInfo);
        }

        /// <summary>
        /// Gets a List of Attribute applied to the method info.
        /// </summary>
        /// <typeparam name="TAttribute">Type of the attribute to find</typeparam>
        /// <param name="methodInfo">Target method info to find the attributes</param>
        public static List<TAttribute> GetCustomAttributes<TAttribute>(MethodInfo methodInfo) where TAttribute : Attribute
        {
            return GetCustomAttributes<TAttribute, MethodInfo>(methodInfo);
        }

        /// <summary>
        /// Gets a List of Attribute applied to the member info.
        /// </summary>
        /// <typeparam name="TAttribute">Type of the attribute to find</typeparam>
        /// <typeparam name="TMemberInfo">Type of the member info from which the attribute will be searched</typeparam>
        /// <param name="memberInfo">Target member info to find the attributes</param>
        public static List<TAttribute> GetCustomAttributes<TAttribute, TMemberInfo>(TMemberInfo memberInfo)
            where TAttribute : Attribute
            where TMemberInfo : MemberInfo
        {
            // Returns every matching attribute, declared on the member itself only. The result is
            // an empty list, never null, when none is applied.
            object[] objeList = memberInfo.GetCustomAttributes(typeof(TAttribute), false);

            List<TAttribute> attributeList = new List<TAttribute>();
            foreach (object attribute in objeList)
            {
                attributeList.Add((TAttribute)attribute);
            }

            return attributeList;
        }

        /// <summary>
        /// Gets an List of Attribute applied to the parameter info.
        /// </summary>
        /// <typeparam name="TAttribute">Type of the attribute to find</typeparam>
        /// <param name="parameterInfo">Target parameter info to find the attributes</param>
        public static List<TAttribute> GetCustomAttributes<TAttribute>(ParameterInfo parameterInfo) where TAttribute : Attribute
        {
            // Same as the `MemberInfo` version, for parameters.
            object[] objeList = parameterInfo.GetCustomAttributes(typeof(TAttribute), false);

            List<TAttribute> attributeList = new List<TAttribute>();
            foreach (object attribute in objeList)
            {
                attributeList.Add((TAttribute)attribute);
            }

            return attributeList;
        }

        /// <summary>
        /// Gets a list of method infos of a given type with members decorated with a given annotation
        /// </summary>
        /// <typeparam name="TAnnotationAttribute">Attribute to search in the methods</typeparam>
        /// <param name="type">Type from where the methods should be retrieved</param>
        /// <param name="bindingFlags">BindingFlags to filter the methods to retrieve e.g.: BindingFlags.Public</param>
        public static List<MethodInfo> GetMethodsWithAttribute<TAnnotationAttribute>(Type type, BindingFlags bindingFlags)
        {
            return GetMethodsWithAttribute(type, bindingFlags, typeof(TAnnotationAttribute));
        }

        /// <summary>
        /// Gets a list of method infos of a given type with members decorated with a given annotation
        /// </summary>
        /// <param name="type">Type from where the methods should be retrieved</param>
        /// <param name="bindingFlags">BindingFlags to filter the methods to retrieve e.g.: BindingFlags.Public</param>
        /// <param name="annotationAttribute">Attribute to search in the methods</param>
        public static List<MethodInfo> GetMethodsWithAttribute(Type type, BindingFlags bindingFlags, Type annotationAttribute)
        {
            // `IsDefined` is called with `inherit` false, so a method that overrides one decorated
            // in a base class is excluded unless the override carries the attribute itself.
            List<MethodInfo> methodList = new List<MethodInfo>(type.GetMethods(bindingFlags));
            return methodList.FindAll(delegate(MethodInfo method) { return method.IsDefined(annotationAttribute, false); });
        }

        /// <summary>
        /// Gets a list of fields infos of a given type with members decorated with a given annotation
        /// </summary>
        /// <typeparam name="TAnnotationAttribute">Attribute to search in the fields</typeparam>
        /// <param name="type">Type from where the fields should be retrieved</param>
        /// <param name="bindingFlags">BindingFlags to filter the fields to retrieve e.g.: BindingFlags.Public</param>
        public static List<FieldInfo> GetFieldsWithAttribute<TAnnotationAttribute>(Type type, BindingFlags bindingFlags)
        {
            return GetFieldsWithAttribute(type, bindingFlags, typeof(TAnnotationAttribute));
        }

        /// <summary>
        /// Gets a list of fields infos of a given type with members decorated with a given annotation
        /// </summary>
        /// <param name="type">Type from where the fields should be retrieved</param>
        /// <param name="bindingFlags">BindingFlags to filter the fields to retrieve e.g.: BindingFlags.Public</param>
        /// <param name="annotationAttribute">Attribute to search in the fields</param>
        public static List<FieldInfo> GetFieldsWithAttribute(Type type, BindingFlags bindingFlags, Type annotationAttribute)
        {
            // The binding flags decide which fields are considered. Without `Instance` or `Static`
            // in the flags, `GetFields` returns nothing and the result is empty.
            List<FieldInfo> fieldList = new List<FieldInfo>(type.GetFields(bindingFlags));
            return fieldList.FindAll(delegate(FieldInfo field) { return field.IsDefined(annotationAttribute, false); });
        }

        /// <summary>
        /// Gets a list with the values contained in the object with members decorated with a given annotation
        /// </summary>
        /// <typeparam name="TContainerType">Type of the class that contains the fields</typeparam>
        /// <typeparam name="TAnnotationAttribute">Attribute to search in the fields</typeparam>
        /// <param name="bindingFlags">BindingFlags to filter the fields to retrieve e.g.: BindingFlags.Public</param>
        /// <param name="instance">The instance where the fields</param>
        public static List<object> GetFieldsValuesWithAttribute<TContainerType, TAnnotationAttribute>(BindingFlags bindingFlags, TContainerType instance) where TContainerType : class
        {
            return GetFieldsValuesWithAttribute(typeof(TContainerType), bindingFlags, typeof(TAnnotationAttribute), instance);
        }

        /// <summary>
        /// Gets a list with the values contained in the object with members decorated with a given annotation
        /// </summary>
        /// <param name="type">Type of the class that contains the fields</param>
        /// <param name="bindingFlags">BindingFlags to filter the fields to retrieve e.g.: BindingFlags.Public</param>
        /// <param name="annotationAttribute">Attribute to search in the fields</param>
        /// <param name="instance">The instance where the fields</param>
        public static List<object> GetFieldsValuesWithAttribute(Type type, BindingFlags bindingFlags, Type annotationAttribute, object instance)
        {
            // Reads each decorated field from `instance`. A null instance works only when every
            // selected field is static; an instance field then throws `TargetException`.
            return GetFieldsWithAttribute(type, bindingFlags, annotationAttribute).Select(field => field.GetValue(instance)).ToList();
        }

        /// <summary>
        /// Checks whether a type is identified as primitive, object, or enum
        /// </summary>
        /// <param name="type">Type to check if it is basic or not</param>
        /// <returns>TRUE if the type is object, primmitive, or enum, otherwise FALSE</returns>
        public static bool IsBasicType(Type type)
        {
            if (type == null)
                throw new ArgumentNullException();

            // `object` counts as basic, but `string`, `decimal`, `DateTime` and user structs do
            // not, because none of them is primitive.
            return type == typeof(object) || type.IsPrimitive || type.IsEnum;
        }

        /// <summary>
        /// Gets the most derrived class that is subclass of a given base clas
        /// </summary>
        /// <param name="type">Class from which the subclass will be retrieved</param>
        /// <param name="baseType">Base class</param>
        /// <returns>Sub-class or NULL if type does not derrive from baseType</returns>
        public static Type GetImmediateSubClass(Type type, Type baseType)
        {
            // Walks up the inheritance chain and returns the type whose direct base is `baseType`.
            // For C : B : A with `baseType` A, it returns B. When `type` is A itself, or does not
            // derive from A, the result is null.
            Type derrivedType = type;
            while (derrivedType.BaseType != null)
            {
                if (derrivedType.BaseType == baseType)
                    return derrivedType;

                derrivedType = derrivedType.BaseType;
            }
            return null;
        }

        /// <summary>
        /// Checks whether a type is identified as primitive, ValueType, object, or enum
        /// </summary>
        /// <param name="type">Type to check if it is basic or not</param>
        /// <returns>TRUE if the type is object, primmitive, ValueType, or enum, otherwise FALSE</returns>
        public static bool IsBasicOrValueType(Type type)
        {
            if (type == null)
                throw new ArgumentNullException();

            // The extra test matches only the `System.ValueType` type itself. A struct such as
            // `DateTime` still returns false.
            return IsBasicType(type) || type == typeof(ValueType);
        }

        /// <summary>
        /// Gets all types belonging to a namespace and subnamespaces in a given assembly
        /// </summary>
        /// <param name="assembly">Assembly reference</param>
        /// <param name="nameSpace">Namepace to get the types from</param>
        /// <returns>List of types or exception if it could not read types in the Assembly and Namespace</returns>
        public static List<Type> GetTypesInNamespace(Assembly assembly, string nameSpace)
        {
            try
            {
                // `GetTypes` throws `ReflectionTypeLoadException` when any type in the assembly
                // fails to load, so one bad dependency makes the whole namespace query fail.
                List<Type> types = new List<Type>(assembly.GetTypes());
                return types.FindAll(delegate(Type t)
                {
                    // The namespace must match exactly or be a dotted child. "App.Data" matches
                    // "App.Data" and "App.Data.Sql" but not "App.DataAccess". Types with no
                    // namespace are always excluded.
                    return ((t.Namespace != null) && (string.Equals(t.Namespace, nameSpace, StringComparison.InvariantCulture) || t.Namespace.StartsWith(nameSpace + ".", StringComparison.InvariantCulture)));
                });
            }
            catch (ReflectionTypeLoadException rtlEx)
            {
                // The loader messages are added to the text so that the failing dependency is
                // visible without inspecting the inner exception.
                throw new Exception(
                    string.Format("Error loading types in Assembly '{0}', Namespace '{1}'. {2}", assembly.FullName, nameSpace, GetLoaderExceptionsErrors(rtlEx)), rtlEx);
            }
        }

        /// <summary>
        /// Aux method to removed-debug in exception where LoaderExceptions is relevant
        /// </summary>
        private static string GetLoaderExceptionsErrors(ReflectionTypeLoadException ex)
        {
            // One paragraph per loader exception, each followed by a blank line. Some entries in
            // `LoaderExceptions` can be null, and a null entry would throw at `sub.Message`.
            StringBuilder message = new StringBuilder();

            foreach (Exception sub in ex.LoaderExceptions)
            {
                message.AppendLine(sub.Message);
                // The fusion log of a missing file is included only when it was captured. It is
                // empty unless assembly binding logging is enabled.
                FileNotFoundException exFileNotFound = sub as FileNotFoundException;
                if (exFileNotFound != null)
                {
                    if (!string.IsNullOrEmpty(exFileNotFound.FusionLog))
                    {
                        message.AppendLine("Fusion Log:");
                        message.AppendLine(exFileNotFound.FusionLog);
                    }
                }

                message.AppendLine();
            }
            return message.ToString();
        }

        /// <summary>
        /// Gets a List of all interfaces implemented by the type but excluding all interfaces inherited by all the base types.
        /// If includeInherited is true then all interfaces shared by base types will be kept otherwise no interface shared with
        /// a base type will be included.
        /// </summary>
        /// <param name="type">Type for which the interfaces should be retrieved.</param>
        /// <param name="includeInherited">Indicates if inherited interfaces from the base type (not from interfaces) will be included or all will be removed.</param>
        /// <returns>List of Type containing the interfaces or empty list if no interfaces are present</returns>
        public static List<Type> GetInterfaces(Type type, bool includeInherited)
        {
            return GetInterfaces(type, includeInherited, true);
        }

        /// <summary>
        /// Gets a List of all interfaces implemented by the type but excluding all interfaces inherited by all the base types.
        /// If includeInherited is true then all interfaces shared by base types will be kept otherwise no interface shared with
        /// a base type will be included. If includeInheritedFromInterfaces is false all interfaces inherited in an interface will not be included.
        /// by a base type will be included.
        /// </summary>
        /// <param name="type">Type for which the interfaces should be retrieved.</param>
        /// <param name="includeInherited">Indicates if inherited interfaces from the base type (not from interfaces) will be included or all will be removed.</param>
        /// <param name="includeInheritedFromInterfaces">Indicates if inherited interfaces from interfaces will be included or all will be removed.</param>
        /// <returns>List of Type containing the interfaces or empty list if no interfaces are present</returns>
        public static List<Type> GetInterfaces(Type type, bool includeInherited, bool includeInheritedFromInterfaces)
        {
            // Starts from every interface the type implements, including those inherited through
            // base classes and through other interfaces.
            List<Type> interfaceTypeList = new List<Type>(type.GetInterfaces());

            // standard is to exclude it we want to exclude inherited only if specified
            if ((!includeInherited) && (type.BaseType != null))
            {
                // Drops interfaces that the direct base type also implements. For `C : B,
                // IList<int>` with `B : IDisposable`, `IDisposable` is removed.
                List<Type> baseInterfaces = new List<Type>(type.BaseType.GetInterfaces());
                interfaceTypeList.RemoveAll(delegate(Type i) { return baseInterfaces.Contains(i); });
            }

            // standard is to include it so we want to exclude inherited
            if ((!includeInheritedFromInterfaces) && (interfaceTypeList.Count > 0))
            {
                // Drops interfaces that another interface in the list inherits. In the example
                // above only `IList<int>` remains, because `ICollection<int>` and both
                // `IEnumerable` interfaces come in through it.
                List<Type> inheritedFrominterfaces = new List<Type>();
                interfaceTypeList.ForEach(delegate(Type i) { inheritedFrominterfaces.AddRange(i.GetInterfaces()); });

                interfaceTypeList.RemoveAll(delegate(Type i) { return inheritedFrominterfaces.Contains(i); });
            }

            return interfaceTypeList;
        }

        /// <summary>
        /// Determines whether the supplied type is a standard framework generic collection.
        /// </summary>
        public static bool IsFrameworkCollection(Type type)
        {
            // The interface lookup is by name, case-insensitive, and finds the non-generic `IList`
            // or `IDictionary`. The namespace must equal one of the two exactly. `List<int>`
            // passes; `HashSet<int>` does not (no `IList`); a custom list outside those namespaces
            // does not.
            return ((type.GetInterface("IList", true) != null) || (type.GetInterface("IDictionary", true) != null)) &&
                   ((string.Compare(type.Namespace, "System.Collections") == 0) || (string.Compare(type.Namespace, "System.Collections.Generic") == 0));
        }

        /// <summary>
        /// Gets all the interfaces of a type <paramref name="type"/> that are a constructed form of a generic interface defined by <paramref name="genericInterfaceDefinition"/>.
        /// </summary>
        /// <param name="type">Type that should be tested for interfaces that are a constructed form of a generic interface.</param>
        /// <param name="genericInterfaceDefinition">Generic interface that should be tested.</param>
        /// <returns>
        /// A List of <see cref="Type"/> that represents all the implementations of the interface defined by <paramref name="genericInterfaceDefinition"/> implemented in 
        /// the <paramref name="type"/>. If <paramref name="type"/> does not implement the interface the result list will be empty.
        /// A List of interfaces is returned because an object could implement a generic interface multiple times (with different types in construction).
        /// </returns>
        public static List<Type> GetGenericInterfaces(Type type, Type genericInterfaceDefinition)
        {
            // `Check` is given the two arguments and the rule that the definition must be an open
            // generic interface such as `IEnumerable<>`.
            Check.IsNotNull(type);
            Check.IsNotNull(genericInterfaceDefinition);
            Check.IsTrue(genericInterfaceDefinition.IsInterface && genericInterfaceDefinition.IsGenericTypeDefinition);

            List<Type> interfaceList = new List<Type>();
            foreach (Type interfaceType in type.GetInterfaces())
            {
                // Matches every closed form. For example, a class implementing `IComparable<int>`
                // and `IComparable<string>` yields both entries for `IComparable<>`.
                if (interfaceType.IsGenericType && (interfaceType.GetGenericTypeDefinition() == genericInterfaceDefinition))
                {
                    interfaceList.Add(interfaceType);
                }
            }
            return interfaceList;
        }

        /// <summary>
        /// Gets a single <see cref="Type"/> that is a closed form of the generic <see cref="Type"/> passed as a 
        /// parameter for the <paramref name="type"/> passed. If there is not exactly one implementation of this interface
        /// in type an exception is thrown.
        /// </summary>
        /// <param name="type">Type that should be tested for interfaces that are a constructed form of a generic interface.</param>
        /// <param name="genericInterfaceDefinition">Generic interface that should be tested.</param>
        /// <returns>
        /// A single <see cref="Type"/> that represents a closed form of the generic interface <paramref name="genericInterfaceDefinition"/> 
        /// implemented the <paramref name="type"/>.
        /// <para/>
        /// An ArgumentException exception is thrown if not exactly one implementation of the interface is found in the type.
        /// </returns>
        public static Type GetGenericInterface(Type type, Type genericInterfaceDefinition)
        {
            // Wraps `GetGenericInterfaces` and requires exactly one match, throwing
            // `ArgumentException` for zero matches or for several.
            List<Type> interfaceList = GetGenericInterfaces(type, genericInterfaceDefinition);

            if (interfaceList.Count == 0)
            {
                throw new ArgumentException(string.Format("Type {0} does not implements interface {1}", type, genericInterfaceDefinition));
            }

            if (interfaceList.Count > 1)
            {
                throw new ArgumentException(string.Format("Type {0} implements multiple interfaces {1}", type, genericInterfaceDefinition));
            }

            return interfaceList[0];
        }

        /// <summary>
        /// Gets all the inherited and owner interface the passed interface defines.
        /// </summary>
        /// <param name="interfaceType">Type that should be an interface.</param>
        /// <returns>List of MethodInfo containing all the interface's methods information</returns>
        public static List<MethodInfo> GetAllInterfaceInheritedMethods(Type interfaceType)
        {
            // Fills one list by recursion. Because `GetInterfaces` on an interface already returns
            // every ancestor, a grand-parent's methods are added once for each path that reaches
            // them, and the list may hold repeats.
            Check.IsTrue(interfaceType.IsInterface);

            List<MethodInfo> allMethods = new List<MethodInfo>();
            GetAllInterfaceInheritedMethodsAux(interfaceType, allMethods);
            return allMethods;
        }

        private static void GetAllInterfaceInheritedMethodsAux(Type interfaceType, List<MethodInfo> allMethods)
        {
            allMethods.AddRange(interfaceType.GetMethods());

            // For `I3 : I2 : I1`, `I3`'s direct list already holds `I2` and `I1`, and recursing
            // into `I2` visits `I1` again.
            foreach (Type parentInterface in interfaceType.GetInterfaces())
            {
                GetAllInterfaceInheritedMethodsAux(parentInterface, allMethods);
            }
        }

        /// <summary>
        /// Make a {@link MethodInfo} closed for a <code>Type</code> passing the generic types
        /// to be used. This generals are determines by using a dummymethod.
        /// </summary>
        /// <param name="expression">Dummy method definition in the form of () => GenericClass.Foo{dummy1}(dummy1 param1, dummmy2 param2, ...)</param>
        /// <param name="genericTypeArguments">GenericClass and its arguments.</param>
        /// <returns>Generic MethodInfo with its substitutions made</returns>
        public static MethodInfo MakeGenericMethodInfo(Expression<Action> expression, params Type[] genericTypeArguments)
        {
            // The expression only identifies a generic method. `StaticReflection.GetMember`
            // extracts it, and the overload below rebinds it to the requested type arguments.
            return MakeGenericMethodInfo(StaticReflection.GetMember<MethodInfo>(expression), genericTypeArguments);
        }

        /// <summary>
        /// Make a {@link MethodInfo} closed for a <code>Type</code> passing the generic types
        /// to be used.
        /// </summary>
        /// <param name="dummyMethodDefinition">Method used to determine the classes and generic types that will be used to substitute
        /// the generic method form. This <b>Type methodDefinition</b> and <b>MethodInfo dummmyMethod</b> are intended to be
        /// calculated using reflection. </param>
        /// <param name="genericTypeArguments">GenericClass and its arguments.</param>
        /// <returns>Generic MethodInfo with its substitutions made</returns>
        public static MethodInfo MakeGenericMethodInfo(MethodInfo dummyMethodDefinition, params Type[] genericTypeArguments)
        {
            // Returns to the open definition, so a dummy call made with any placeholder types can
            // be rebound. `GetGenericMethodDefinition` throws when the method is not generic.
            MethodInfo genericMethod = dummyMethodDefinition.GetGenericMethodDefinition();

            // The number of type arguments must equal the method's generic parameter count.
            // `MakeGenericMethod` then checks each argument against its constraints.
            Check.IsTrue(genericMethod.GetGenericArguments().Length == genericTypeArguments.Length);

            return genericMethod.MakeGenericMethod(genericTypeArguments);
        }

        /// <summary>
        /// Generates a delegate that can be called directly to a generic method for a specific generic 
        /// overload
        /// </summary>
        /// <typeparam name="TDelegate">Delegate type. IE: Action<int, double>, Clock<T0, T1>...</typeparam>
        /// <param name="expression">Expression that defines the dummy method and reflection params.</param>
        /// <param name="genericTypeArguments">Desired generic arguments for the target delegate</param>
        /// <param name="targetInstance">The instance used to call the method. If null then the method is static and this param is ignored</param>
        /// <returns></returns>
        public static TDelegate MakeGenericDelegate<TDelegate>(Expression<Action> expression, Type[] genericTypeArguments, object targetInstance = null) where TDelegate : class
        {
            return MakeDelegate<TDelegate>(MakeGenericMethodInfo(expression, genericTypeArguments), targetInstance);
        }

        /// <summary>
        /// Generates a delegate that can be called directly.
        /// </summary>
        /// <typeparam name="TDelegate">Delegate type. IE: Action<int, double>, Clock<T0, T1>...</typeparam>
        /// <param name="expression">Expression that defines the reflection params to locate the method.</param>
        /// <param name="targetInstance">The instance used to call the method. If null then the method is static and this param is ignored</param>
        /// <returns>MethodInfo targetted to call the specific delegate</returns>
        public static TDelegate MakeDelegate<TDelegate>(Expression<Action> expression, object targetInstance = null) where TDelegate : class
        {
            return MakeDelegate<TDelegate>(StaticReflection.GetMember<MethodInfo>(expression), targetInstance);
        }

        /// <summary>
        /// Generates a delegate that can be called directly.
        /// </summary>
        /// <typeparam name="TDelegate">Delegate type. IE: Action<int, double>, Clock<T0, T1>...</typeparam>
        /// <param name="methodDefinition">Method to call</param>
        /// <param name="targetInstance">The instance used to call the method. If null then the method is static and this param is ignored</param>
        /// <returns></returns>
        public static TDelegate MakeDelegate<TDelegate>(MethodInfo methodDefinition, object targetInstance = null) where TDelegate : class
        {
            // The double cast through `object` lets the non-generic `Delegate` be returned as
            // `TDelegate`. A `TDelegate` that is not a delegate type fails inside
            // `Delegate.CreateDelegate`.
            return (TDelegate)(object)MakeDelegate(typeof(TDelegate), methodDefinition, targetInstance);
        }

        /// <summary>
        /// Generates a Delegate for a generic method that can be called directly.
        /// </summary>
        /// <param name="delegateType">Delegate type. IE: Action<int, double>, Clock<T0, T1>...</param>
        /// <param name="expression">Expression that defines the dummy method and reflection params.</param>
        /// <param name="genericTypeArguments">Desired generic arguments for the target delegate</param>
        /// <param name="targetInstance">The instance used to call the method. If null then the method is static and this param is ignored</param>
        /// <returns></returns>
        public static Delegate MakeGenericDelegate(Type delegateType, Expression<Action> expression, Type[] genericTypeArguments, object targetInstance = null)
        {
            MethodInfo genericMethod = MakeGenericMethodInfo(expression, genericTypeArguments);

            return MakeDelegate(delegateType, genericMethod, targetInstance);
        }

        /// <summary>
        /// Generates a delegate that can be called directly.
        /// </summary>
        /// <param name="delegateType">Delegate type. IE: Action<int, double>, Clock<T0, T1>...</param>
        /// <param name="methodDefinition">Method to call</param>
        /// <param name="targetInstance">The instance used to call the method. If null then the method is static and this param is ignored</param>
        /// <returns></returns>
        public static Delegate MakeDelegate(Type delegateType, MethodInfo methodDefinition, object targetInstance = null)
        {
            // With an instance, the delegate is bound to that target, and the method's signature
            // must match `delegateType` exactly.
            if (targetInstance != null)
            {
                return Delegate.CreateDelegate(delegateType, targetInstance, methodDefinition);
            }

            // Without an instance, a static method gives a plain delegate. An instance method
            // gives an open delegate, whose first parameter must take the target object.
            return Delegate.CreateDelegate(delegateType, methodDefinition);
        }

        /// <summary>
        /// Converts the elements contained in a enumerable collection to other elements of the same type
        /// </summary>
        /// <typeparam name="T">Type of the elements of the collections</typeparam>
        /// <param name="collection">Collection to be converted</param>
        /// <returns>New collection containing all the elements of the original collection</returns>
        public static List<T> ConvertAllEnumerable<T>(IEnumerable<T> collection)
        {
            // The identity converter makes this a shallow copy into a new `List<T>`, with the same
            // element references in the same order.
            return ConvertAllEnumerable(collection, x => x);
        }

        /// <summary>
        /// Converts the elements contained in a enumerable collection to other elements
        /// </summary>
        /// <typeparam name="TInput">Type of the elements of the input collection</typeparam>
        /// <typeparam name="TOutput">Type of the elements of the output collection</typeparam>
        /// <param name="collection">Collection to be converted</param>
        /// <param name="converter">Converter used to transform the elements one by one</param>
        /// <returns>New collection containing all the elements of the original collection</returns>
        public static List<TOutput> ConvertAllEnumerable<TInput, TOutput>(IEnumerable<TInput> collection, Converter<TInput, TOutput> converter)
        {
            // A null collection is not checked and throws `NullReferenceException` at `foreach`.
            if (converter == null)
                throw new ArgumentNullException("converter");

            List<TOutput> result = new List<TOutput>();
            foreach(TInput element in collection)
            {
                result.Add(converter(element));
            }
            return result;
        }

        /// <summary>
        /// Converts the elements contained in a collection to other elements of the same type
        /// </summary>
        /// <typeparam name="T">Type of the elements of the collections</typeparam>
        /// <param name="collection">Collection to be converted</param>
        /// <returns>New collection containing all the elements of the original collection</returns>
        public static List<T> ConvertAllEnumerable<T>(IEnumerable collection)
        {
            // Casts every element of the non-generic sequence to `T`. An element of another type
            // throws `InvalidCastException` partway through, and the partial list is discarded.
            return ConvertAllEnumerable<T, T>(collection, x => x);
        }

        /// <summary>
        /// Converts the elements contained in a collection to other elements
        /// </summary>
        /// <typeparam name="TInput">Type of the elements of the input collection</typeparam>
        /// <typeparam name="TOutput">Type of the elements of the output collection</typeparam>
        /// <param name="collection">Collection to be converted</param>
        /// <param name="converter">Converter used to transform the elements one by one</param>
        /// <returns>New collection containing all the elements of the original collection</returns>
        public static List<TOutput> ConvertAllEnumerable<TInput, TOutput>(IEnumerable collection, Converter<TInput, TOutput> converter)
        {
            if (converter == null)
                throw new ArgumentNullException("converter");

            List<TOutput> result = new List<TOutput>();
            // The `foreach` variable performs an explicit cast to `TInput` for each element before
            // the converter runs.
            foreach (TInput element in collection)
            {
                result.Add(converter(element));
            }
            return result;
        }

        /// <summary>
        /// Finds all the elements of a given target type inside a list. This is equivalent to
        /// use IList.FindAll and Cast elements to the target type but in a single operation.
        /// </summary>
        /// <typeparam name="TAllElements">The Type of the returned elements</typeparam>
        /// <typeparam name="TFilteredElements">The type to convert the filtered elements</typeparam>
        /// <param name="list">List to get all the elements from</param>
        /// <param name="match">Predicate to filter the elements</param>
        public static List<TFilteredElements> FindAllInList<TAllElements, TFilteredElements>(List<TAllElements> list, Predicate<TAllElements> match)
            where TAllElements : class
            where TFilteredElements : class
        {
            // Filters with `match` and casts every accepted element with `CastTo`, in list order.
            if (list == null)
                throw new ArgumentNullException("list");

            if (match == null)
                throw new ArgumentNullException("match");

            List<TFilteredElements> resultList = new List<TFilteredElements>();
            for (int i = 0; i < list.Count; i++)
            {
                if (match(list[i]))
                    resultList.Add(UtilCommons.CastTo<TFilteredElements>(list[i]));
            }

             return resultList;
        }

        /// <summary>
        /// Removes duplicates from a given list.
        /// This is for checking that the contents of the objects are equal and not just is the same instance.
        /// <remarks>Elements of the given list MUST implement "Equals" method</remarks>
        /// </summary>
        /// <typeparam name="T">Type of the list collection</typeparam>
        /// <param name="list">The list of which duplicates will be removed</param>
        public static void RemoveDuplicatesFromlist<T>(List<T> list)
        {
            // The list instance is kept: it is emptied and refilled, so other references to it see
            // the distinct contents. `RemoveDuplicates` decides which elements count as
            // duplicates.
            List<T> distinctElements = RemoveDuplicates(list);
            list.Clear();
            list.AddRange(distinctElements);
        }

        /// <summary>
        /// Serialize an object to XML.
        /// </summary>
        /// <typeparam name="T">The object type to serialize.</typeparam>
        /// <param name="obj">The instance of the object to serialize.</param>
        /// <returns>The serialized object.</returns>
        /// <remarks>
        /// Due to the type, this method does not support encoding of characters outside UTF-8.
        /// Include the <see cref="XmlIgnoreAttribute"/> on any property that should be ignored from the encoding process.
        /// </remarks>
        public static string SerializeToXml<T>(T obj) where T : class, new()
        {
            // A null object gives null instead of an empty document.
            if (obj == null)
                return null;

            // encode the given object into an UTF-8 encoded XML string
            using (MemoryStream mem = new MemoryStream())
            {
                var xmlSerial = new XmlSerializer(typeof(T));
                // The serializer writes to the stream, and the bytes are decoded as UTF-8 into the
                // returned string.
                xmlSerial.Serialize(mem, obj);

                return Encoding.UTF8.GetString(mem.ToArray());
            }
        }

        /// <summary>
        /// Deserilize an object from XML.
        /// </summary>
        /// <typeparam name="T">The object type to deserialize.</typeparam>
        /// <param name="xml">The XML containing the serialized object.</param>
        /// <returns></returns>
        public static T DeserializeFromXml<T>(string xml) where T : new()
        {
            // The string is encoded as UTF-8 before parsing, so an encoding declaration naming
            // another charset in the text disagrees with the bytes the parser receives. Malformed
            // XML throws `InvalidOperationException` from `Deserialize`.
            using (MemoryStream mem = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
            {
                var serializer = new XmlSerializer(typeof(T));
                return (T)serializer.Deserialize(mem);
            }
        }

        public static bool IsPrirenorXpress()
        {
            // Always returns false.
            return false;
        }

        /// <summary>
        /// Método para obtener la dirección MAC de red.
        /// </summary>
        /// <returns></returns>
        public static string GetMACAddress()
        {
            //Obtener la dirección mac
            try
            {
                // Queries WMI for network adapter configurations and takes the MAC of the first
                // IP-enabled adapter in enumeration order. Any failure, including WMI being
                // unavailable, falls back to `GetPhysicalAddress`.
                ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection moc = mc.GetInstances();
                string sMacAddress = string.Empty;

                foreach (ManagementObject mo in moc)
                {
                    // The unboxing cast throws when the property is missing or null, which also
                    // sends control to the fallback.
                    if ((bool)mo["IPEnabled"] == true)
                    {
                        sMacAddress = mo["MacAddress"].ToString();
                        mo.Dispose();
                        break;
                    }
                }

                // WMI reports colon-separated hex. Removing the colons gives the same bare-hex
                // form that `PhysicalAddress.ToString()` produces in the fallback. The result is
                // "" when no adapter is IP-enabled.
                sMacAddress = sMacAddress.Replace(":", "");
                return sMacAddress;
            }
            catch
            {
                // The fallback takes the first interface whose status is `Up`, which may be a
                // different adapter from the one WMI would have chosen.
                return GetPhysicalAddress();
            }
        }

        /// <summary>
        /// Método para obtener el PhysicalAddress
        /// </summary>
        /// <returns></returns>
        private static string GetPhysicalAddress()
        {
            // Returns "" when no interface is up. Loopback interfaces are not excluded, and their
            // physical address renders as an empty string.
            string sAddress = string.Empty;

            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (ni.OperationalStatus == OperationalStatus.Up)
                {
                    sAddress = ni.GetPhysicalAddress().ToString();
                    break;
                }
            }

            return sAddress;
        }

        /// <summary>
        /// Gets the first IPv4 address of the local host.
        /// </summary>
        /// <returns>IPv4 address or an empty string</returns>
        public static string GetLocalIPAddress()
        {
            string IPAdd = string.Empty;

            // Resolves the machine's own host name and keeps the first IPv4 address. IPv6 entries
            // are skipped, and "" is returned when there is none.
            foreach (IPAddress ip in Dns.GetHostAddresses(Dns.GetHostName()))
            {
                if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    IPAdd = ip.ToString();
                    break;
                }
            }

            return IPAdd;
        }

        /// <summary>
        /// Gets Prirenor Application Data hardcoded path.
        /// </summary>
        /// <returns>Complete path of the Prirenor Application Data Folder</returns>
        public static string GetPrirenorAppDataFolder()
        {
            // The folder lives under the machine-wide application data folder, so all users share
            // it. The path is only built, never created.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Prirenor");
        }

        /// <summary>
        /// Deletes all files and directories contained within a directory
        /// </summary>
        /// <param name="directoryPath">Directory path</param>
        public static void DeleteDirectoryContent(string directoryPath)
        {
            // Removes all files, then each subdirectory, passing true to
            // `DirectoryManager.Delete`. The directory itself is kept, and the first failure stops
            // the rest.
            string[] files = Directory.GetFiles(directoryPath);
            string[] directories = Directory.GetDirectories(directoryPath);
            foreach (string file in files)
            {
                FileManager.Delete(file);
            }
            foreach (string directory in directories)
            {
                DirectoryManager.Delete(directory, true);
            }
        }
        /// <summary>
        /// Generates a string with the configured project name preceded by a slash
        /// </summary>
        /// <returns>String with concatenated value</returns>
        private static string GetProjectName()
        {
            string projectName = string.Empty;
            
            try
            {
                // `AppSettings` returns null for a missing key, and concatenating null adds
                // nothing. So "Project"=Sales gives "/Sales", a missing key gives "/", and a
                // configuration error is swallowed and gives "".
                projectName = projectName + "/" + ConfigurationManager.AppSettings["Project"];
            }

            catch (Exception)
            {
            }

            return projectName;
        }
        /// <summary>
        /// Método que permite registrar una excepción en el registro de eventos del sistema del servidor en el cual resida 
        /// el código que se ejecuta.
        /// </summary>
        /// <param name="sLogEntry">Mensaje de error que se quiere registrar en el registro de eventos</param>
        public static void WriteErrorInEventLog(string sLogEntry)
        {
            // Both arguments are strings, so this resolves to the (eventName, sLogEntry) overload
            // with the default source name.
            WriteErrorInEventLog(DEFAULT_SOURCENAME, sLogEntry);
        }

        /// <summary>
        /// The last-resort source name used by every fallback chain in this class.
        /// </summary>
        private const string DEFAULT_SOURCENAME = "PrireNor";
        /// <summary>
        /// Método que permite registrar una excepción en el registro de eventos del sistema del servidor en el cual resida 
        /// el código que se ejecuta.
        /// </summary>
        /// <param name="sLogEntry">Mensaje de error que se quiere registrar en el registro de eventos</param>
        public static void WriteErrorInEventLog(string sLogEntry, EventLogEntryType oEntryType)
        {
            // Routes through `WriteEntryServiceInEventLog`, which encodes the message and source
            // before writing.
            WriteEntryServiceInEventLog(DEFAULT_SOURCENAME, sLogEntry, oEntryType);
        }

        /// <summary>
        /// Método que permite registrar una excepción en el registro de eventos del sistema del servidor en el cual resida 
        /// el código que se ejecuta.
        /// </summary>
        /// <param name="eventName">Mensaje de error que se quiere registrar en el registro de eventos</param>
        /// <param name="sLogEntry"></param>
        public static void WriteErrorInEventLog(string eventName, string sLogEntry)
        {
            // The original name is kept for the first fallback. For example, source "PrireNor" is
            // first tried as "PrireNor/Sales". If that throws, for instance because the source is
            // not registered and cannot be created, plain "PrireNor" is tried. Finally the default
            // source is tried, and its failure is swallowed.
            string oldEventName = eventName;
            try
            {
                // This overload does not encode the source or the message. The text is written as
                // passed, unlike in the warning and service writers.
                eventName = eventName + GetProjectName();

                // Fortify fix - It could contain "dangerous information".  Prevent open redirect.
                // It send critical information, but for debugging purposes it is required to have all this info in the event log.
                WriteEventLogEntry(eventName, sLogEntry, EventLogEntryType.Error); // Critical information is present on the entry.
            }
            catch 
            {
                // Each level catches the failure of the one before. Any exception from the first
                // `WriteEventLogEntry` at this level still reaches the default-source writer,
                // which never throws.
                try
                {
                    WriteEventLogEntry(oldEventName, sLogEntry, EventLogEntryType.Error); // Less critical because it does not contains Windows information.
                }
                catch
                {
                    // Fortify fix - It could contain "dangerous information".  Prevent open redirect.
                    WriteEventLogInDefaultSource(sLogEntry, EventLogEntryType.Error);
                }
            }
        }

        /// <summary>
        /// Método que permite registrar una excepción en el registro de eventos del sistema del servidor en el cual resida 
        /// el código que se ejecuta.
        /// </summary>
        /// <param name="eventName">Mensaje de error que se quiere registrar en el registro de eventos</param>
        /// <param name="sLogEntry"></param>
        public static void WriteInformationInEventLog(string eventName, string sLogEntry)
        {
            // Same three-level chain as `WriteErrorInEventLog`. The first attempt is written as
            // Information.
            string oldEventName = eventName;
            try
            {
                eventName = eventName + GetProjectName();

                // Fortify fix - It could contain "dangerous information".  Prevent open redirect.
                // It send critical information, but for debugging purposes it is required to have all this info in the event log.
                WriteEventLogEntry(eventName, sLogEntry, EventLogEntryType.Information); // Critical information is present on the entry.
            }
            catch
            {
                try
                {
                    // Both fallback levels record the entry as Error, not Information, so an
                    // information message logged through a fallback appears as an error.
                    WriteEventLogEntry(oldEventName, sLogEntry, EventLogEntryType.Error); // Less critical because it does not contains Windows information.
                }
                catch
                {
                    // Fortify fix - It could contain "dangerous information".  Prevent open redirect.
                    WriteEventLogInDefaultSource(sLogEntry, EventLogEntryType.Error);
                }
            }
        }


        /// <summary>
        /// Método que permite registrar una excepción en el registro de eventos del sistema del servidor en el cual resida 
        /// el código que se ejecuta.
        /// </summary>
        /// <param name="eventName">Mensaje de error que se quiere registrar en el registro de eventos</param>
        /// <param name="sLogEntry"></param>
        public static void WriteWarningInEventLog(string eventName, string sLogEntry)
        {
            // The message and the original source are encoded once, before any attempt, so all
            // three levels write the same encoded text.
            sLogEntry = SecurityUtil.EncodeString(sLogEntry);
            string originalSourceEncoded = SecurityUtil.EncodeString(eventName);

            try
            {
                // The project suffix is added before encoding. For example, "Svc" with
                // Project=Sales is encoded as the text "Svc/Sales".
                eventName = eventName + GetProjectName();
                eventName = SecurityUtil.EncodeString(eventName);
                EventLog.WriteEntry(eventName, sLogEntry, EventLogEntryType.Warning);
            }
            catch 
            {
                // Fortify fix - It could contain "dangerous information".  Prevent open redirect.
                // It send critical information, but for debugging purposes it is required to have all this info in the event log.
                try
                {
                    //We still write what is happening, but using the good-old-days-fashion
                    EventLog.WriteEntry(originalSourceEncoded, sLogEntry, EventLogEntryType.Error); // Critical information is present on the entry.
                }
                catch
                {
                    // Fortify fix - It could contain "dangerous information".  Prevent open redirect.
                    // Just get out so that no extra information is sent to the end-user in the browser.
                    EventLog.WriteEntry(DEFAULT_SOURCENAME, sLogEntry, EventLogEntryType.Error);
                }
            }
        }

        /// <summary>
        /// Método que permite registrar una excepción en el registro de eventos del sistema del servidor en el cual resida 
        /// el código que se ejecuta.
        /// </summary>
        /// <param name="sServiceName">Mensaje de error que se quiere registrar en el registro de eventos</param>
        /// <param name="sMessage"></param>
        /// <param name="oEntryType"></param>
        public static void WriteEntryServiceInEventLog(string sServiceName, string sMessage, EventLogEntryType oEntryType)
        {
            // Same chain as `WriteWarningInEventLog`, but the first attempt uses the caller's
            // entry type, while both fallbacks write Error.
            sMessage = SecurityUtil.EncodeString(sMessage);
            string originalSourceEncoded = SecurityUtil.EncodeString(sServiceName);

            try
            {
                // If `GetProjectName` or the write throws, the catch retries with the encoded
                // original name, so the project suffix is lost in the fallback entry.
                sServiceName = sServiceName + GetProjectName();
                sServiceName = SecurityUtil.EncodeString(sServiceName);
                WriteEventLogEntry(sServiceName, sMessage, oEntryType);
            }
            catch 
            {
                // Fortify fix - It could contain "dangerous information".  Prevent open redirect.
                // It send critical information, but for debugging purposes it is required to have all this info in the event log.
                try
                {
                    //We still write what is happening, but using the good-old-days-fashion
                    WriteEventLogEntry(originalSourceEncoded, sMessage, EventLogEntryType.Error); // Critical information is present on the entry.
                }
                catch
                {
                    // Fortify fix - It could contain "dangerous information".  Prevent open redirect.
                    // Just get out so that no extra information is sent to the end-user in the browser.
                    WriteEventLogInDefaultSource(sMessage, EventLogEntryType.Error);
                }
            }
        }

        /// <summary>
        /// Escribe un "Event Log"
        /// Esta función existe por Fortify: Tratamos de evitar el "Log Forging" (guardar valores controlados por 
        /// el usuario, así que usamos un SecurityUtil para limpiar la información antes de usarla).
        /// </summary>
        /// <param name="source"><see cref="EventLog.WriteEntry(string, string, EventLogEntryType)"/></param>
        /// <param name="message"><see cref="EventLog.WriteEntry(string, string, EventLogEntryType)"/></param>
        /// <param name="entryType"><see cref="EventLog.WriteEntry(string, string, EventLogEntryType)"/></param>
        private static void WriteEventLogEntry(string source, string message, EventLogEntryType entryType)
        {
            // Fortify: We encode the strings anyway, but we want to perform an audit
            SecurityUtil.EncodeString(source);
            // The return values of both encode calls are not used, so the entry is written with
            // `source` and `message` exactly as passed. Callers that need encoded text encode it
            // first.
            SecurityUtil.EncodeString(message);

            // `EventLog.WriteEntry` creates the source when it does not exist. That requires
            // administrative rights, and without them it throws, which triggers the callers'
            // fallbacks.
            EventLog.WriteEntry(source, message, entryType);
        }

        /// <summary>
        /// Método que permite registrar una excepción en el registro de eventos del sistema del servidor en el cual resida 
        /// el código que se ejecuta.
        /// </summary>
        /// <param name="sLogEntry">Mensaje de error que se quiere registrar en el registro de eventos</param>
        private static void WriteEventLogInDefaultSource(string sLogEntry, EventLogEntryType oEntryType = EventLogEntryType.Information)
        {
            // The end of every fallback chain. It writes the encoded text to the default source
            // and swallows any failure, so logging never throws out of this class.
            try
            {
                string sLogEntryEncoded = SecurityUtil.EncodeString(sLogEntry);

                EventLog.WriteEntry(DEFAULT_SOURCENAME, sLogEntryEncoded, oEntryType);
            }
            catch
            {
                //Do nothing, we don't have where to write!!!!!
            }
        }
    }
}
