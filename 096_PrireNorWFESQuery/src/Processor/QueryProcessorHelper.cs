using System.Collections.Specialized;
using System.Threading;

namespace PrireNor.WFES.Query.Processor
{
    public class QueryProcessorHelper
    {
        /// <summary>
        /// The key is built from every non-empty parameter except "pag", plus the UI culture and
        /// the user id, for example "a=1&amp;h_culture=en-US&amp;h_idUser=7". A null or empty
        /// collection gives "".
        /// </summary>
        public string GetCacheQueryStringKey(NameValueCollection nvKeyValuesList, int userId)
        {
            if (nvKeyValuesList == null)
                return string.Empty;

            string resp = "";

            // Create a unique key with all the parameters sent
            foreach (string key in nvKeyValuesList.Keys)
            {
                // The page number is left out so that every page of a search uses the same cache
                // key.
                if (key.ToLower().Equals("pag"))
                    continue;

                //If the parameter has a value then add it to the list
                if (nvKeyValuesList[key].Length > 0)
                {
                    string value = nvKeyValuesList[key];

                    //Remove double commas at the beginning and ending
                    if (value.StartsWith(","))
                        value = value.Substring(1);
                    if (value.EndsWith(","))
                        value = value.Remove(value.Length - 1, 1);

                    if (value.Length == 0)
                        continue;

                    resp = resp + key + "=" + value + "&";
                }
            }

            //Add culture if it's found and it has a value
            if (resp.Length > 0)
                resp += string.Format("h_culture={0}&", Thread.CurrentThread.CurrentUICulture.Name);

            //Add the IdUser
            //Only when there is some data...
            if (resp.Length > 0 && resp.IndexOf("h_idUser=") == -1)
                resp = resp + "h_idUser=" + userId;
            else if (resp.Length > 0 && resp.EndsWith("&"))
                resp = resp.Remove(resp.Length - 1, 1);

            return resp;
        }
    }
}
