#region Imports

using System;
using System.Data;
using System.Text;

using Prirenor.Catalog;
using Prirenor.UtilCommon;
using PrireNor.Defs;
using PrireNor.WFES.Query.DA.Ods;
using Prirenor.DA.Defs;
using Prirenor.DA;

#endregion

namespace PrireNor.WFES.Query.DA
{
    /// <summary>
    /// Class used to manage the Query form
    /// Query forms are used to define the form to be used in the searches
    /// </summary>
    public class CQueryFormDA : IDisposable
    {
        #region Disposable

        /// <summary>
        /// Checks if the object already has been disposed
        /// </summary>
        private bool m_bDisposed = false;

        /// <summary>
        /// Marks the object as disposed
        /// </summary>
        public void Dispose()
        {
            // Dispose only sets the flag; the class holds no provider between calls, because each
            // method opens and disposes its own.
            if (!this.m_bDisposed)
                this.m_bDisposed = true;
        }

        #endregion

        /// <summary>
        /// Gets the data for a QueryForm
        /// </summary>
        /// <param name="idQueryForm">QueryForm id</param>
        /// <returns>A datatable with the required information</returns>
        public DataTable GetQueryFormMetaData(int idQueryForm)
        {
            // One row is expected per query form. An unknown id gives an empty table, not an
            // exception.
            using (IOdsDataProvider dataProvider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.Data, CConfiguration.DefaultConfiguration))
            {
                var sbSql = new StringBuilder();
                sbSql.Append("SELECT QUERYFORM.idQueryForm, QUERYFORM.guidQueryForm, QUERYFORM.qfName, QUERYFORM.qfDisplayName, QUERYFORM.qfDescription, QUERYFORM.qfHelpText, ");
                // guidQueryForm appears twice in the select list, so the DataTable gets a second
                // column with a changed name.
                sbSql.Append(" QUERYFORM.idForm, QUERYFORM.qfAllAppsSearch, QUERYFORM.guidQueryForm, FORMCLASS.idEnt, ENTITY.entType, FORM.qfSearchAllUsers ");
                sbSql.Append(" FROM QUERYFORM INNER JOIN FORM ON QUERYFORM.idForm = FORM.idForm  INNER JOIN FORMCLASS ON FORM.idFormClass = FORMCLASS.idFormClass INNER JOIN ENTITY ON ENTITY.idEnt = FORMCLASS.idEnt ");
                sbSql.Append(" WHERE QUERYFORM.idQueryForm = ?");

                dataProvider.AddParameter("@idQueryForm", EDataType.Int, 4, idQueryForm);
                DataSet dsResult = dataProvider.RunQuery(sbSql.ToString(), "QUERYFORMDATA");
                return dsResult.Tables["QUERYFORMDATA"];
            }
        }

        /// <summary>
        /// Determines if a QueryForm exists
        /// </summary>
        /// <param name="idQueryForm">QueryForm id</param>
        /// <returns>Whether the QueryForm exists or not</returns>
        public bool ExistsQueryForm(int idQueryForm)
        {
            // This query uses a named @idQueryForm marker, unlike the "?" markers in the update
            // and delete methods.
            using (IOdsDataProvider dataProvider = OdsDataProviderUtils.GetOdsDataProvider(Prirenor.DA.Defs.EOdsType.Data, Prirenor.DA.CConfiguration.DefaultConfiguration))
            {
                dataProvider.AddParameter("@idQueryForm", EDataType.Int, 4, idQueryForm);
                // COUNT(*) is always a single number, so Convert.ToInt32 gets a value even when no
                // row matches.
                return Convert.ToInt32(dataProvider.RunQueryScalar("SELECT COUNT(*) FROM QUERYFORM WHERE idQueryForm = @idQueryForm")) > 0;
            }
        }

