using System;
using System.Data;
using System.Text;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Globalization;

using PrireNor.Defs;

namespace PrireNor.Render.Util
{
	/// <summary>
	/// Summary description for aspUtils.
	/// </summary>
	public class CASP
	{

		// Constants for classic ASP VarType Function
		private const int vbEmpty = 0;
		private const int vbNull = 1;
		private const int vbInteger = 2;
		private const int vbLong = 3;
		private const int vbSingle = 4;
		private const int vbDouble = 5;
		private const int vbCurrency = 6;
		private const int vbDate = 7;
		private const int vbString = 8;
		private const int vbObject = 9;
		private const int vbError = 10;
		private const int vbBoolean = 11;
		private const int vbVariant = 12;
		private const int vbDataObject = 13;
		private const int vbDecimal = 14;
		private const int vbByte = 17;
		/// <summary>
		/// ReadQF switches on these codes. Codes without a case fall through to the string branch.
		/// </summary>
		private const int vbArray = 8192;
		private const int vbGuid = 18;

		private PrireNor.Defs.ISite m_PageContext;

		/// <summary>
		/// Constructor function for object CASP
		/// </summary>
		public CASP(PrireNor.Defs.ISite PageContext) 
		{
			m_PageContext = PageContext;
		}


		/// <summary>
		/// Reads a query form key and returns the proper formatted date
		/// </summary>
		/// <param name="sKey">The Query Form key</param>
		/// <param name="iType"></param>
		/// <param name="vDefault"></param>
		/// <returns>The proper formatted object</returns>
		public object ReadQF(string sKey, int iType, object vDefault)
		{
			// An empty alt key means no fallback lookup.
			return this.ReadQF(sKey,iType,vDefault,"");
		}


