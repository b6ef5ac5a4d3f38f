/*
 * Expands a stored parameter list. When the request has a BAParameterList key, its number is
 * looked up through CReturnURLDA. The stored query is merged with the other request values and
 * parsed into a new collection, and this repeats while the result still carries that key.
 */
using System;
using System.Collections.Specialized;

using System.Web;


using PrireNor.Render.Util.DA;

namespace PrireNor.Render.Util
{
	/// <summary>
	/// Resolves stored return URL parameter lists.
	/// </summary>
	public class CReturnURL
	{
		public CReturnURL()
		{

		}
		/// <summary>
		/// Resolve the parameter list and query parameters
		/// </summary>
		/// <param name="request">query parameters</param>
		/// <param name="ResolvedQueryString">The resolved query string</param>
		/// <returns>NameValue collection with the parameters</returns>
        public NameValueCollection ResolveParameterList(NameValueCollection request, ref string ResolvedQueryString)
		{
			// Without the key, the incoming collection itself is returned and ResolvedQueryString
			// is left untouched.
			NameValueCollection returnValue = request;
            bool blnFound = false;

            foreach (object key in returnValue)
            {
                if ((string)key == "BAParameterList")
                {
                    blnFound = true;
                    break;
                }
            }

            if (blnFound)
			{
				CReturnURLDA returnURLDA = new CReturnURLDA();
				// Only the first value of the key is used, and it must convert to an int; the
				// stored text is URL-decoded.
				String sReturnURLPath = HttpUtility.UrlDecode(returnURLDA.GetReturnURL(Convert.ToInt32(returnValue.GetValues("BAParameterList")[0])));
				
				bool queryStartsWithDot = sReturnURLPath.StartsWith("?");
				if(queryStartsWithDot)
				{
					sReturnURLPath = sReturnURLPath.Remove(0,1);
				}

                // Other request keys are appended with their first value only; for example, stored
                // "a=1" plus page=2 gives "a=1&page=2".
                foreach (string key in returnValue)
                {
                    if (key != "BAParameterList")
                    {
                        sReturnURLPath += "&" + key + "=" + returnValue.GetValues(key)[0].ToString();
                    }
                }
				ResolvedQueryString = (queryStartsWithDot?"?":"")+sReturnURLPath;
				returnValue = new NameValueCollection();
				string[] queryParams = sReturnURLPath.Split(new char[]{'&'});
				foreach(string param in queryParams)
				{
					int pos = param.IndexOf("=");
					string key = param.Substring(0, pos);
					// A segment ending in "=" gets an empty value; every segment is expected to
					// contain "=".
					string val = param.Length>(pos+1)?param.Substring(pos+1):"";
					returnValue.Add(key, val);
				}
                blnFound = false;
                foreach (object key in returnValue)
                {
                    if ((string)key == "BAParameterList")
                    {
                        blnFound = true;
                        break;
                    }
                }
                if (blnFound)
                {
                    returnValue = ResolveParameterList(returnValue, ref ResolvedQueryString);
                }
			}
            return returnValue;
		}
	}
}