        /// <summary>
        /// Gets all the QueryForms defined
        /// </summary>
        /// <returns>A datatable with the required information</returns>
        public DataTable GetAllQueryForms()
        {
            using (IOdsDataProvider dataProvider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.Data, CConfiguration.DefaultConfiguration))
            {
                // Build the query
                var sbSql = new StringBuilder();

                // The inner joins drop any query form whose form, form class or entity row is
                // missing.
                sbSql.Append("SELECT QUERYFORM.idQueryForm, QUERYFORM.guidQueryForm, QUERYFORM.qfName, QUERYFORM.qfDisplayName, QUERYFORM.qfDescription, QUERYFORM.qfHelpText, QUERYFORM.idForm, QUERYFORM.qfAllAppsSearch, ");
                sbSql.Append(" FORM.qfSearchAllUsers, ENTITY.idEnt, ENTITY.entDisplayName, ENTITY.entType, ENTITY.guidEnt FROM QUERYFORM INNER JOIN FORM ON QUERYFORM.idForm = FORM.idForm ");
                sbSql.Append(" INNER JOIN FORMCLASS ON FORM.idFormClass = FORMCLASS.idFormClass INNER JOIN ENTITY ON FORMCLASS.idEnt = ENTITY.idEnt ");

                DataSet dsResult = dataProvider.RunQuery(sbSql.ToString(), "QUERYFORMS");
                return dsResult.Tables["QUERYFORMS"];
            }
        }

        /// <summary>
        /// Gets the QueryForms whose forms are not registered in the catalog
        /// </summary>
        /// <returns>A datatable with the required information</returns>
        public DataTable GetUnMigratedQueryForms()
        {
            using (IOdsDataProvider dataProvider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.Data, CConfiguration.DefaultConfiguration))
            {
                // Build the query
                var sbSql = new StringBuilder();

                sbSql.Append("SELECT QUERYFORM.idQueryForm, QUERYFORM.qfName, QUERYFORM.qfDisplayName, QUERYFORM.qfDescription, QUERYFORM.qfHelpText, QUERYFORM.idForm, QUERYFORM.qfAllAppsSearch, ");
                sbSql.Append(" FORM.qfSearchAllUsers, ENTITY.idEnt, ENTITY.entDisplayName, ENTITY.entType, QUERYFORM.guidQueryForm, ENTITY.guidEnt FROM QUERYFORM ");
                // Forms whose guid is listed in the catalog under the Forms object type are left
                // out, so only query forms on unregistered forms remain.
                sbSql.Append(" INNER JOIN FORM ON (QUERYFORM.idForm = FORM.idForm AND FORM.guidForm NOT IN (SELECT guidObject FROM BABIZAGICATALOG WHERE objtype = @objtype)) ");
                sbSql.Append(" INNER JOIN FORMCLASS ON FORM.idFormClass = FORMCLASS.idFormClass INNER JOIN ENTITY ON FORMCLASS.idEnt = ENTITY.idEnt ");

                // The object type is sent as the enum's hash code, which for an enum is its
                // underlying integer value.
                dataProvider.AddParameter("@objtype", EDataType.Int, 0, Objects.Form.GetHashCode());
                return dataProvider.RunQuery(sbSql.ToString(), "QUERYFORMS").Tables["QUERYFORMS"];
            }
        }

        /// <summary>
        /// Adds a QueryForm
        /// </summary>
        /// <param name="sName">QueryForm name</param>
        /// <param name="sDisplayName">QueryForm display name</param>
        /// <param name="sDescription">QueryForm description</param>
        /// <param name="sHelpText">QueryForm help text</param>
        /// <param name="idForm">QueryForm Form id</param>
        /// <param name="bAllAppsSearch">For all app search</param>
        /// <returns>The batch id for the recently added query form</returns>
        public int AddQueryForm(string sName, string sDisplayName, string sDescription, string sHelpText, int idForm, bool bAllAppsSearch)
        {
            // The name has a declared size of 26, the same limit AddDimension uses when it cuts
            // column names.
            using (IDataProvider dataProvider = UtilServer.CreateDataProvider())
            {
                // Insert the query form
                dataProvider.AddParameter("@qfName", EDataType.VarChar, 26, sName);
                dataProvider.AddParameter("@qfDisplayName", EDataType.VarChar, 50, sDisplayName);
                dataProvider.AddParameter("@qfDescription", EDataType.VarChar, 50, sDescription);
                dataProvider.AddParameter("@qfHelpText", EDataType.VarChar, 100, sHelpText);
                dataProvider.AddParameter("@idForm", EDataType.Int, 4, idForm);
                // The flag is sent as a plain bool here, while UpdateQueryForm passes it through
                // CDAUtil.GetInsertValue.
                dataProvider.AddParameter("@qfAllAppsSearch", EDataType.Boolean, 1, bAllAppsSearch);

                int idBatch = dataProvider.RunInsertIdentity("INSERT INTO QUERYFORM ( qfName, qfDisplayName, qfDescription, qfHelpText, idForm, qfAllAppsSearch ) VALUES ( ?, ?, ?, ?, ?, ? )", new Prirenor.DA.AppTablesSchema.AppTableIdentity("QueryForm", "idQueryForm"));
                if (idBatch > 0)
                {
                    return idBatch;
                }

                // A non-positive identity is treated as a failed insert, and a
                // CStoredQueryException is thrown.
                throw new CStoredQueryException(BaseApplicationException.ENumberError.aeSQLExecuteErr, CResources.GetResourceString("CQueryFormDA_NoIdentity", "CQueryFormDA - Row Inserted, but identity value is unknown."));
            }
        }

        /// <summary>
        /// Updates a QueryForm
        /// </summary>
        /// <param name="idQueryForm">QueryForm id</param>
        /// <param name="sName">QueryForm name</param>
        /// <param name="sDisplayName">QueryForm display name</param>
        /// <param name="sDescription">QueryForm description</param>
        /// <param name="sHelpText">QueryForm help text</param>
        /// <param name="idForm">QueryForm form id</param>
        /// <param name="bAllAppsSearch">For all app search</param>
        /// <returns>true or false depending if the operation was succesfull</returns>
        public bool UpdateQueryForm(int idQueryForm, string sName, string sDisplayName, string sDescription, string sHelpText, int idForm, bool bAllAppsSearch)
        {
            using (IDataProvider dataProvider = UtilServer.CreateDataProvider())
            {
                dataProvider.AddParameter("@qfName", EDataType.VarChar, 26, sName);
                dataProvider.AddParameter("@qfDisplayName", EDataType.VarChar, 50, sDisplayName);
                dataProvider.AddParameter("@qfDescription", EDataType.VarChar, 50, sDescription);
                dataProvider.AddParameter("@qfHelpText", EDataType.VarChar, 100, sHelpText);
                dataProvider.AddParameter("@idForm", EDataType.Int, 4, idForm);
                dataProvider.AddParameter("@qfAllAppsSearch", EDataType.Boolean, 1, CDAUtil.GetInsertValue(bAllAppsSearch));
                dataProvider.AddParameter("@idQueryForm", EDataType.Int, 4, idQueryForm);
                // The seven parameters bind by position, so @idQueryForm must be added last to
                // match the WHERE marker.
                dataProvider.RunQuery("UPDATE QUERYFORM SET qfName = ?, qfDisplayName = ?, qfDescription = ?, qfHelpText = ?, idForm = ?, qfAllAppsSearch = ? WHERE idQueryForm = ?");
                // This always returns true, even when no row matches the id.
                return true;
            }
        }

        /// <summary>
        /// Deletes a QueryForm
        /// </summary>
        /// <param name="idQueryForm">QueryForm id</param>
        /// <returns>Whether the operation was successful or not</returns>
        public bool DeleteQueryForm(int idQueryForm)
        {
            using (IDataProvider dataProvider = UtilServer.CreateDataProvider())
            {
                // Deletes all Stored Queries and its values related to this QueryForm
                dataProvider.AddParameter("@idStoredQuery1", EDataType.Int, 4, idQueryForm);
                // The three parameters carry the same id, one for each "?" in the batch, because
                // positional markers cannot be reused.
                dataProvider.AddParameter("@idStoredQuery2", EDataType.Int, 4, idQueryForm);
                dataProvider.AddParameter("@idStoredQuery3", EDataType.Int, 4, idQueryForm);
                // The statements run in order: values, then stored queries, then the query form,
                // so no child row still points to a deleted parent.
                dataProvider.RunQuery("DELETE FROM STOREDQUERYVALUE " +
                                " WHERE idStoredQuery IN " +
                                " ( SELECT idStoredQuery FROM STOREDQUERY WHERE idQueryForm = ? ); " +
                                " DELETE FROM STOREDQUERY " +
                                " WHERE idQueryForm = ?; " +
                                " DELETE FROM QUERYFORM " +
                                " WHERE idQueryForm = ? ");
                // This always returns true, even when no row matches the id.
                return true;
            }
        }

        /// <summary>
        /// Gets a QueryForm rendering metadata
        /// </summary>
        /// <param name="idRender">QueryForm id</param>
        /// <returns>A datatable with the required information</returns>
        public DataTable GetFormVersionsForRender(int idRender)
        {
            using (IOdsDataProvider dataProvider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.Data, CConfiguration.DefaultConfiguration))
            {
                // Obtains the id Form class from a render
                dataProvider.AddParameter("@idRender", EDataType.Int, 4, idRender);
                // If the render is unknown, the scalar is null and Convert.ToInt32 gives 0, so the
                // join on idFormClass 0 matches no form.
                int idFormClass = Convert.ToInt32(dataProvider.RunQueryScalar("SELECT FORM.idFormClass FROM FORM JOIN RENDER ON FORM.idForm = RENDER.idForm WHERE RENDER.idRender = @idRender"));

                // The parameters are cleared before the second query so that the first @idRender
                // is not bound twice.
                dataProvider.ClearParameters();
                var sbSql = new StringBuilder();

                sbSql.Append("SELECT RENDER.idRender, FORM.idForm, RENDER.idAttrib, RENDER.idFact, RENDER.rdrDisplayName, RENDER.rdrDescription, RENDER.rdrHelpText, RENDER.rdrDisplayOrder, RENDER.rdrType, ");
                sbSql.Append("RENDER.idDisplayForm, RENDER.rdrRequired, RENDER.rdrEditable, RENDER.rdrVisible, RENDER.rdrTypeDisplayField, RENDER.rdrLineBreak, RENDER.rdrSubmitOnChange, RENDER.idRenderTab, ");
                sbSql.Append("RENDER.idRenderGroup, RENDER.idDisplayAttrib, RENDER.idOrderByAttrib, RENDER.filterAttrib, RENDER.guidRender, RENDER.rdrLabelAlign, RENDER.rdrValueAlign, RENDER.idButtonRule, ");
                sbSql.Append("RENDER.idScopeItemDef, RENDER.dplyRender, RENDER.XPATH, RENDER.idButtonInterface, RENDEREX.rdrXML, ATTRIB.idEntRelated FROM RENDER LEFT OUTER JOIN ATTRIB ON RENDER.idDisplayAttrib = ATTRIB.idAttrib ");
                // The FORM join is tied only to the form class and not to the render, so the
                // single render row is repeated once for each form in that class, ordered by form
                // id.
                sbSql.Append("LEFT OUTER JOIN RENDEREX ON RENDER.idRender = RENDEREX.idRender LEFT OUTER JOIN FORM ON FORM.idFormClass = @idFormClass WHERE RENDER.idRender = @idRender ORDER BY FORM.idForm");

                dataProvider.AddParameter("@idFormClass", EDataType.Int, 4, idFormClass);
                dataProvider.AddParameter("@idRender", EDataType.Int, 4, idRender);
                DataSet adoResult = dataProvider.RunQuery(sbSql.ToString(), "FORMS");
                return adoResult.Tables["FORMS"];
            }
        }
    }
}
