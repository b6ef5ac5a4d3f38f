/*
 * Builds a new workflow case from a stored asynchronous request. The request's byte payload is
 * decoded as UTF-8 JSON: an array of entries, each giving an xpath, a value, a data type, an
 * optional control type and the user's domain and name. Each entry is turned into a typed value
 * keyed by xpath. Grid and upload values become lists of row tables, and images become a file name
 * plus bytes. The resulting table and the resolved user credential are passed to the workflow
 * manager to create the process instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using PrireNor.Authentication;
using PrireNor.Authentication.Service;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.JSON;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.WFE
{
    class CAsynchCasesCreator : IAsynchExecution
    {
        #region Constructors

        public CAsynchCasesCreator()
        {

        }
        #endregion Constructors


        public void execute(CAsynchExecution asynchVO, CProcess process, ExecutionContext context)
        {
            // Both nullable ids must be set. Reading .Value on a null id throws
            // InvalidOperationException before any parsing happens.
            int wfClassId = asynchVO.IdWfClass.Value;
            int workflowId = asynchVO.IdWorkflow.Value;

            var data = GetData(asynchVO.CreationContext); 
            Hashtable caseData = data.Item1; 
            string userNameAndDomain = data.Item2; 

            // caseData can be null here when the payload was empty or produced no entries.
            CWorkflowManager.WfManager.createProcessInstance(GetCredential(userNameAndDomain), wfClassId, caseData, workflowId, true);
        }

        private static CCredential GetCredential(string userNameAndDomain)
        { 
            // When the payload named no user, a fixed default account name is used. The result is
            // cast with "as", so it is null if the service returns some other type.
            if(string.IsNullOrEmpty(userNameAndDomain))
            {
                userNameAndDomain = "domain\\admon"; 
            }
            var credential = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.LoadCredential(userNameAndDomain) as CCredential;
            return credential; 
        }

        private Tuple<Hashtable,string> GetData(byte[] awCaseCreationContext)
        {
            Hashtable caseData = null;
            string userNameAndDomain = null; 

            // The payload must not be null, because Count() on a null array throws
            // ArgumentNullException. An empty payload gives a null table and a null user.
            if (awCaseCreationContext.Count() > 0)
            {
                string caseDataText = Encoding.UTF8.GetString(awCaseCreationContext);
                var parsedCaseData = ParseCaseData(caseDataText); 
                var parsedData = parsedCaseData.Item1; 
                userNameAndDomain = parsedCaseData.Item2; 

                // The entries are copied into a Hashtable only when at least one was parsed. An
                // empty array still yields null rather than an empty table.
                if (parsedData != null && parsedData.Count > 0)
                {
                    caseData = new Hashtable();
                    foreach (string xpath in parsedData.Keys)
                    {
                        object data = parsedData[xpath];
                        caseData.Add(xpath, data);
                    }
                }
            } 
            return new Tuple<Hashtable, string>(caseData, userNameAndDomain);
        }


        private Tuple<Dictionary<string, object>,string> ParseCaseData(string caseDataText)
        {
            string userNameAndDomain = null; 
            var caseData = new Dictionary<string, object>();
            
            var jsonData = new JSONArray(caseDataText);

            for (int i = 0; i < jsonData.length(); i++)
            {
                JSONObject info = (JSONObject)jsonData.get(i);

                // Get data
                string xpath = info.getString("xpath");
                string sValue = info.getString("value");
                string domain = info.getString("domain");
                string user = info.getString("user");
                userNameAndDomain = string.IsNullOrEmpty(domain) || string.IsNullOrEmpty(user)? null : string.Format(@"{0}\{1}", domain, user);
                string sDataType = info.getString("DataType");
                string sXpathType = info.has("type")? info.getString("type") : "";
                object obj = null;

                // The value is itself a JSON grid. Its key gets a "[]" suffix, so xpath "a/b" is
                // stored as "a/b[]".
                if (sXpathType.Equals("grid") || sXpathType.Equals("upload"))
                {
                    obj = ProcessDataControls(sValue);
                    xpath += "[]";
                    caseData.Add(xpath, obj);
                }
                else if (sXpathType.Equals("image"))
                {
                    // Adds two keys, xpath + ".fileName" and xpath + ".data", instead of the plain
                    // xpath.
                    ProcessDataControls(xpath, sValue, ref caseData);
                }
                else
                {
                    // An empty or missing DataType falls back to the enum's default value.
                    // Otherwise the text must name a member or give its number.
                    EDataType dataType = (sDataType == null || sDataType == "") ? default(EDataType) : ObjectToEnum<EDataType>(sDataType);
                    obj = FormatValue(sValue, dataType);
                    // Only string results are URI-unescaped, so "a%20b" becomes "a b". Typed
                    // values are left as they are.
                    if (obj is string)
                    {
                        // Parse string
                        obj = System.Uri.UnescapeDataString((string)obj);
                    }
                    // Dictionary.Add throws ArgumentException on a repeated xpath, which aborts
                    // the whole parse.
                    caseData.Add(xpath, obj);
                }
            }

            return new Tuple<Dictionary<string,object>,string>(caseData, userNameAndDomain);
        }

        #region "Data conversion"

        /// <summary>
        /// Covert string to global object type
        /// </summary>
        /// <param name="sValue"></param>
        /// <param name="eDataType"></param>
        /// <returns></returns>
        private object FormatValue(string sValue, EDataType eDataType)
        {
            object objData = null;

            switch (eDataType)
            {
                case (EDataType.Decimal):
                    // Gives a double parsed with the invariant culture, so "1.5" reads as 1.5 on
                    // any server. An empty value gives 0.0, not DBNull.
                    objData = !UtilCommons.IsEmpty(sValue) ? Convert.ToDouble(sValue, CultureInfo.InvariantCulture) : 0;
                    break;
                case (EDataType.Money):
                case (EDataType.Float):
                case (EDataType.Numeric):
                    if (!UtilCommons.IsEmpty(sValue))
                    {
                        // These three types all become decimal. An empty value becomes DBNull.
                        objData = Convert.ToDecimal(sValue, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        objData = DBNull.Value;
                    }
                    break;
                case (EDataType.Boolean):
                    if (!UtilCommons.IsEmpty(sValue))
                    {
                        // Booleans are stored as integers: "True" gives 1 and "False" gives 0.
                        objData = Convert.ToBoolean(sValue) ? 1 : 0;
                    }
                    else
                    {
                        objData = DBNull.Value;
                    }

                    break;
                case (EDataType.Int):
                    if (!UtilCommons.IsEmpty(sValue))
                    {
                        objData = Convert.ToInt32(sValue);
                    }
                    else
                    {
                        objData = DBNull.Value;
                    }
                    break;
                case (EDataType.DateTime):
                    if (!UtilCommons.IsEmpty(sValue))
                    {
                        // Parsed with the invariant culture, so the server's locale does not
                        // change how the text is read.
                        objData = DateTime.Parse(sValue, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        objData = DBNull.Value;
                    }
                    break;
                case (EDataType.Image):
                    if (!UtilCommons.IsEmpty(sValue))
                    {
                        // Base64 text becomes an sbyte array. Text that is not valid base64 gives
                        // null rather than DBNull.
                        objData = this.SbytefromString64(sValue);
                    }
                    else
                    {
                        objData = DBNull.Value;
                    }
                    break;
                default:
                    objData = sValue;
                    break;
            }

            return objData;
        }

        /// <summary>
        /// Object to enu value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="o"></param>
        /// <returns></returns>
        private T ObjectToEnum<T>(string o)
        {
            // Enum.Parse accepts a member name or a numeric string. It throws on empty or unknown
            // text.
            return (T)Enum.Parse(typeof(T), o);
        }

        /// <summary>
        /// Converts string to sbyte[]
        /// </summary>
        /// <param name="dataBase64String">String representing the byte array</param>
        /// <returns>Byte arraysent in hash table</returns>
        private sbyte[] SbytefromString64(string dataBase64String)
        {
            try
            {
                // Any failure in decoding or converting is caught, and null is returned.
                return UtilCommons.ArrayConvertToSByte(Convert.FromBase64String(dataBase64String));
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Process data controls and add them to a caseData list
        /// </summary>
        /// <param name="xpath">xpath</param>
        /// <param name="dataControls">image data</param>
        /// <param name="caseData">Place where the information will be added</param>
        private void ProcessDataControls(string xpath, string dataControls, ref Dictionary<string, object> caseData)
        {
            // The file name is always "image.png", whatever the data holds.
            caseData.Add(xpath + ".fileName", "image.png");
            caseData.Add(xpath + ".data", FormatValue(dataControls, ObjectToEnum<EDataType>("19")));
        }

        /// <summary>
        /// Process grid data controls and conver them into a list of rows with values
        /// </summary>
        /// <param name="dataControls">Grid data</param>
        /// <returns>A list with the information parsed</returns>
        private List<Hashtable> ProcessDataControls(string dataControls)
        {
            List<Hashtable> gridList = new List<Hashtable>();
            Hashtable grid = null;

            // Expects an array of rows, where each row is an array of {xpath, value, DataType}
            // objects. For example, [[a,b],[a,b]] gives two tables with keys a and b.
            var jsonData = new JSONArray(dataControls);

            for (int i = 0; i < jsonData.length(); i++)
            {
                JSONArray jsonRow = (JSONArray)jsonData.get(i);
                grid = new Hashtable();
                for(int j = 0; j < jsonRow.length(); j++)
                {
                    JSONObject row = (JSONObject)jsonRow.get(j);
                    // DataType is required here, because empty text makes Enum.Parse throw. A
                    // repeated xpath within one row makes Hashtable.Add throw.
                    grid.Add(row.getString("xpath"), FormatValue(row.getString("value"), ObjectToEnum<EDataType>(row.getString("DataType"))));
                }

                gridList.Add(grid);
            }

            return gridList;
        }
        #endregion "Data conversion"



    }
}
