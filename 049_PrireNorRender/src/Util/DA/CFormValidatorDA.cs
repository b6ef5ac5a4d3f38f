/*
 * Data-access queries used when validating forms on the server. GetFormValidationInfo fills one
 * DataSet with three tables for a form: its visible server-side validations, its embedded
 * sub-forms and the form's entity. The IsValid methods count matching rows to check whether a form
 * exists.
 */
using System;
using System.Data;
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.Defs;
using Prirenor.BusinessEntities.Forms;
using Prirenor.Metadata.BusinessRules.Rules;

namespace PrireNor.Render.Util.DA {
    public class CFormValidatorDA {
        /// <summary>
        /// Constructor
        /// </summary>
        public CFormValidatorDA() { }
        /// <summary>
        /// Get information about validation rules contained into a specified form. This information include parent entity
        /// and parent rule associated for each validation, a list of sub-forms and information about entity.
        /// </summary>
        /// <param name="idForm">Form to get the information from</param>
        /// <returns>Set of data with correspondent information for render validation rules</returns>
        public DataSet GetFormValidationInfo(int idForm) {
            // One provider runs all three queries, so their tables end up in the same DataSet.
            IDataProvider dataProvider = UtilServer.CreateDataProvider();
            DataSet ds;
            // The first query keeps validations whose render is visible, meaning guidRdrVisible is
            // set and differs from SystemRule.FALSE_GUID. Server validation must also be enabled
            // and the expression must not be a single space. Rows come back ordered by validation
            // id.
            String sSql;

            /* Create the a sql query that obtains the information about rule validation into the form */
            sSql = " SELECT RENDERVALIDATION.*,RENDER.idFact, RENDER.XPATH " +
                " FROM RENDERVALIDATION " +
                " INNER JOIN RENDER ON RENDERVALIDATION.idRender = RENDER.idRender " +
                " WHERE RENDER.guidRdrVisible IS NOT NULL " +
                " AND RENDER.guidRdrVisible != '" + SystemRule.FALSE_GUID + "' AND " +
                " rdrIsServerValidation = 1 AND rdrValExpression <> ' ' AND RENDER.idForm = " + idForm +
                " ORDER BY RENDERVALIDATION.idRenderValidation ";

            /* Fill a dataset with the required information with the sql statement */
            ds = dataProvider.RunQuery(sSql, "RENDERVALIDATION");

            /* Create a query to get all sub forms which live into the parent form */
            sSql = " SELECT idDisplayForm, idAttrib, RENDER.XPATH " +
                " FROM RENDER WHERE rdrType = " + Convert.ToInt16(RenderType.Form) +
                " AND idForm = " + idForm + " AND guidRdrVisible IS NOT NULL " +
                " AND RENDER.guidRdrVisible != '" + SystemRule.FALSE_GUID + "'";
            // The extra arguments add the result to ds as a CHILDFORMS table. The sub-form query
            // reuses the visibility conditions and keeps only renders of type Form.
            dataProvider.RunQuery(sSql, "CHILDFORMS", false, ds);

            /* Create a query to get entity information about parent form */
            sSql = "SELECT FORMCLASS.idEnt FROM FORM,FORMCLASS WHERE FORMCLASS.idFormClass = FORM.idFormClass AND idForm = " + idForm;
            // ENTITYINFO holds the entity id reached through the form's form class. Callers read
            // the three tables by these names.
            dataProvider.RunQuery(sSql, "ENTITYINFO", false, ds);

            return ds;
        }
        /// <summary>
        /// Verify if a specified form is existent
        /// </summary>
        /// <param name="iIdForm">form entity identifier </param>
        /// <returns>true if form exists, otherwise false</returns>
        public bool IsValidForm(int iIdForm) {
            IDataProvider dataProvider = UtilServer.CreateDataProvider();
            String sSql = "SELECT COUNT(idForm) FROM FORM WHERE idForm = @idForm";
            dataProvider.AddParameter("@idForm", EDataType.Int, 0, iIdForm);
            // COUNT returns one row even when nothing matches, so a missing form yields 0 and the
            // method returns false.
            return (Convert.ToInt32(dataProvider.RunQueryScalar(sSql)) > 0);
        }
        /// <summary>
        /// Verify if a specified form is existent
        /// </summary>
        /// <param name="iIdForm">form entity identifier </param>
        /// <returns>true if form exists, otherwise false</returns>
        public bool IsValidBAForm(int iIdForm) {
            IDataProvider dataProvider = UtilServer.CreateDataProvider();
            // Same check against BAFORM, by numeric id.
            String sSql = "SELECT COUNT(idBAForm) FROM BAFORM WHERE idBAForm = @idForm";
            dataProvider.AddParameter("@idForm", EDataType.Int, 0, iIdForm);
            return (Convert.ToInt32(dataProvider.RunQueryScalar(sSql)) > 0);
        }
        /// <summary>
        /// Verify if a specified form is existent
        /// </summary>
        /// <param name="guidForm">form entity identifier </param>
        /// <returns>true if form exists, otherwise false</returns>
        public bool IsValidBAForm(string guidForm) {
            IDataProvider dataProvider = UtilServer.CreateDataProvider();
            String sSql = "SELECT COUNT(guidBAForm) FROM BAFORM WHERE guidBAForm = @guidForm";
            // Overload keyed on the BAFORM guid, passed as text.
            dataProvider.AddParameter("@guidForm", EDataType.Text, 0, guidForm);
            return (Convert.ToInt32(dataProvider.RunQueryScalar(sSql)) > 0);
        }
    }
}
