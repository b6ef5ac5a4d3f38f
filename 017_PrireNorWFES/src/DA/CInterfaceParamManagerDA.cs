/*
 * Serves a fixed, in-memory list of seven interface parameters as a DataTable, so callers can
 * fetch all of them or filter by numeric id or by name. Every public method rebuilds the table
 * through GetParamIntDatatable. Each call therefore gets a fresh copy, and edits to returned rows
 * never carry over to later calls. The Obsolete attribute with its error flag set to true makes
 * any reference to this class a compile error.
 */
#region Namespaces
using System;
using System.Data;
#endregion

namespace PrireNor.WFES.DA
{
    [Obsolete("Not used anymore, use MetadataManager", true)]
    public class CInterfaceParamManagerDA
    {
        #region Properties
        /// <summary>
        /// This name is used only as the DataTable's name; nothing is read from a database here.
        /// </summary>
        public const string IntParamTable = "BAENVPARAMINT";
        #endregion

        public CInterfaceParamManagerDA()
        {
        }

        public DataRow[] GetInterfaceParam(int iId)
        {
            DataTable dtInterfaces = this.GetParamIntDatatable();
            // Select uses DataTable expression syntax, and since the id is an int it needs no
            // quoting. An id outside 1 to 7 returns an empty array.
            return dtInterfaces.Select(string.Format("idEnvParamInt = {0}", iId));
        }

        public DataRow[] GetInterfaceParam(string sParamName)
        {
            DataTable dtInterfaces = this.GetParamIntDatatable();
            // Quotes are doubled so the name stays a single string literal, for example a'b
            // becomes paramName = 'a''b'. A null name becomes an empty string, which matches none
            // of the seeded names.
            return dtInterfaces.Select(string.Format("paramName = '{0}'", (sParamName ?? string.Empty).Replace("'", "''")));
        }

        public DataTable GetAllIntParams()
        {
            return this.GetParamIntDatatable();
        }
        
        #region Private definitions

        private DataTable GetParamIntDatatable()
        {
            // The columns must exist before any row is added, because AddRow writes each value by
            // column name.
            DataTable dtIntParams = new DataTable(CInterfaceParamManagerDA.IntParamTable);

            dtIntParams.Columns.Add(new DataColumn("idEnvParamInt", typeof(short)));
            dtIntParams.Columns.Add(new DataColumn("paramName", typeof(string)));
            dtIntParams.Columns.Add(new DataColumn("paramDefaultValue", typeof(string)));
            dtIntParams.Columns.Add(new DataColumn("CommonToAllEnvsDefault", typeof(bool)));
            dtIntParams.Columns.Add(new DataColumn("guidEnvParamInt", typeof(Guid)));
            dtIntParams.Columns.Add(new DataColumn("dplyEnvParamInt", typeof(short)));
            dtIntParams.Columns.Add(new DataColumn("paramRequired", typeof(bool)));
            dtIntParams.Columns.Add(new DataColumn("displayOrder", typeof(short)));

            // add parameter records
            this.AddRow(dtIntParams, 1, "WSUrl", "http://localhost/webservice.asmx", false,
                new Guid("1E010252-8134-4A10-B9DB-1CE2F7FA47AC"), 0, true, 5);
            this.AddRow(dtIntParams, 2, "WSMethod", "WebServiceMethod", false,
                new Guid("3F45227F-D2B5-44DC-8A11-15EFEEC3FDFB"), 0, true, 10);
            this.AddRow(dtIntParams, 3, "WSUserName", null, false,
                new Guid("0746A8CB-73BC-43E3-8F56-B905F128337B"), 0, false, 15);
            this.AddRow(dtIntParams, 4, "WSPassword", null, false,
                new Guid("10EBD033-0B3F-4791-8D85-611B5EADBAC3"), 0, false, 20);
            this.AddRow(dtIntParams, 5, "WSDomain", null, false,
                new Guid("361A6B28-8266-41C5-B9D8-CCFD0F87C2E1"), 0, false, 25);
            this.AddRow(dtIntParams, 6, "InterfaceThresholdTime", "30", false,
                new Guid("34D21CEA-AC66-44A8-A84A-5897AC700545"), 0, false, 30);
            this.AddRow(dtIntParams, 7, "WebServicesTimeOut", "-1", false,
                new Guid("920B0D10-515E-42B8-82F1-9A9CFAF061AC"), 0, false, 35);

            // Rows come back in insertion order with ids 1 through 7, and displayOrder rises in
            // steps of 5 from 5 to 35. Only WSUrl and WSMethod are marked required.
            return dtIntParams;
        }

        private void AddRow(DataTable dtParamInt, int idEnvParamInt, string paramName, string paramDefaultValue,
            bool CommonToAllEnvsDefault, Guid guid, int dply, bool paramRequired, int displayOrder)
        {
            DataRow drParamInt = dtParamInt.NewRow();
            // The int arguments go into short columns and are converted on assignment; every
            // seeded value fits in a short.
            drParamInt["idEnvParamInt"] = idEnvParamInt;
            drParamInt["paramName"] = paramName;
            drParamInt[ "paramDefaultValue"] = paramDefaultValue;
            drParamInt["CommonToAllEnvsDefault"] = CommonToAllEnvsDefault;
            drParamInt["guidEnvParamInt"] = guid;
            drParamInt["dplyEnvParamInt"] = dply;
            drParamInt["paramRequired"] = paramRequired;
            drParamInt["displayOrder"] = displayOrder;
            // NewRow only gives the row the table's schema, and the row becomes part of the table
            // once Rows.Add runs.
            dtParamInt.Rows.Add(drParamInt);
        }
        #endregion
    }
}
