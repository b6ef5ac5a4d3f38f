using Prirenor.Archiving.DateService;
using Prirenor.Archiving.UserDataSource;
using Prirenor.DA;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prirenor.Archiving.Extractors
{
   internal class ExtractionServiceHelper
    {
        /// <summary>
        /// Maps DBNull to null so the JSON holds null instead of a DBNull object.
        /// </summary>
        internal static object SetNullValue(object value)
        {
            if (value == null || value is DBNull)
            {
                return null;
            }

            return value;
        }

        /// <summary>
        /// Example: (DBNull.Value, "TaskA") gives "TaskA". A non-null value, e.g. "Review", is
        /// returned as is.
        /// </summary>
        internal static object SetNullValue(object value, object defaultValue) 
        {
            if (value == null || value is DBNull)
            {
                return defaultValue;
            }

            return value;
        }

        /// <summary>
        /// Long user form with id, name, full name and domain. The id is passed as text.
        /// </summary>
        internal static JObject CreateShortUser(string idUser, string name, string fullName,string domain)
        {
            var user = new JObject(new JProperty("Id", idUser),
                                  new JProperty("Name", name),
                                  new JProperty("FullName", fullName),
                                  new JProperty("Domain", domain));
            return user;
        }

        internal static JObject CreateShortUser(string idUser, string name)
        {
            var user = new JObject(new JProperty("Id", idUser),
                                 new JProperty("Name", name));
            return user;
        }

        /// <summary>
        /// A null or DBNull date gives null. Text is parsed with DateTime.Parse under the current
        /// culture before conversion to the archived format.
        /// </summary>
        internal static string ConvertDate(object dateTime)
        {
            if (dateTime == null || dateTime is DBNull)
            {
                return null;
            }

            DateTime localDateTime = dateTime is DateTime ? (DateTime)dateTime : DateTime.Parse(dateTime.ToString());
            return new DateConverterService().ToArchivedDate(localDateTime);
        }

        private static string IntToString(int id)
        {
            return Convert.ToString(id);
        }

        private static string GuidToString(Guid id)
        {
            return Convert.ToString(id);
        }

        /// <summary>
        /// Convert a list of integers into a string and separate the elements with a coma ','
        /// </summary>
        /// <param name="ids">list of integer</param>
        /// <returns>string</returns>
        internal static string ToStringSeparatedWithCommas(IEnumerable<int> ids)
        {
            // Example: {1, 2, 3} gives "1,2,3". An empty list gives an empty string.
            return ToStringSeparatedWithCommas(new List<int>(ids));
        }

        /// <summary>
        /// Convert a list of integers into a string and separate the elements with a coma ','
        /// </summary>
        /// <param name="ids">list of integer</param>
        /// <returns></returns>
        internal static string ToStringSeparatedWithCommas(List<int> ids)
        {
            List<string> idsString = ids.ConvertAll<string>(IntToString);
            return string.Join(",", idsString.ToArray());
        }

        /// <summary>
        /// Convert a list of GUIDs into a string and separate the elements with a coma ','
        /// </summary>
        /// <param name="ids">list of GUIDs</param>
        /// <returns>string</returns>
        internal static string ToStringSeparatedWithCommas(IEnumerable<Guid> ids)
        {
            return ToStringSeparatedWithCommas(new List<Guid>(ids));
        }

        /// <summary>
        /// Convert a list of GUIDs into a string and separate the elements with a coma ','
        /// </summary>
        /// <param name="ids">list of GUIDs</param>
        /// <returns>string</returns>
        internal static string ToStringSeparatedWithCommas(List<Guid> ids)
        {
            // Each Guid uses the default hyphenated format, e.g.
            // "xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx".
            List<string> idsString = ids.ConvertAll<string>(GuidToString);
            return string.Join(",", idsString.ToArray());
        }

        /// <summary>
        /// Convert a list of CaseInfo into a string and separate the elements with a coma ','
        /// </summary>
        /// <param name="ids">list of CaseInfo</param>
        /// <returns>string</returns>
        internal static string ToIntStringSeparatedWithCommas(IEnumerable<CaseInfo> ids)
        {
            return ToIntStringSeparatedWithCommas(new List<CaseInfo>(ids));
        }

        /// <summary>
        /// Convert a list of CaseInfo into a string and separate the elements with a coma ','
        /// </summary>
        /// <param name="ids">list of CaseInfo</param>
        /// <returns></returns>
        internal static string ToIntStringSeparatedWithCommas(List<CaseInfo> ids)
        {
            // Only the numeric Id of each case is used. The Guid is ignored.
            List<string> idsString = ids.ConvertAll<string>(id => id.Id.ToString());
            return string.Join(",", idsString.ToArray());
        }

        internal static int GetIdCase(IDataProvider provider, Guid id)
        {
            // The Guid is embedded in the SQL text with its default hyphenated format, inside
            // quotes.
            var  queryCaseInformationCurrentUser = string.Format("SELECT idCase FROM WFCASECL where CaseGuid  = '{0}'", id);
            return Convert.ToInt32(provider.RunQueryScalar(queryCaseInformationCurrentUser));
        }
    }
}
