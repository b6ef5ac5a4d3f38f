/*
 * Supplies the renderer for the user-administration log. The singleton manager maps a render id to
 * an IPrireNorLogRender, and ADMINUSERID is the only id it recognises. CUserAdminLog takes a set
 * of name/value parameters, reads the audited user's id from them and loads that WFUSER entity
 * once. The caller then asks it for the log rows, titles, column headers and back link, and passes
 * grid field hook arguments to renderDetails, which draws operation icons and turns stored item
 * ids into readable names. setParameters must run first, because getLogDataTable, getBackURL,
 * getLogTitle and renderDetails all depend on what it stores.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using PrireNor.BL.Archiving;
using PrireNor.UI.WFBase;
using PrireNor.UI.Util;
using PrireNor.EntityManager;

namespace PrireNor.UI.Log
{

    /// <summary>
    /// CPrireNorLogManager
    /// </summary>
    public class CPrireNorLogManager
    {
        #region Const: Views Constants

        /// Log User Admin
        public const string ADMINUSERID = "ADMINUSER";

        #endregion

        #region Fields

        /// <summary>
        /// Singleton Instance
        /// </summary>
        private static CPrireNorLogManager m_PrireNorLogManager;


        #endregion

        #region Constructories

        /// <summary>
        /// Default constructor (private)
        /// </summary>
        private CPrireNorLogManager()
        { }

        #endregion

        #region Public Methods

        /// <returns></returns>
        public static CPrireNorLogManager getPrireNorLogManager()
        {
            // The instance is created on the first call and reused afterwards, and the private
            // constructor leaves this as the only way to obtain one.
            if (m_PrireNorLogManager == null)
                m_PrireNorLogManager = new CPrireNorLogManager();

            return m_PrireNorLogManager;
        }


        /// <summary>
        /// Gets the Log Render 
        /// </summary>
        /// <param name="idRender"></param>
        /// <returns></returns>
        public IPrireNorLogRender getLogRender(string idRender)
        {
            IPrireNorLogRender oRender = null;

            // The comparison is exact and case-sensitive: "ADMINUSER" matches, while "adminuser"
            // or null falls through to the exception.
            if (idRender != null && idRender == ADMINUSERID)
            {
                oRender = new CUserAdminLog();
            }
            else
            {
                throw new Exception("Unknow Log Render Id ");
            }
            return oRender;

        }
        #endregion

    }

    /// <summary>
    /// CUserAdminLog
    /// </summary>
    public class CUserAdminLog : IPrireNorLogRender
    {
        #region Fields

        /// <summary>
        /// Set by setParameters and read by getIdUser and getBackURL, so calling those first
        /// dereferences a null collection and throws NullReferenceException.
        /// </summary>
        private NameValueCollection parameters;
        /// <summary>
        /// The WFUSER entity of the audited user, loaded in setParameters; renderDetails resolves
        /// item values through its attribute and fact tables.
        /// </summary>
        private PrireNor.EntityManager.CEntity oUser;

        
        #endregion

        /// <summary>
        /// Default constructor
        /// </summary>
        public CUserAdminLog()
        { }


        #region IPrireNorLogRender Members

        public void setParameters(NameValueCollection parameters)
        {
            this.parameters = parameters;
            // The user is loaded once here and reused by renderDetails for every row; a missing
            // idUser parameter loads id 0, through getIdUser.
            oUser = CEntityManager.GetEntity("WFUSER", getIdUser());
        }

        /// <summary>
        ///  Gets the IdUser from the querystring parameters
        /// </summary>
        /// <returns></returns>
        private int getIdUser()
        {
            // A missing key yields a null string, which Convert.ToInt32 turns into 0; a
            // non-numeric value such as "abc" throws FormatException.
            return Convert.ToInt32(parameters["idUser"]);
        }
        public System.Data.DataTable getLogDataTable(IDataLogFacade dataLog)
        {
            // The facade must also implement IUserLogFacade; any other implementation fails the
            // cast with InvalidCastException.
            return ((IUserLogFacade)dataLog).GetUserAdminLog(getIdUser());
        }

        /// <returns></returns>
        public string getBackButtonText()
        {
            return CResourceManager.RM.GetString("UserAdminBack");
        }

        /// <returns></returns>
        public string getBackURL()
        {
            // Each carried-over filter value is URL-encoded, so a Domain of "my domain" appears as
            // "my+domain" in the link back to the user list.
            return "../Admin/ListUsers.aspx?Domain=" + HttpUtility.UrlEncode(parameters["Domain"]) + "&UserName=" + HttpUtility.UrlEncode(parameters["UserName"]) + "&FullName=" + HttpUtility.UrlEncode(parameters["FullName"]);
        }

        public string getColumnHeader(string sColumnName)
        {
            string sResult = "";
            // The hidden idType and idKey columns get an empty header.
            if (isColumnEnabled(sColumnName))
            {
                string sCodeName = sColumnName;
                // The switch only restores the casing used in resource keys, and it matches
                // case-insensitively: "optype" and "OPTYPE" both become "opType", which gives the
                // key "UserAdminHeader_opType". Any other name, such as "Status", is used as given
                // and gives "UserAdminHeader_Status".
                switch (sColumnName.ToUpper())
                {
                    case "OPTYPE": sCodeName = "opType";
                        break;
                    case "USERADMIN": sCodeName = "UserAdmin";
                        break;
                    case "DISPLAYNAME": sCodeName = "displayName";
                        break;
                    case "ITEMVALUE": sCodeName = "itemValue";
                        break;
                    case "ENTRYDATE": sCodeName = "entryDate";
                        break;  
                                      
                }
                sResult = CResourceManager.RM.GetString("UserAdminHeader_" + sCodeName);
            }
            return sResult;
        }

        /// <returns></returns>
        public string getLogTitle()
        {
            int idUser = getIdUser();
            CEntity oUser = CEntityManager.GetEntity("WFUSER", idUser);
            // The resource string is a format pattern, and its {0} receives the user's fullName
            // attribute.
            return string.Format(CResourceManager.RM.GetString("UserAdminLogTitle"), oUser.Attributes["fullName"].Value.ToString());
        }

        /// <returns></returns>
        public string getGridTitle()
        {
            return CResourceManager.RM.GetString("UserAdminLogGridTitle");
        }

        /// <param name="e"></param>
        /// <param name="H"></param>
        public void renderDetails(PrireNor.Defs.CFieldRenderHookArgs e, CHTML H)
        {
            // Column names are compared upper-cased, but the row fields are read by their exact
            // names: opType, itemValue, idType and idKey.
            if (e.GridColumn.ColumnName.ToUpper() == "OPTYPE")
            {
                string sOperationType = e.drData["opType"].ToString();
                string sOperationImage = String.Empty;
                string sOperationImageAlt = String.Empty;
                // Codes 1, 2 and 3 select the add, edit and delete icon, each with a localised alt
                // text. Any other code, including an empty or DBNull value, throws
                // ArgumentException.
                switch (sOperationType)
                {
                    case "1": sOperationImage = "LogAddUser.png";
                        sOperationImageAlt = CResourceManager.RM.GetString("UserAdminAddOperation");
                        break;
                    case "2": sOperationImage = "LogEditUser.png";
                        sOperationImageAlt = CResourceManager.RM.GetString("UserAdminEditOperation");
                        break;
                    case "3": sOperationImage = "LogDeleteUser.png";
                        sOperationImageAlt = CResourceManager.RM.GetString("UserAdminDeleteOperation");
                        break;
                    default: throw new ArgumentException("Unknown operation type");
                }
                H.W(String.Format("<img alt=\"{0}\" src=\"../../img/tools/{1}\">", sOperationImageAlt, sOperationImage));
                // This marks the field as drawn here; the branches below that find nothing to draw
                // leave the flag untouched.
                e.bFieldRendered = true;
            }
            else if (e.GridColumn.ColumnName.ToUpper() == "ITEMVALUE")
            {
                string sValueId = e.drData["itemValue"].ToString();
                long lValueId;
                // An idType of "2" marks a fact row, handled in the else branch; any other idType
                // treats idKey as an attribute id on the user entity.
                if (e.drData["idType"].ToString() != "2")
                {
                    int idNavigation = Convert.ToInt32(e.drData["idKey"]);
                    // The value is drawn only when the attribute exists, points at a related
                    // entity and itemValue parses as a long. Only the parsed number goes into the
                    // row filter, so a value of "42" gives the filter "<surrogate key>=42".
                    if (oUser.AttributesID[idNavigation] != null && oUser.AttributesID[idNavigation].RelatedEntity != null && sValueId.Length > 0 && long.TryParse(sValueId, out lValueId))
                    {
                        CEntity oEntity = oUser.AttributesID[idNavigation].RelatedEntity;
                        System.Data.DataTable oData = oEntity.GetDataTable(oEntity.DisplayAttrib, "", "",
                            "", oEntity.SurrogateKey + "=" + lValueId.ToString());
                        // Exactly one matching row is required; zero rows or several rows leave
                        // this cell undrawn by this method.
                        if (oData.Rows.Count == 1)
                        {
                            H.WEnc(oData.Rows[0][oEntity.DisplayAttrib].ToString());
                            e.bFieldRendered = true;
                        }
                    }
                }
                else // fact
                {
                    int idFact = Convert.ToInt32(e.drData["idKey"]);
                    // Facts resolve against their right-hand entity, and that entity must also
                    // have a non-empty display attribute.
                    if (oUser.FactsID[idFact] != null)
                    {
                        CEntity oEntity = oUser.FactsID[idFact].RightEntity;
                        if (oEntity.DisplayAttrib != String.Empty && sValueId.Length > 0 && long.TryParse(sValueId, out lValueId))
                        {
                            System.Data.DataTable oData = oEntity.GetDataTable(oEntity.DisplayAttrib, "", "",
                                "", oEntity.SurrogateKey + "=" + lValueId.ToString());
                            if (oData.Rows.Count == 1)
                            {
                                H.WEnc(oData.Rows[0][oEntity.DisplayAttrib].ToString());
                                e.bFieldRendered = true;
                            }
                        }
                    }
                }
            }
            else if (e.GridColumn.ColumnName.ToUpper() == "DISPLAYNAME" && e.drData["idType"].ToString() == "2")
            {
                // Fact rows show a localised label chosen by idKey: 1 gives roles, 2 gives skills
                // and 3 gives positions. Other keys are not drawn here.
                switch (Convert.ToInt32(e.drData["idKey"]))
                {
                    case 1: H.W(CResourceManager.RM.GetString("UserAdminLogFactRoles"));
                        e.bFieldRendered = true;
                        break;
                    case 2: H.W(CResourceManager.RM.GetString("UserAdminLogFactSkills"));
                        e.bFieldRendered = true;
                        break;
                    case 3: H.W(CResourceManager.RM.GetString("UserAdminLogFactPositions"));
                        e.bFieldRendered = true;
                        break;
                }
            }
        }
        #endregion

        /// <summary>
        /// isColumnEnabled
        /// </summary>
        /// <param name="sColumnName"></param>
        /// <returns></returns>
        public  bool isColumnEnabled(string sColumnName)
        {
            // The match is exact and case-sensitive, so "idType" is hidden but "IDTYPE" is shown;
            // a null name throws NullReferenceException.
            return !sColumnName.Equals("idType") && !sColumnName.Equals("idKey");
        }

    }
}
