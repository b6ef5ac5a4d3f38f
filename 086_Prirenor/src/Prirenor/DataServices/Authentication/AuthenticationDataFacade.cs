/*
 * Reads every row of the AUTHOPTION table through a data provider created by CDatabaseFactory and
 * turns the rows into a Hashtable keyed by option name. LoadAuthenticationOptions calls the
 * private GetAuthenticationOptions query, then converts each optionValue according to its
 * optionType. BOOLEAN values become bool, INT and COMBO become int, and STRING and TEXTAREA become
 * string. Rows with an empty optionType are converted straight to int. Nothing is cached, so each
 * call runs the query again.
 */
using System;
using System.Data;
using System.Collections;
using Vision.DA;
using Vision.Persistence;
using Vision.Defs;
using Vision.Settings;
using Prirenor.UtilCommon;

namespace PrireNor.DataServices.Authentication
{
    /// <summary>
    /// Provides data methods to manage Authentication data
    /// </summary>
    public sealed class AuthenticationDataFacade : BaseDataFacade
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="persistenceManager">Persistence manager to use</param>
        internal AuthenticationDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
            : base(persistenceManager, parentDataContext)
        {

        }

        /// <summary>
        /// Returns the current authentication options
        /// </summary>
        /// <returns>Authentication options for the current app</returns>
        private DataTable GetAuthenticationOptions()
        {
            //Get database connection
            IDataProvider objConnection = CDatabaseFactory.getDatabaseFactory().createDataProvider();

            //Query
            String strQuery = "SELECT idAuthOption,name,optionValue,optionType,comboOptions,authenticationType,guidAuthOption,dplyAuthOption FROM AUTHOPTION ";

            // The query has no WHERE clause, so every option row comes back, and only the first
            // table of the result is used.
            return objConnection.RunQuery(strQuery, "RESULT").Tables[0];
        }

        public Hashtable LoadAuthenticationOptions()
        {

            Hashtable data = new Hashtable();

            DataTable table = GetAuthenticationOptions();

            for (int i = 0, count = table.Rows.Count; i < count; i++)
            {

                DataRow row = table.Rows[i];
                Object value = null;
                // Hashtable.Add throws an ArgumentException if two rows share the same name.
                string key = row["name"].ToString();

                // When optionType is empty, the else branch below converts optionValue directly to
                // int.
                if (!Prirenor.UtilCommon.UtilCommons.IsEmpty(row["optionType"]))
                {
                    int opType = Convert.ToInt32(row["optionType"]);

                    // An optionType outside 1–5 matches no case, so the option is stored with a
                    // null value.
                    switch ((EAuthenticationOptionType)opType)
                    {
                        case EAuthenticationOptionType.BOOLEAN:
                            value = Convert.ToBoolean(row["optionValue"]);
                            break;
                        case EAuthenticationOptionType.INT:
                        case EAuthenticationOptionType.COMBO:

                            if (row["optionValue"] != null)
                            {
                                // A DBNull cell is not null but prints as an empty string, so both
                                // DBNull and "" fall back to 1.
                                if (!string.IsNullOrEmpty(row["optionValue"].ToString()))
                                    value = Convert.ToInt32(row["optionValue"]);
                                else
                                    value = 1;
                            }
                            break;
                        case EAuthenticationOptionType.STRING:
                        case EAuthenticationOptionType.TEXTAREA:
                            string type = "AUTHOPTIONS_DefaultValue_" + key;
                            value = row["optionValue"].ToString();
                            // Blank or whitespace-only text is replaced by the prefix plus the
                            // option's name; for example, name "Mode" gives
                            // "AUTHOPTIONS_DefaultValue_Mode".
                            if (value.ToString().Trim().Length == 0)
                                value = type;
                            break;
                    }
                }
                else
                    value = Convert.ToInt32(row["optionValue"]);



                data.Add(key, value);
            }

            return data;
        }

        #endregion

        #region Nested

        /// <summary>
        /// Option types
        /// </summary>
        public enum EAuthenticationOptionType
        {
            /// <summary>
            /// These numbers are the integers stored in the optionType column and cast above.
            /// </summary>
            BOOLEAN = 1,
            STRING = 2,
            INT = 3,
            COMBO = 4,
            TEXTAREA = 5
        }

        #endregion
    }
}