		/// <summary>
		/// Reads the query Form key or the alt key
		/// </summary>
		/// <param name="sKey">The Query Form key</param>
		/// <param name="iType"></param>
		/// <param name="vDefault"></param>
		/// <param name="sAltKey">Alt key</param>
		/// <returns>The proper formatted object</returns>
		public object ReadQF(string sKey, int iType, object vDefault, string sAltKey)
		{
			// An empty value, and any exception during lookup or conversion, returns vDefault.
			// Integer and Guid keep only the first comma piece, so "12,5" reads as 12. Long does
			// not split, so "12,5" returns vDefault. Single and Double both return a double.
			try
			{
				object oResult = (object)m_PageContext.Request[sKey];

				// The alt key is read only when the main key is missing or empty.
				if(Convert.ToString(oResult).Length == 0 && sAltKey.Length > 0)
				{
					// If not found the desired key, search for the altKey
					oResult = (object)m_PageContext.Request[sAltKey];
				}

				if(Convert.ToString(oResult).Length > 0)
				{
					switch (iType) 
					{ 
						case vbInteger: 
							// Firstly, must return as a string, because can exists keyvalues with composite keys, separated by commas
							// Check if the string has commas
							string [] arrKeys = oResult.ToString().Split(',');
							return Convert.ToInt32(arrKeys[0]);
						case vbLong: 
							return Convert.ToInt64(oResult); 
						case vbGuid: 
							string[] arrGuidKeys = oResult.ToString().Split(',');							
							Guid tryGuid;
							if(Guid.TryParse(arrGuidKeys[0], out tryGuid))
							    return new Guid(arrGuidKeys[0]);
						    return vDefault ?? Guid.Empty;
						case vbSingle: 
						case vbDouble: 
						return Convert.ToDouble(oResult); 
						case vbDate: 
							// Parsed with the UI culture's date format, not the formatting
							// culture's.
							return Convert.ToDateTime(oResult, CultureInfo.CurrentUICulture.DateTimeFormat); 
						case vbArray: 
							// Return tht ke joined by commas
							return oResult.ToString().Split(','); 
						default: 
							return oResult.ToString(); 
					} 
				}
				else
					return vDefault;
			}
			catch (Exception)
			{
				return vDefault; 
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="sKey"></param>
		/// <returns></returns>
		public int ReadQFInt(string sKey)
		{
			return this.ReadQFInt(sKey,0);
		}

		public long ReadQFLong(string sKey)
		{
			return this.ReadQFLong(sKey,0);
		}
		public Guid ReadQFGuid(string sKey)
		{
			return this.ReadQFGuid(sKey,Guid.Empty);
		}
		public ArrayList ReadQFIntArr(string sKey)
		{
			// Entries stay strings. Returns null when the key is missing or empty.
			object arrResult = this.ReadQF(sKey,vbArray,null);
			if(arrResult == null)
				return null;
			
			return new ArrayList((Array)arrResult);
		}
		public List<int> ReadQFIntList(string sKey)
		{
			object arrResult = this.ReadQF(sKey,vbArray,null);
			if(arrResult == null)
				return null;
			List<int> oReturn = new List<int>();
			Array arrAux = (Array)arrResult;
			for (int i = 0; i < arrAux.Length; i++)
				oReturn.Add(Convert.ToInt32(arrAux.GetValue(i)));
			return oReturn;
		}

		public int ReadQFInt(string sKey, int vDefault)
		{
			return Convert.ToInt32(this.ReadQF(sKey, vbInteger, vDefault));
		}

		public long ReadQFLong(string sKey, int vDefault)
		{
			return Convert.ToInt64(this.ReadQF(sKey, vbLong, vDefault));
		}
		public Guid ReadQFGuid(string sKey, Guid vDefault)
		{
			// Both branches of ReadQF give a Guid or vDefault here, and the string round trip
			// returns it as a Guid.
			return new Guid(this.ReadQF(sKey, vbGuid, vDefault).ToString());
		}

		public int ReadQFInt(string sKey, int vDefault, string sAltKey)
		{
			return Convert.ToInt32(this.ReadQF(sKey, vbInteger, vDefault, sAltKey));
		}
		public long ReadQFLong(string sKey, int vDefault, string sAltKey)
		{
			return Convert.ToInt64(this.ReadQF(sKey, vbLong, vDefault, sAltKey));
		}
		public string ReadQFString(string sKey)
		{
			// Never null when the key is missing, because the default is "".
			return this.ReadQF(sKey, vbString, "").ToString();
		}

		public string ReadQFString(string sKey, string sDefault)
		{
			return this.ReadQF(sKey, vbString, sDefault).ToString();
		}

		public string ReadQFString(string sKey, string vDefault, string sAltKey)
		{
			return this.ReadQF(sKey, vbString, vDefault, sAltKey).ToString();
		}

		/// <summary>
		/// Gets a date from a query string
		/// </summary>
		/// <param name="sKey">The key to be finded</param>
		/// <param name="dDefault">An default value if empty</param>
		/// <returns>An DateTime object</returns>
		public DateTime ReadQFDate(string sKey, DateTime dDefault)
		{
			return (DateTime)this.ReadQF(sKey, vbDate, dDefault);
		}

		/// <summary>
		/// Gets a cookie read request
		/// </summary>
		/// <param name="sName1">Cookie name to search</param>
		/// <param name="sName2">A form inside the cookie to search</param>
		/// <param name="vDefault">Default value (when cookie or cookie's form not found</param>
		/// <returns></returns>
		public object ReadCookie(string sName1, string sName2, object vDefault)
		{
			// If null set to empty
			if (m_PageContext.Request.Cookies[sName1] == null || Convert.ToString(m_PageContext.Request.Cookies[sName1][sName2]).Trim() == "")
				return vDefault;
			else
				return Convert.ToString(m_PageContext.Request.Cookies[sName1][sName2]).Trim();
		}

		/// <summary>
		/// Sets a cookie
		/// </summary>
		/// <param name="sName1">Cookie name to search</param>
		/// <param name="sName2">A form inside the cookie to search</param>
		/// <param name="vVal">The value to be inserted</param>
		public void SetCookie(string sName1, string sName2, object vVal)
		{
			// vVal must not be null, since ToString is called on it.
			m_PageContext.Response.Cookies[sName1][sName2] = vVal.ToString();
		}

		/// <summary>
		/// Adds a cero element at left if number is less than 10
		/// </summary>
		/// <param name="iNum">Number to converts to two digits</param>
		/// <returns>The string converted to two digits numbers</returns>
		public string Digit(int iNum)
		{
			// ConvertToTwoStringDigit 
			if (iNum < 10) 
				return "0" + iNum.ToString(); 
			else
				return iNum.ToString(); 
		}

		/// <summary>
		/// Formats a date according to the given period (1 = year, 2 = month/year, 3 = month/day/year)
		/// </summary>
		/// <param name="dDate">Date to format</param>
		/// <param name="iPeriod">Period type</param>
		/// <returns>The formatted period, or an empty string for an unknown period</returns>
		public string ToPeriod(DateTime dDate, int iPeriod)
		{
			// Month comes first and month and day are padded to two digits. No culture is applied.
			switch (iPeriod)
			{
				case 1:
					return dDate.Year.ToString();
				case 2:
					return Digit(dDate.Month) + "/" + dDate.Year.ToString();
				case 3:
					return Digit(dDate.Month) + "/" + Digit(dDate.Day) + "/" + dDate.Year.ToString();
				default:
					return "";
			}
		}

		/// <summary>
		/// Filters the recived object
		/// </summary>
		/// <param name="vCheck">Variant to be filtered</param>
		/// <returns>Returns a boolean indicationg if the object contains a value</returns>
		public bool HasValue(object vCheck)
		{
			// False for null, for values CHTML.IsDBNull accepts, and for empty text. Whitespace
			// counts as a value.
			if(vCheck == null)
				return false;
			else
				if(!CHTML.IsDBNull(vCheck) && vCheck.ToString().Length > 0)
					return true;
				else
					return false;
		}

		/// <summary>
		/// to test if the recived string is a hard-code 'null'
		/// </summary>
		/// <param name="sInput">Input string to verify</param>
		/// <returns>Returns a empty string if no value passed</returns>
		public string CleanString(string sInput)
		{
			if(this.HasValue(sInput))
				return sInput;
			else
				return "";
		}

		public string BuildQueryString(Hashtable htValues)
		{
			return BuildQueryString(htValues, "");
		}
		/// <summary>
		/// Builds a query string with the query string send with hashtable values and converts into a http get request
		///without the sended tags to exclude
		/// </summary>
		/// <param name="htValues">Hastable values</param>
        /// <param name="sKeysToExclude">Query form keys (tags) to exclude in the result</param>
		/// <returns>A string representing a query form</returns>
		public string BuildQueryString(Hashtable htValues, string sKeysToExclude)
		{
			// Starts from the query string when it has any key, else from the form. Request keys
			// that appear in htValues, compared case-insensitively, give way to the table's entry.
			// A null table value therefore removes the key entirely. Empty values, keys containing
			// VIEWSTATE (case-sensitive) and excluded keys are dropped. Example: request
			// "?a=1&b=2", htValues {b:3} and exclusion "a" give "?b=3".
			StringBuilder sQuery = new StringBuilder();
            
			NameValueCollection nvCollection;
			if (m_PageContext.Request.QueryString.Count > 0)
				nvCollection = m_PageContext.Request.QueryString;
			else
				nvCollection = m_PageContext.Request.Form;

			string[] sKeysArray =  sKeysToExclude.Split(',');
			
			Hashtable htAux = new Hashtable();
			foreach(DictionaryEntry item in htValues)
			{
				if(item.Value != null)
					htAux[item.Key.ToString().ToUpper()] = item.Value.ToString();
				else
					htAux[item.Key.ToString().ToUpper()] = string.Empty; 
			}

			// for each key in the http get request 
			sQuery = new StringBuilder((nvCollection.Count + htValues.Count) * 10);
            for(int i=0;i<nvCollection.Count;i++){
				// A query item without '=' has a null key in NameValueCollection.
				if(nvCollection.Keys[i] != null && 
					 !htAux.ContainsKey(nvCollection.Keys[i].ToUpper()) && 
					 nvCollection[i] != null && nvCollection[i].ToString().Length > 0 
					 && nvCollection.Keys[i].ToString().IndexOf("VIEWSTATE") < 0)
				{
					bool bExclude = false;
					foreach (string sToExclude in sKeysArray)
						if (nvCollection.Keys[i].ToString().ToUpper() == sToExclude.ToUpper())
						{
							bExclude = true;
							break;
						}

					if (!bExclude)
					{
						sQuery.Append( sQuery.Length == 0 ? "?" : "&");
						sQuery.Append(nvCollection.Keys[i]);
						sQuery.Append("=");
						sQuery.Append(m_PageContext.Server.UrlEncode(nvCollection[i]));
					}
				}
			}
            
			foreach(DictionaryEntry item in htValues)
			{
				if(item.Value != null)
				{
					bool bExclude = false;
					foreach (string sToExclude in sKeysArray)
						if (item.Key.ToString().ToUpper() == sToExclude.ToUpper())
						{
							bExclude = true;
							break;
						}

					if (!bExclude)
					{
						sQuery.Append( sQuery.Length == 0 ? "?" : "&");
						sQuery.Append(item.Key);
						sQuery.Append("=");
						sQuery.Append(m_PageContext.Server.UrlEncode(item.Value.ToString()));
					}
				}
			}

			return sQuery.ToString();
		}


		/// <summary>
		/// This procedure builds a query string from a Collection with key and values
		/// </summary>
		/// <param name="KeyValuesList">Collection with key and values</param>
		/// <returns>A query string representing the Collection</returns>
		public string BuildQueryStringFromCollection(System.Collections.Specialized.NameValueCollection KeyValuesList)
		{
			// Defines a builder object
			StringBuilder strQuery = new StringBuilder(KeyValuesList.Count * 10);
			//recorre los keys de la solicitud para crearlos recursivamente en la cadena resultante
			for(int i=0;i<KeyValuesList.Count;i++)
				if(KeyValuesList[i]!=null && 
					KeyValuesList[i].ToString().Length>0 && 
					KeyValuesList.Keys[i].ToString().IndexOf("VIEWSTATE")<0)
				{
					// Values joined by commas become repeated pairs: "id" holding "1,2" gives
					// "?id=1&id=2". A literal comma inside a value splits it as well.
					string[] arrKeys = KeyValuesList[i].Split(',');
					foreach (string sKey in arrKeys)
					{
						strQuery.Append((strQuery.Length == 0) ?"?":"&");
						strQuery.Append(KeyValuesList.Keys[i]);
						strQuery.Append("=");
						strQuery.Append(m_PageContext.Server.UrlEncode(sKey));
					}
				}

			// return the built string
			return strQuery.ToString();
		}

		/// <summary>
		/// Removes url encoded query string
		/// </summary>
		/// <param name="sURL">URL</param>
		/// <returns>STring</returns>
		public string CleanURLQueryString(string sURL)
		{
			// Drops parameters whose '=' is the last character, and empty segments. A parameter
			// without '=' is kept. "p.aspx?a=&b=2&c" gives "p.aspx?b=2&c", and "p.aspx?a=" gives
			// "p.aspx?". A null URL, or one without '?', is returned unchanged.
			string sReturn = string.Empty;
			if (sURL == null || sURL.IndexOf('?') < 0)
				return sURL;

			foreach (string param in sURL.Substring(sURL.IndexOf('?')+1).Split('&'))
			{
				if (param.IndexOf("=") < param.Length - 1)
				{
					if (sReturn.Length > 0)
						sReturn += "&";
					sReturn += param;
				}
			}
			return sURL.Substring(0, sURL.IndexOf('?') + 1) + sReturn;
		}

	}
}
