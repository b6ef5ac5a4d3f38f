using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.EntityManager.DA;
using PrireNor.EntityManager.Interfaces;
using PrireNor.EntityManager.Interfaces.CustomSource;
using Prirenor.Interfaces.Entities;
using Prirenor.DA;
using PrireNor.Defs.AppDomains.Interfaces;
using Prirenor.Metadata.Provider;
using Prirenor.MD.Services;
using Prirenor.Injection;
using Prirenor.UtilCommon;
using Prirenor.Metadata.Assembly;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.EntityManager
{
    /// <summary>
    /// Represents an entity's data management class.
    /// </summary>
    internal class CEntityTableManager : IDisposable
    {
        /// <summary>
        /// Splits simple comparisons out of a filter for
        /// AddDefaultFilterAndParseFilterForClassInterface. Group 2 is a bracketed name, group 5 a
        /// bare or double-quoted name, group 6 the operator and group 7 the value. The value can be
        /// '', a number, a single-quoted literal with '' as an escaped quote, or null. For example,
        /// "[Code] = 'A'" gives name Code, operator = and value 'A'.
        /// </summary>
        private static System.Text.RegularExpressions.Regex oRegExp = new System.Text.RegularExpressions.Regex(@"((\[([\w\s]+)\])|(\[?""?(\w+)\]?""?)) ?(=|<>|!=|<|<=|>|>=|is| NOT LIKE | LIKE | is not ) ?(''|[0-9.,]+(?:[.,]\d+)?|'(?:[\wáéíóúÁÉÍÓÚñÑ@\""¿?¡!$%&\(\)\+\-\*/\.\:;,=<># ]|'{2})+'|null)", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);

        #region Variables

        /// <summary>
        /// Local instance for entity module
        /// </summary>		
        protected CEntity m_oEntity = null;
        protected bool m_bDisposed = false;
        protected bool m_bFillSchema = false;
        protected bool m_bRetrieveDisabledInstances = false;
        protected bool m_bForceDataTableFromDB = false;

        #endregion

        #region Properties

        /// <summary>
        /// True only for Parameter entities. Decides whether the disabled column stays in cached
        /// results.
        /// </summary>
        protected bool m_bRetrieveDisabledColumn
        {
            get
            {
                return (m_oEntity.Type == EntityType.Parameter);
            }
        }

        #endregion

        #region Constructor & Dispose

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="idEntity"></param>
        internal CEntityTableManager(int idEntity)
        {
            // The entity is resolved once here. Every later call reads its attributes, type and
            // source from this instance, and Dispose disposes it.
            m_oEntity = CEntityManager.GetEntity(idEntity);

        }

        public void Dispose()
        {
            // Guards against disposing the shared entity a second time on repeated Dispose calls.
            if (!m_bDisposed)
            {
                this.m_oEntity.Dispose();

                this.m_bDisposed = true;
            }
        }

        #endregion

        #region Public properties

        public bool FillSchema
        {
            get { return m_bFillSchema; }
            set { m_bFillSchema = value; }
        }

        /// <summary>
        /// Derived from the entity type, so the value is true only for Parameter entities and
        /// assignments have no effect.
        /// </summary>
        public bool RetrieveDisabledInstances
        {
            get
            {
                return m_oEntity.Type == EntityType.Parameter;
            }

            set { }
        }

        /// <summary>
        /// Derived from the entity type in the same way as RetrieveDisabledInstances; assignments
        /// have no effect.
        /// </summary>
        public bool RetrieveDisabledColumn
        {
            get
            {
                return m_oEntity.Type == EntityType.Parameter;
            }

            set { }
        }

        public bool ForceDataTableFromDB
        {
            get { return m_bForceDataTableFromDB; }
            set { m_bForceDataTableFromDB = value; }
        }

        #endregion

        #region Public data table methods (GetDataTable)

        /// <summary>
        /// Builds a data table with all of the information of the selected entity (based on filter criteria if specified)
        /// </summary>
        /// <param name="sDisplayAttrib">Display attribute</param>
        /// <param name="forceProviderOracleNumber">Indicates if the query should force to workaround oracle provider number issue</param>
        /// <returns>Entities's Table of attributes with it's corresponding modified filter</returns>
        public DataTable GetDataTable(string sDisplayAttrib, bool forceProviderOracleNumber = false)
        {
            if (UtilCommons.IsNull(sDisplayAttrib) || sDisplayAttrib.Length == 0)
                throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityTableMgr_GetDataTable,
                                                  string.Format(CResources.GetResourceString("CEntityTableMgr_GetDataTable", "Entity \"{0}\" - Invalid GetDataTable() call, no display attribute specified."), m_oEntity.Name),
                                                  new ArgumentException(string.Format(CResources.GetResourceString("CEntityTableMgr_InvalidPram", "Invalid parameter: {0}."), "sDisplayAttrib")));

            // Empty strings and -1 tell InternalGetDataTable that no filter, order, ID list or row
            // limit was given.
            return InternalGetDataTable(sDisplayAttrib, -1, string.Empty, -1, null, string.Empty, -1, string.Empty, string.Empty, -1, forceProviderOracleNumber);
        }

        /// <summary>
        /// Builds a data table with all of the information of the selected entity (based on filter criteria if specified)
        /// </summary>
        /// <param name="idDisplayAttrib">Display attribute id</param>
        /// <returns>Entities's Table of attributes with it's corresponding modified filter</returns>
        public DataTable GetDataTable(int idDisplayAttrib)
        {
            if (idDisplayAttrib < 0)
                throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityTableMgr_GetDataTable,
                                                  string.Format(CResources.GetResourceString("CEntityTableMgr_GetDataTable", "Entity \"{0}\" - Invalid GetDataTable() call, no display attribute specified."), m_oEntity.Name),
                                                  new ArgumentException(string.Format(CResources.GetResourceString("CEntityTableMgr_InvalidPram", "Invalid parameter: {0}."), "idDisplayAttrib")));

            return InternalGetDataTable(string.Empty, idDisplayAttrib, string.Empty, -1, null, string.Empty, -1, string.Empty, string.Empty, -1, false);
        }

        /// <summary>
        /// Builds a data table with all of the information of the selected entity (based on filter criteria if specified)
        /// </summary>
        /// <param name="sDisplayAttrib">Display attribute</param>
        /// <param name="sOrderAttrib">Order attribute</param>
        /// <returns>Entities's Table of attributes with it's corresponding modified filter</returns>
        public DataTable GetDataTable(string sDisplayAttrib, string sOrderAttrib)
        {
            if (UtilCommons.IsNull(sDisplayAttrib) || sDisplayAttrib.Length == 0)
                throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityTableMgr_GetDataTable,
                                                  string.Format(CResources.GetResourceString("CEntityTableMgr_GetDataTable", "Entity \"{0}\" - Invalid GetDataTable() call, no display attribute specified."), m_oEntity.Name),
                                                  new ArgumentException(string.Format(CResources.GetResourceString("CEntityTableMgr_InvalidPram", "Invalid parameter: {0}."), "idDisplayAttrib")));

            return InternalGetDataTable(sDisplayAttrib, -1, string.Empty, -1, null, sOrderAttrib, -1, string.Empty, string.Empty, -1, false);
        }

        /// <summary>
        /// Builds a data table with all of the information of the selected entity (based on filter criteria if specified)
        /// </summary>
        /// <param name="idDisplayAttrib">Display attribute id</param>
        /// <param name="idOrderAttrib">Order attribute id</param>
        /// <returns>Entities's Table of attributes with it's corresponding modified filter</returns>
        public DataTable GetDataTable(int idDisplayAttrib, int idOrderAttrib)
        {
            if (idDisplayAttrib < 0)
                throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityTableMgr_GetDataTable,
                                                  string.Format(CResources.GetResourceString("CEntityTableMgr_GetDataTable", "Entity \"{0}\" - Invalid GetDataTable() call, no display attribute specified."), m_oEntity.Name),
                                                  new ArgumentException(string.Format(CResources.GetResourceString("CEntityTableMgr_InvalidPram", "Invalid parameter: {0}."), "idDisplayAttrib")));

            return InternalGetDataTable(string.Empty, idDisplayAttrib, string.Empty, -1, null, string.Empty, idOrderAttrib, string.Empty, string.Empty, -1, false);
        }

        /// <summary>
        /// Builds a data table with all of the information of the selected entity (based on filter criteria if specified)
        /// </summary>
        /// <param name="sDisplayAttrib">Display attribute</param>
        /// <param name="sFilterAttrib">Filter attribute</param>
        /// <param name="oFilterValue">Filter value</param>
        /// <param name="sOrderAttrib">Order attribute</param>
        /// <param name="sFilterText">Filter text with zero based ? parameter positioning, both values in oFilterValue and sFilterText areas will be used</param>
        /// <returns>Entities's Table of attributes with it's corresponding modified filter</returns>
        public DataTable GetDataTable(string sDisplayAttrib, string sFilterAttrib, object oFilterValue, string sOrderAttrib, string sFilterText)
        {
            if (UtilCommons.IsNull(sDisplayAttrib) || sDisplayAttrib.Length == 0)
                throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityTableMgr_GetDataTable,
                                                  string.Format(CResources.GetResourceString("CEntityTableMgr_GetDataTable", "Entity \"{0}\" - Invalid GetDataTable() call, no display attribute specified."), m_oEntity.Name),
                                                  new ArgumentException(string.Format(CResources.GetResourceString("CEntityTableMgr_InvalidPram", "Invalid parameter: {0}."), "sDisplayAttrib")));

            // A filter value needs a filter attribute. The reverse is accepted: an attribute with
            // an empty value is passed on.
            if (UtilCommons.IsEmpty(sFilterAttrib) && !UtilCommons.IsEmpty(oFilterValue))
                throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityTableMgr_GetDataTable2,
                                                  string.Format(CResources.GetResourceString("CEntityTableMgr_GetDataTable2", "Entity \"{0}\" - Invalid GetDataTable() call, filter value without filter attribute"), m_oEntity.Name),
                                                  new ArgumentException(string.Format(CResources.GetResourceString("CEntityTableMgr_InvalidPram", "Invalid parameter: {0}."), sFilterAttrib.Length > 0 ? "oFilterValue" : "sFilterAttrib")));

            return InternalGetDataTable(sDisplayAttrib, -1, sFilterAttrib, -1, oFilterValue, sOrderAttrib, -1, sFilterText, string.Empty, -1, false);
        }

        public DataTable GetDataTable(string surrogateKey, object surrogateKeyValue)
        {
            // Rows.Find needs a primary key on the cached table; GetEntityInstancesTable sets one
            // on the surrogate key column. Clone copies the schema without rows, so when nothing
            // matches an empty table with the same columns is returned.
            var cache = GetDataTableFromCache(-1, false);
            var resultado = cache.Clone();
            var fila = cache.Rows.Find(surrogateKeyValue);

            if (fila != null)
            {
                var filaResultado = resultado.NewRow();
                // The matching row is copied column by column into the clone. The shared cached
                // table is never handed out or changed here.
                foreach (DataColumn columna in cache.Columns)
                {
                    filaResultado[columna.ColumnName] = fila[columna.ColumnName];
                }

                resultado.Rows.Add(filaResultado);
            }

            return resultado;
        }

        /// <summary>
        /// Builds a data table with all of the information of the selected entity (based on filter criteria if specified)
        /// </summary>
        /// <param name="idDisplayAttrib">Display attribute id</param>
        /// <param name="idFilterAttrib">Filter attribute id</param>
        /// <param name="oFilterValue">Filter value</param>
        /// <param name="idOrderAttrib">Order attribute id</param>
        /// <param name="sFilterText">Filter text with zero based ? parameter positioning, both values in oFilterValue and sFilterText areas will be used</param>
        /// <returns>Entities's Table of attributes with it's corresponding modified filter</returns>
        public DataTable GetDataTable(int idDisplayAttrib, int idFilterAttrib, object oFilterValue, int idOrderAttrib, string sFilterText)
        {
            if (idDisplayAttrib < 0)
                throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityTableMgr_GetDataTable,
                                                  string.Format(CResources.GetResourceString("CEntityTableMgr_GetDataTable", "Entity \"{0}\" - Invalid GetDataTable() call, no display attribute specified."), m_oEntity.Name),
                                                  new ArgumentException(string.Format(CResources.GetResourceString("CEntityTableMgr_InvalidPram", "Invalid parameter: {0}."), "idDisplayAttrib")));

            if (idFilterAttrib <= 0 && !UtilCommons.IsEmpty(oFilterValue))
                throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityTableMgr_GetDataTable2,
                                                  string.Format(CResources.GetResourceString("CEntityTableMgr_GetDataTable2", "Entity \"{0}\" - Invalid GetDataTable() call, filter value without filter attribute"), m_oEntity.Name),
                                                  new ArgumentException(string.Format(CResources.GetResourceString("CEntityTableMgr_InvalidPram", "Invalid parameter: {0}."), idFilterAttrib > 0 ? "oFilterValue" : "idFilterAttrib")));

            return InternalGetDataTable(string.Empty, idDisplayAttrib, string.Empty, idFilterAttrib, oFilterValue, string.Empty, idOrderAttrib, sFilterText, string.Empty, -1, false);
        }

        /// <summary>
        /// Builds a data table with all of the information of the selected entity (based on filter criteria if specified)
        /// </summary>
        /// <param name="sDisplayAttrib">Display attribute</param>
        /// <param name="idFilterAttrib">Filter attribute id</param>
        /// <param name="oFilterValue">Filter value</param>
        /// <param name="idOrderAttrib">Order attribute id</param>
        /// <param name="sFilterText">Filter text with zero based ? parameter positioning, both values in oFilterValue and sFilterText areas will be used</param>
        /// <returns>Entities's Table of attributes with it's corresponding modified filter</returns>
        public DataTable GetDataTable(string sDisplayAttrib, int idFilterAttrib, object oFilterValue, int idOrderAttrib, string sFilterText)
        {
            if (UtilCommons.IsNull(sDisplayAttrib) || sDisplayAttrib.Length == 0)
                throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityTableMgr_GetDataTable,
                                                  string.Format(CResources.GetResourceString("CEntityTableMgr_GetDataTable", "Entity \"{0}\" - Invalid GetDataTable() call, no display attribute specified."), m_oEntity.Name),
                                                  new ArgumentException(string.Format(CResources.GetResourceString("CEntityTableMgr_InvalidPram", "Invalid parameter: {0}."), "sDisplayAttrib")));

            if (idFilterAttrib <= 0 && !UtilCommons.IsEmpty(oFilterValue))
                throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityTableMgr_GetDataTable,
                                                  string.Format(CResources.GetResourceString("CEntityTableMgr_GetDataTable2", "Entity \"{0}\" - Invalid GetDataTable() call, filter value without filter attribute"), m_oEntity.Name),
                                                  new ArgumentException(string.Format(CResources.GetResourceString("CEntityTableMgr_InvalidPram", "Invalid parameter: {0}."), idFilterAttrib > 0 ? "oFilterValue" : "idFilterAttrib")));

            return InternalGetDataTable(sDisplayAttrib, -1, string.Empty, idFilterAttrib, oFilterValue, string.Empty, idOrderAttrib, sFilterText, string.Empty, -1, false);
        }

        /// <summary>
        /// Builds a data table with all of the information of the selected entity (based on filter criteria if specified)
        /// </summary>
        /// <param name="sDisplayAttrib">Display attribute</param>
        /// <param name="sFilterAttrib">Filter attribute</param>
        /// <param name="oFilterValue">Filter value</param>
        /// <param name="sOrderAttrib">Order attribute</param>
        /// <param name="sFilterText">Filter text with zero based ? parameter positioning, both values in oFilterValue and sFilterText areas will be used</param>
        /// <param name="iTopReturnRows">Amount of top of returned rows</param>
        /// <returns>Entities's Table of attributes with it's corresponding modified filter</returns>
        public DataTable GetDataTable(string sDisplayAttrib, string sFilterAttrib, object oFilterValue, string sOrderAttrib, string sFilterText, int iTopReturnRows)
        {
            if (UtilCommons.IsNull(sDisplayAttrib) || sDisplayAttrib.Length == 0)
                throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityTableMgr_GetDataTable,
                                                  string.Format(CResources.GetResourceString("CEntityTableMgr_GetDataTable", "Entity \"{0}\" - Invalid GetDataTable() call, no display attribute specified."), m_oEntity.Name),
                                                  new ArgumentException(string.Format(CResources.GetResourceString("CEntityTableMgr_InvalidPram", "Invalid parameter: {0}."), "sDisplayAttrib")));

            if (UtilCommons.IsEmpty(sFilterAttrib) && !UtilCommons.IsEmpty(oFilterValue))
                throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityTableMgr_GetDataTable2,
                                                  string.Format(CResources.GetResourceString("CEntityTableMgr_GetDataTable2", "Entity \"{0}\" - Invalid GetDataTable() call, filter value without filter attribute"), m_oEntity.Name),
                                                  new ArgumentException(string.Format(CResources.GetResourceString("CEntityTableMgr_InvalidPram", "Invalid parameter: {0}."), sFilterAttrib.Length > 0 ? "oFilterValue" : "sFilterAttrib")));

            return InternalGetDataTable(sDisplayAttrib, -1, sFilterAttrib, -1, oFilterValue, sOrderAttrib, -1, sFilterText, string.Empty, iTopReturnRows, false);
        }

        /// <summary>
        /// Builds a data table with all of the information of the selected entity (based on filter criteria if specified)
        /// </summary>
        /// <param name="idDisplayAttrib">Display attribute id</param>
        /// <param name="idFilterAttrib">Filter attribute id</param>
        /// <param name="oFilterValue">Filter value</param>
        /// <param name="idOrderAttrib">Order attribute id</param>
        /// <param name="sFilterText">Filter text with zero based ? parameter positioning, both values in oFilterValue and sFilterText areas will be used</param>
        /// <param name="iTopReturnRows">Amount of top of returned rows</param>
        /// <returns>Entities's Table of attributes with it's corresponding modified filter</returns>
        public DataTable GetDataTable(int idDisplayAttrib, int idFilterAttrib, object oFilterValue, int idOrderAttrib, string sFilterText, int iTopReturnRows)
        {
            if (idDisplayAttrib < 0)
                throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityTableMgr_GetDataTable,
                                                  string.Format(CResources.GetResourceString("CEntityTableMgr_GetDataTable", "Entity \"{0}\" - Invalid GetDataTable() call, no display attribute specified."), m_oEntity.Name),
                                                  new ArgumentException(string.Format(CResources.GetResourceString("CEntityTableMgr_InvalidPram", "Invalid parameter: {0}."), "idDisplayAttrib")));

            if (idFilterAttrib <= 0 && !UtilCommons.IsEmpty(oFilterValue))
                throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityTableMgr_GetDataTable2,
                                                  string.Format(CResources.GetResourceString("CEntityTableMgr_GetDataTable2", "Entity \"{0}\" - Invalid GetDataTable() call, filter value without filter attribute"), m_oEntity.Name),
                                                  new ArgumentException(string.Format(CResources.GetResourceString("CEntityTableMgr_InvalidPram", "Invalid parameter: {0}."), idFilterAttrib > 0 ? "oFilterValue" : "idFilterAttrib")));

            return InternalGetDataTable(string.Empty, idDisplayAttrib, string.Empty, idFilterAttrib, oFilterValue, string.Empty, idOrderAttrib, sFilterText, string.Empty, iTopReturnRows, false);
        }

        /// <summary>
        /// Builds a data table with all of the information of the selected entity (based on filter criteria if specified)
        /// </summary>
        /// <param name="sDisplayAttrib">Display attribute</param>
        /// <param name="idFilterAttrib">Filter attribute id</param>
        /// <param name="oFilterValue">Filter value</param>
        /// <param name="idOrderAttrib">Order attribute id</param>
        /// <param name="sFilterText">Filter text with zero based ? parameter positioning, both values in oFilterValue and sFilterText areas will be used</param>
        /// <param name="iTopReturnRows">Amount of top of returned rows</param>
        /// <returns>Entities's Table of attributes with it's corresponding modified filter</returns>
        public DataTable GetDataTable(string sDisplayAttrib, int idFilterAttrib, object oFilterValue, int idOrderAttrib, string sFilterText, int iTopReturnRows)
        {
            if (UtilCommons.IsNull(sDisplayAttrib) || sDisplayAttrib.Length == 0)
                throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityTableMgr_GetDataTable,
                                                  string.Format(CResources.GetResourceString("CEntityTableMgr_GetDataTable", "Entity \"{0}\" - Invalid GetDataTable() call, no display attribute specified."), m_oEntity.Name),
                                                  new ArgumentException(string.Format(CResources.GetResourceString("CEntityTableMgr_InvalidPram", "Invalid parameter: {0}."), "sDisplayAttrib")));

            if (idFilterAttrib <= 0 && !UtilCommons.IsEmpty(oFilterValue))
                throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityTableMgr_GetDataTable2,
                                                  string.Format(CResources.GetResourceString("CEntityTableMgr_GetDataTable2", "Entity \"{0}\" - Invalid GetDataTable() call, filter value without filter attribute"), m_oEntity.Name),
                                                  new ArgumentException(string.Format(CResources.GetResourceString("CEntityTableMgr_InvalidPram", "Invalid parameter: {0}."), idFilterAttrib > 0 ? "oFilterValue" : "idFilterAttrib")));

            return InternalGetDataTable(sDisplayAttrib, -1, string.Empty, idFilterAttrib, oFilterValue, string.Empty, idOrderAttrib, sFilterText, string.Empty, iTopReturnRows, false);
        }

        /// <summary>
        /// Builds a data table with all of the information of the selected entity select from the IDs that you puts in the sIDsList (based on filter criteria if specified)
        /// </summary>
        /// <param name="sDisplayAttrib">Display attribute</param>
        /// <param name="sIDsList">IDs list</param>
        /// <param name="sFilterAttrib">Filter attribute</param>
        /// <param name="oFilterValue">Filter value</param>
        /// <param name="sFilterText">Filter text with zero based ? parameter positioning, both values in oFilterValue and sFilterText areas will be used</param>
        /// <param name="sOrderAttrib">Order attribute</param>
        /// <returns>Entities's Table of attributes with it's corresponding modified filter</returns>
        public DataTable GetDataTableFromList(string sDisplayAttrib, string sIDsList, string sFilterAttrib, object oFilterValue, string sFilterText, string sOrderAttrib)
        {
            if (UtilCommons.IsNull(sDisplayAttrib) || sDisplayAttrib.Length == 0)
                throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityTableMgr_GetDataTable,
                                                  string.Format(CResources.GetResourceString("CEntityTableMgr_GetDataTable", "Entity {0} - Invalid GetDataTable() call, no display attribute specified."), m_oEntity.Name),
                                                  new ArgumentException(string.Format(CResources.GetResourceString("CEntityTableMgr_InvalidPram", "Invalid parameter: {0}."), "sDisplayAttrib")));

            if (UtilCommons.IsEmpty(sFilterAttrib) && !UtilCommons.IsEmpty(oFilterValue))
                throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityTableMgr_GetDataTable2,
                                                  string.Format(CResources.GetResourceString("CEntityTableMgr_GetDataTable2", "Entity {0} - Invalid GetDataTable() call, filter value without filter attribute"), m_oEntity.Name),
                                                  new ArgumentException(string.Format(CResources.GetResourceString("CEntityTableMgr_InvalidPram", "Invalid parameter: {0}."), sFilterAttrib.Length > 0 ? "oFilterValue" : "sFilterAttrib")));

            return InternalGetDataTable(sDisplayAttrib, -1, sFilterAttrib, -1, oFilterValue, sOrderAttrib, -1, sFilterText, sIDsList, -1, false);
        }

        /// <summary>
        /// Builds a data table with all of the information of the selected entity select from the IDs that you puts in the sIDsList (based on filter criteria if specified)
        /// </summary>
        /// <param name="idDisplayAttrib">Display attribute</param>
        /// <param name="sIDsList">IDs list</param>
        /// <param name="idFilterAttrib">Filter attribute</param>
        /// <param name="oFilterValue">Filter value</param>
        /// <param name="sFilterText">Filter text with zero based ? parameter positioning, both values in oFilterValue and sFilterText areas will be used</param>
        /// <param name="idOrderAttrib">Order attribute</param>
        /// <returns>Entities's Table of attributes with it's corresponding modified filter</returns>
        public DataTable GetDataTableFromList(int idDisplayAttrib, string sIDsList, int idFilterAttrib, object oFilterValue, string sFilterText, int idOrderAttrib)
        {
            if (idDisplayAttrib < 0)
                throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityTableMgr_GetDataTable,
                                                  string.Format(CResources.GetResourceString("CEntityTableMgr_GetDataTable", "Entity \"{0}\" - Invalid GetDataTable() call, no display attribute specified."), m_oEntity.Name),
                                                  new ArgumentException(string.Format(CResources.GetResourceString("CEntityTableMgr_InvalidPram", "Invalid parameter: {0}."), "idDisplayAttrib")));

            if (idFilterAttrib <= 0 && !UtilCommons.IsEmpty(oFilterValue))
                throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityTableMgr_GetDataTable2,
                                                  string.Format(CResources.GetResourceString("CEntityTableMgr_GetDataTable2", "Entity \"{0}\" - Invalid GetDataTable() call, filter value without filter attribute"), m_oEntity.Name),
                                                  new ArgumentException(string.Format(CResources.GetResourceString("CEntityTableMgr_InvalidPram", "Invalid parameter: {0}."), idFilterAttrib > 0 ? "oFilterValue" : "idFilterAttrib")));

            return InternalGetDataTable(string.Empty, idDisplayAttrib, string.Empty, idFilterAttrib, oFilterValue, string.Empty, idOrderAttrib, sFilterText, sIDsList, -1, false);
        }

        /// <summary>
        /// Builds a data table with all of the information of the CAS-releted entities
        /// </summary>
        /// <param name="sDisplayText">Display text</param>
        /// <param name="sFilterText">Filter text</param>
        /// <param name="sOrderText">Order text</param>
        /// <returns>Entities's Table of attributes with it's corresponding modified filter</returns>
        public DataTable GetRelatedDataTable(string sDisplayText, string sFilterText, string sOrderText)
        {
            if (UtilCommons.IsNull(sDisplayText) || sDisplayText.Length == 0)
                throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityTableMgr_GetDataTable,
                                                  string.Format(CResources.GetResourceString("CEntityTableMgr_GetDataTable", "Entity \"{0}\" - Invalid GetDataTable() call, no display attribute specified."), m_oEntity.Name),
                                                  new ArgumentException(string.Format(CResources.GetResourceString("CEntityTableMgr_InvalidPram", "Invalid parameter: {0}."), "sDisplayAttrib")));

            return InternalGetRelatedDataTable(sDisplayText, sFilterText, sOrderText);
        }

        /// <summary>
        /// Builds a data table with all of the information of the selected entity (based on filter criteria if specified)
        /// Adds localized new columns
        /// </summary>
        /// <returns>Entities's Table of attributes with it's corresponding modified filter</returns>
        public DataTable GetLocalizedDataTable()
        {
            DataTable dtLocalized;

            // Only Parameter entities can be localized this way; every other type throws.
            if (m_oEntity.Type == EntityType.Parameter)
            {
                DataTable dtData;

                if (this.UseCacheToGetTable())
                {
                    dtData = InternalGetDataTable("*", -1, string.Empty, -1, null, string.Empty, -1, string.Empty, string.Empty, -1, false);

                    // Localized tables are cached per entity and UI culture. For example, entity
                    // 12 under culture "es-AR" uses key "12es-AR" in the "ET" region, separate
                    // from the unlocalized table stored under "12".
                    dtLocalized = (DataTable)CCacheManager.GlobalCache.GetData("ET", m_oEntity.Id.ToString() + Thread.CurrentThread.CurrentUICulture.Name);
                    if (dtData != null && dtLocalized == null)
                    {
                        // Localizes a copy so the table returned from the shared cache keeps its
                        // original text.
                        dtLocalized = GetLocalizedDataTable(dtData.Copy(), "*");

                        CCacheManager.GlobalCache.Add("ET", m_oEntity.Id + Thread.CurrentThread.CurrentUICulture.Name, dtLocalized);
                    }
                }
                else
                {
                    dtData = InternalGetDataTable("*", -1, string.Empty, -1, null, string.Empty, -1, string.Empty, string.Empty, -1, false);

                    // Without the cache a fresh table is localized on every call; nothing is
                    // stored.
                    dtLocalized = GetLocalizedDataTable(dtData.Copy(), "*");
                }
            }
            else
            {
                throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityTableMgr_UnexpectedError,
                                                  "Operation not allowed on this entity type.");
            }

            return dtLocalized;
        }

        /// <summary>
        /// Builds a data table with all of the information of the selected entity (based on filter criteria if specified)
        /// Adds localized new columns
        /// </summary>
        /// <param name="dtData">Data base to update localized strings</param>
        /// <param name="sDisplayColumn">Display column</param>
        /// <returns>Entities's Table of attributes with it's corresponding modified filter</returns>
        public DataTable GetLocalizedDataTable(DataTable dtData, string sDisplayColumn)
        {
            if (m_oEntity.Type == EntityType.Parameter)
            {
                Hashtable htResources = new Hashtable();

                // Display columns are comma-separated. An entry of "*" expands to every text
                // attribute present in the table.
                string[] arrDisplayColumns = sDisplayColumn.Split(',');

                foreach (var arrDisplayColumn in arrDisplayColumns)
                {
                    if (arrDisplayColumn.Trim() != "*")
                    {
                        // Only text attributes that are actually columns of dtData get a resource
                        // key. Keys are attribute ids, so a column listed twice is added once.
                        if (dtData.Columns.Contains(arrDisplayColumn) && m_oEntity.Attributes[arrDisplayColumn].AttributeType.IsText)
                        {
                            if (!htResources.ContainsKey(m_oEntity.Attributes[arrDisplayColumn].Id))
                                htResources.Add(m_oEntity.Attributes[arrDisplayColumn].Id, arrDisplayColumn.Trim()); // Resource key
                        }
                    }
                    else
                    {
                        foreach (string sAttrName in m_oEntity.Attributes.Keys)
                        {
                            CAttribute oAttribute = m_oEntity.Attributes[sAttrName];

                            if (dtData.Columns.Contains(sAttrName) && oAttribute.AttributeType.IsText)
                            {
                                if (!htResources.ContainsKey(oAttribute.Id))
                                    htResources.Add(oAttribute.Id, sAttrName); // Resource key
                            }
                        }
                    }
                }
	            // Parameter entities are localized per attribute by id, using the surrogate key to
	            // identify each row.
	            IResourceCatalog resourceCatalog = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service;
	            return resourceCatalog.LocalizeEntityDataTable(dtData, htResources, 
                                                      m_oEntity.SurrogateKey, 
                                                      true);
            }
            else
            {
                // Check if the entity is a metadata table
                string sMdType = UtilServer.GetEMetadataType(this.m_oEntity.Name);
                // Other entity types are localized only when their name maps to a metadata type.
                // Then only the display attribute is localized; otherwise the table is returned
                // unchanged.
                if (!String.IsNullOrEmpty(sMdType))
                {
	                IResourceCatalog resourceCatalog = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service;
                    return resourceCatalog.LocalizeDataTableColumn(dtData,
                                                   (eMetadataType)Enum.Parse(
                                                                     typeof(eMetadataType), sMdType),
                                                   this.m_oEntity.DisplayAttrib,
                                                   this.m_oEntity.SurrogateKey,
                                                   this.m_oEntity.DisplayAttrib,
                                                   true);
                }
                else
                {
                    return dtData;
                }
            }
        }

        #endregion

        #region Public entities array

        /// <summary>
        /// Builds a list of entities from all of the rows of the filtered table
        /// </summary>
        /// <param name="bFilterDisabled">Filter by disabled</param>
        /// <returns>An array of CEntity objects</returns>
        public CEntity[] GetEntityList(bool bFilterDisabled)
        {
            return InternalGetEntityList(string.Empty, null, string.Empty, string.Empty, bFilterDisabled);
        }

        /// <summary>
        /// Builds a list of entities from all of the rows of the filtered and ordered table
        /// </summary>
        /// <param name="sOrderAttrib">Order attribute</param>
        /// <param name="bFilterDisabled">Filter by disabled</param>
        /// <returns>An array of CEntity objects</returns>
        public CEntity[] GetEntityList(string sOrderAttrib, bool bFilterDisabled)
        {
            return InternalGetEntityList(string.Empty, null, string.Empty, sOrderAttrib, bFilterDisabled);
        }

        /// <summary>
        /// Builds a list of entities from all of the rows of the filtered and ordered table
        /// </summary>
        /// <param name="idOrderAttrib">Order id attribute</param>
        /// <param name="bFilterDisabled">Filter by disabled</param>
        /// <returns>An array of CEntity objects</returns>
        public CEntity[] GetEntityList(int idOrderAttrib, bool bFilterDisabled)
        {
            return InternalGetEntityList(-1, null, string.Empty, idOrderAttrib, bFilterDisabled);
        }

        /// <summary>
        /// Builds a list of entities from all of the rows of the filtered and ordered table
        /// </summary>
        /// <param name="sFilterAttrib">Filter attribute</param>
        /// <param name="oFilterValue">Filter value</param>
        /// <param name="sFilterText">Filter text with zero based ? parameter positioning, both values in oFilterValue and sFilterText areas will be used</param>
        /// <param name="sOrderAttrib">Order attribute</param>
        /// <param name="bFilterDisabled">Filter by disabled</param>
        /// <returns>An array of CEntity objects</returns>
        public CEntity[] GetEntityList(string sFilterAttrib, object oFilterValue, string sFilterText, string sOrderAttrib, bool bFilterDisabled)
        {
            return InternalGetEntityList(sFilterAttrib, oFilterValue, sFilterText, sOrderAttrib, bFilterDisabled);
        }

        /// <summary>
        /// Builds a list of entities from all of the rows of the filtered and ordered table
        /// </summary>
        /// <param name="sFilterAttrib">Filter attribute</param>
        /// <param name="oFilterValue">Filter value</param>
        /// <param name="sFilterText">Filter text with zero based ? parameter positioning, both values in oFilterValue and sFilterText areas will be used</param>
        /// <param name="sOrderAttrib">Order attribute</param>
        /// <param name="bFilterDisabled">Filter by disabled</param>
        /// <param name="iTopReturnRows">Amount of top of returned rows</param>
        /// <returns>An array of CEntity objects</returns>
        public CEntity[] GetEntityList(string sFilterAttrib, object oFilterValue, string sFilterText, string sOrderAttrib, bool bFilterDisabled, int iTopReturnRows)
        {
            return InternalGetEntityList(sFilterAttrib, oFilterValue, sFilterText, sOrderAttrib, bFilterDisabled, iTopReturnRows);
        }

        /// <summary>
        /// Builds a list of entities from all of the rows of the filtered and ordered table
        /// </summary>
        /// <param name="idFilterAttrib">Filter attribute</param>
        /// <param name="oFilterValue">Filter value</param>
        /// <param name="sFilterText">Filter text with zero based ? parameter positioning, both values in oFilterValue and sFilterText areas will be used</param>
        /// <param name="idOrderAttrib">Order attribute</param>
        /// <param name="bFilterDisabled">Filter by disabled</param>
        /// <returns>ArrayList of CEntity objects</returns>
        public CEntity[] GetEntityList(int idFilterAttrib, object oFilterValue, string sFilterText, int idOrderAttrib, bool bFilterDisabled)
        {
            return InternalGetEntityList(idFilterAttrib, oFilterValue, sFilterText, idOrderAttrib, bFilterDisabled);
        }

        public int GetEntityListCount(string sFilterText)
        {
            return InternalGetEntityListCount(sFilterText);
        }

        /// <summary>
        /// Return if this entity should use cache to get table based on a set of rules.
        /// </summary>
        /// <returns>True to Use Cache, False otherwise</returns>
        public static bool GetUseCacheToGetTable(CEntity entity)
        {
            return UseCacheToGetTable(entity);
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Builds a data table
        /// </summary>
        /// <param name="sDisplayAttrib">Display attribute</param>
        /// <param name="idDisplayAttrib">Display attribute id</param>
        /// <param name="sFilterAttrib">Filter attribute</param>
        /// <param name="idFilterAttrib">Filter attribute id</param>
        /// <param name="oFilterValue">Filter value</param>
        /// <param name="sOrderAttrib">Order attribute</param>
        /// <param name="idOrderAttrib">Order attribute id</param>
        /// <param name="sFilterText">Filter text with zero based ? parameter positioning, both values in oFilterValue and sFilterText areas will be used</param>
        /// <param name="sIDsList">IDs list</param>
        /// <param name="iTopReturnRows">Amount of rows expected</param>
        /// <param name="forceProviderOracleNumber">Indicates if the query should force to workaround oracle provider number issue</param>
        /// <returns>DataTable with entity instances information</returns>
        protected DataTable InternalGetDataTable(string sDisplayAttrib, int idDisplayAttrib, string sFilterAttrib, int idFilterAttrib, object oFilterValue, string sOrderAttrib, int idOrderAttrib, string sFilterText, string sIDsList, int iTopReturnRows, bool forceProviderOracleNumber)
        {
            string sDisplayColumn = string.Empty;
            string sFilterColumn = string.Empty;
            string sOrderColumn = string.Empty;
            // Rebuilds the entity key before any attribute lookup below relies on it.
            var entityWithAttributesClassInterface = m_oEntity as CEntityClassInterface;
            if (entityWithAttributesClassInterface != null)
                entityWithAttributesClassInterface.RebuildEntityKeyIfNecessary();
            try
            {
                // One name resolves to its quoted source, "*" stays as is, and a comma list
                // becomes the joined quoted sources. For example, "Code,Name" becomes two quoted
                // sources separated by a comma.
                if (sDisplayAttrib.Length > 0)
                    if (sDisplayAttrib.IndexOf(",") == -1)
                        sDisplayColumn = sDisplayAttrib != "*" ? m_oEntity.Attributes[sDisplayAttrib].QuotedSource : "*";
                    else
                    {
                        foreach (string sAttrib in sDisplayAttrib.Split(','))
                        {
                            if (sDisplayColumn.Length > 0)
                                sDisplayColumn += ",";

                            sDisplayColumn += m_oEntity.Attributes[sAttrib].QuotedSource;
                        }
                    }
                else
                    sDisplayColumn = idDisplayAttrib > 0 ? m_oEntity.AttributesID[idDisplayAttrib].QuotedSource : "*";

                // Filter and order use the unquoted source; quoting is applied later, where the
                // query is built.
                if (sFilterAttrib.Length > 0)
                    sFilterColumn = m_oEntity.Attributes[sFilterAttrib].Source;
                else if (idFilterAttrib > 0)
                    sFilterColumn = m_oEntity.AttributesID[idFilterAttrib].Source;

                if (sOrderAttrib.Length > 0)
                    sOrderColumn = m_oEntity.Attributes[sOrderAttrib].Source;
                else if (idOrderAttrib > 0)
                    sOrderColumn = m_oEntity.AttributesID[idOrderAttrib].Source;

                if (sFilterText.Trim().Length > 0)
                {
                    // Fails only on a close parenthesis outside quotes without an earlier open;
                    // unclosed opens still pass.
                    if (ValidFilter(sFilterText))
                    {
                        // Wrapping keeps an OR in the caller's text from escaping conditions ANDed
                        // on later. For example, "a=1 OR b=2" becomes "(a=1 OR b=2) AND (1=1)".
                        // The "1" operand is skipped in
                        // AddDefaultFilterAndParseFilterForClassInterface.
                        sFilterText = "(" + sFilterText + ") AND (1=1)";
                    }
                    else
                    {
                        throw new Exception("Invalid Filter Text");
                    }
                }

                bool bUseSqlWhereConstraints = false;
                if (sFilterText.Trim().Length > 0)
                {
                    // A DataView filter cannot evaluate UPPER, LOWER, CONVERT or double-quoted
                    // names. Such filters always go to the database even when the entity is
                    // cached.
                    bUseSqlWhereConstraints = sFilterText.ToUpper().Contains("UPPER(") || 
                                              sFilterText.ToUpper().Contains("LOWER(") ||
                                              sFilterText.ToUpper().Contains("CONVERT(") || 
                                              sFilterText.ToUpper().Contains("\"");
                }

                // The cache path serves the request only when the entity qualifies under
                // UseCacheToGetTable.
                if (!bUseSqlWhereConstraints && UseCacheToGetTable())
                {
                    return FilterDataTableFromCache(sDisplayColumn,
                                                    sFilterColumn,
                                                    oFilterValue,
                                                    sFilterText,
                                                    sOrderColumn,
                                                    sIDsList,
                                                    iTopReturnRows,
                                                    forceProviderOracleNumber);
                }

                return GetEntityInstancesTable(sDisplayColumn,
                                                      sFilterColumn,
                                                      oFilterValue,
                                                      sFilterText,
                                                      sOrderColumn,
                                                      sIDsList,
                                                      iTopReturnRows,
                                                      forceProviderOracleNumber);
            }
            catch (CEntityManagerParsingException eCEntityManagerParsing)
            {
                throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityTableMgr_ParsingError,
                                                  eCEntityManagerParsing.Message,
                                                  eCEntityManagerParsing);
            }
            catch (CEntityManagerException eCEntityManager)
            {
                throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityTableMgr_AttrNotFound,
                                                  string.Format(CResources.GetResourceString("CEntityTableMgr_NotFound", "Entity \"{0}\" - Display, filter or order attribute not found."), m_oEntity.Name),
                                                  eCEntityManager);
            }
        }

        /// <summary>
        /// A single quote toggles in-string state, so a doubled '' inside a literal leaves the
        /// state unchanged. For example, "(a=1" passes and "a=1)" fails.
        /// </summary>
        static bool ValidFilter(string sFilterText)
        {
            const int ASCII_QUOTE = 39;
            const int ASCII_OPENPARENTHESIS = 40;
            const int ASCII_CLOSEPARENTHESIS = 41;

            bool inString = false;
            int openParentheses = 0;
            foreach (char c in sFilterText.ToCharArray())
            {
                if (c == ASCII_QUOTE)
                    inString = !inString;

                if (!inString)
                {
                    if (c == ASCII_OPENPARENTHESIS)
                        openParentheses++;
                    else if (c == ASCII_CLOSEPARENTHESIS)
                    {
                        openParentheses--;
                        if (openParentheses < 0)
                            return false;
                    }
                }
            }
            return true;
        }

        internal bool IsCacheEnabled()
        {
            return this.UseCacheToGetTable();
        }

        /// <summary>
        /// Return if this entity should use cache to get table based on a set of rules.
        /// </summary>
        /// <returns>True to Use Cache, False otherwise</returns>
        protected bool UseCacheToGetTable()
        {
            return UseCacheToGetTable(this.m_oEntity);
        }

        /// <summary>
        /// Non-replicated external entities and super-type entities are never cached. Parameter and
        /// Master entities are cached only below the instance threshold; every other type is read
        /// directly.
        /// </summary>
        internal static bool UseCacheToGetTable(CEntity entity)
        {
            if (entity.SourceType == EntitySourceType.ExternalSource && !entity.Replicated)
                return false;

            switch (entity.Type)
            {
                case EntityType.SuperTypeParent:
                case EntityType.SuperTypeChild:
                    return false;
                case EntityType.Parameter:
                    return ParameterEntityUseCacheToGetTable(entity);
                case EntityType.Master:
                    return entity.InstanceCount < CEMUtil.ParamEntityInstancesThreshold;

            }
            return false;
        }

        private static bool ParameterEntityUseCacheToGetTable(CEntity m_oEntity)
        {
            int entityCount = m_oEntity.InstanceCount;
            // As a side effect, the instance count is recorded in the operation cache under "EEC"
            // and the entity id.
            CCacheManager.OperationCache.Add("EEC", m_oEntity.Id.ToString(), entityCount);

            return entityCount < CEMUtil.ParamEntityInstancesThreshold;
        }

        /// <summary>
        /// Builds a data table
        /// </summary>
        /// <param name="sDisplayText">Display text</param>
        /// <param name="sFilterText">Filter text with zero based ? parameter positioning, both values in oFilterValue and sFilterText areas will be used</param>
        /// <param name="sOrderText">Order text</param>
        /// <returns>DataTable with entity instances information</returns>
        protected DataTable InternalGetRelatedDataTable(string sDisplayText, string sFilterText, string sOrderText)
        {
            Hashtable htRelatedTables = new Hashtable();
            // Related tables are joined in SQL, so the entity and every related entity must be
            // database tables.
            if (m_oEntity.SourceType != EntitySourceType.DBTable)
            {
                throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityTableMgr_GetDataTable3,
                                                  string.Format(CResources.GetResourceString("CEntityTableMgr_NotSupportedGetRelatedDataTable", "This operation is only supported with Entities and Related Entities with SourceType equals to DBTable, Entity = {0}"), m_oEntity.Name));
            }
            IEnumerator enumerator = m_oEntity.Attributes.GetEnumerator();
            while (enumerator.MoveNext())
            {
                DictionaryEntry oEnumerator = (DictionaryEntry)enumerator.Current;
                CAttribute oAttribute = (CAttribute)oEnumerator.Value;
                if (oAttribute.RelatedEntity != null)
                {
                    if (oAttribute.RelatedEntity.SourceType != EntitySourceType.DBTable)
                    {
                         throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityTableMgr_GetDataTable3,
                                                  string.Format(CResources.GetResourceString("CEntityTableMgr_NotSupportedGetRelatedDataTable", "This operation is only supported with Entities and Related Entities with SourceType equals to DBTable, Entity = {0}"), m_oEntity.Name));
                    }
                    // One join condition per related entity name. For example, it gives
                    // "ORDERS.CUSTOMER = CUSTOMER.ID". Hashtable.Add throws if two attributes
                    // relate to the same entity.
                    htRelatedTables.Add(oAttribute.RelatedEntity.Name, string.Format("{0}.{1} = {2}.{3}", m_oEntity.Source, oAttribute.Source, oAttribute.RelatedEntity.Source, oAttribute.RelatedEntity.SurrogateKey));
                }
            }

            Dictionary<string, object> dicParameters = new Dictionary<string, object>();
            if (sFilterText.Length > 0)
                sFilterText = CEMUtil.parseWhereClause(sFilterText, dicParameters, m_oEntity, htRelatedTables, false);

            return CEntityDA.GetRelatedDataTableInt(m_oEntity.Source, m_oEntity.Type, sDisplayText, sFilterText, sOrderText, htRelatedTables, dicParameters);
        }

        protected DataTable FilterDisabledInstances(DataTable dtData, string sDisplayColumn, string sOrderColumn)
        {
            // A "*" display request returns every row, disabled ones included.
            if (sDisplayColumn != "*" && m_oEntity.Type == EntityType.Parameter && !this.m_bRetrieveDisabledInstances)
            {
                DataTable dtFilteredData = dtData.Clone();
                // Keeps rows whose disabled column is 0, ordered by sOrderColumn.
                string sFilterColumn = string.Format("{0} = 0", m_oEntity.DisabledColumnName);

                DataView dvOrdered = new DataView(dtData, sFilterColumn, sOrderColumn, DataViewRowState.CurrentRows);
                foreach (DataRowView drOrdered in dvOrdered)
                {
                    DataRow drFiltered = dtFilteredData.NewRow();
                    foreach (DataColumn dcColumn in dtFilteredData.Columns)
                    {
                        drFiltered[dcColumn.ColumnName] = drOrdered[dcColumn.ColumnName];
                    }
                    dtFilteredData.Rows.Add(drFiltered);
                }
                // The new rows are accepted so the result reports no pending changes.
                dtFilteredData.AcceptChanges();

                return dtFilteredData;
            }

            return dtData;
        }

        protected DataTable FilterDataTableFromCache(string sDisplayColumn, string sFilterColumn, object oFilterValue, string sFilterText, string sOrderColumn, string sIDsList, int iTopReturnRows, bool forceProviderOracleNumber)
        {
            // This can be the shared cached table itself, so it is only changed in the flag
            // removal below.
            DataTable dtData = this.GetDataTableFromCache(iTopReturnRows, forceProviderOracleNumber);

            string sQuotedTmpFilterCol = CDAUtil.DefaultDP.GetQuotedName(sFilterColumn);
            string sQuotedTmpOrderCol = CDAUtil.DefaultDP.GetQuotedName(sOrderColumn);

            // When nothing narrows the request, the cached table is returned as is, shared with
            // other callers.
            if (sDisplayColumn != "*" || sFilterColumn.Length > 0 || sFilterText.Length > 0 || sOrderColumn.Length > 0 || sIDsList.Length > 0 || !this.m_bRetrieveDisabledColumn || !this.m_bRetrieveDisabledInstances)
            {
                // Clone copies extended properties. The flag is removed first so a column subset
                // never claims to hold all attributes, which would make BuildEntityListFromTable
                // build entities from partial rows.
                if (dtData.ExtendedProperties.ContainsKey(CEMUtil.DataTableContainsAllAttribs))
                    dtData.ExtendedProperties.Remove(CEMUtil.DataTableContainsAllAttribs);

                DataTable dtModified = dtData.Clone();

                if (sDisplayColumn != "*")
                {
                    // Loop through all the columns and remove the ones that are not displayed
                    string[] _sDisplayColumns = sDisplayColumn.Split(',');
                    string[] _sDataGridColumns;

                    // The surrogate key is always kept, plus any filter, order and disabled
                    // columns. Empty entries are ignored in the match below.
                    if (_sDisplayColumns.Length == 1)
                    {
                        _sDataGridColumns = new string[] { m_oEntity.SurrogateKey, sDisplayColumn, 
                                                             sQuotedTmpFilterCol.Length > 0 ? sQuotedTmpFilterCol : string.Empty, 
                                                             sQuotedTmpOrderCol.Length > 0 ? sQuotedTmpOrderCol : string.Empty, 
                                                             m_bRetrieveDisabledColumn ? m_oEntity.DisabledColumnName : string.Empty};
                    }
                    else
                    {
                        // Slots 0 to 4 are fixed and the remaining display columns start at slot
                        // 5. For example, three display columns give an array of 7, with
                        // display[1] and display[2] at slots 5 and 6.
                        _sDataGridColumns = new string[4 + _sDisplayColumns.Length];
                        _sDataGridColumns[0] = m_oEntity.SurrogateKey;
                        _sDataGridColumns[1] = _sDisplayColumns[0];
                        _sDataGridColumns[2] = sQuotedTmpFilterCol.Length > 0 ? sQuotedTmpFilterCol : string.Empty;
                        _sDataGridColumns[3] = sQuotedTmpOrderCol.Length > 0 ? sQuotedTmpOrderCol : string.Empty;
                        _sDataGridColumns[4] = m_bRetrieveDisabledColumn ? m_oEntity.DisabledColumnName : string.Empty;
                        for (int i = 1; i < _sDisplayColumns.Length; i++)
                        {
                            _sDataGridColumns[4 + i] = _sDisplayColumns[i];
                        }
                    }

                    foreach (DataColumn dc in dtData.Columns)
                    {
                        bool bKeepColumn = false;
                        foreach (string sDGColumn in _sDataGridColumns)
                        {
                            if (dc.ColumnName.Length > 0 && sDGColumn.Length > 0)
                            {
                                // Display entries come from QuotedSource, so a column matches by
                                // its raw name or its quoted name, ignoring case.
                                if (String.Equals(dc.ColumnName, sDGColumn, StringComparison.OrdinalIgnoreCase) || String.Equals(CDAUtil.DefaultDP.GetQuotedName(dc.ColumnName), sDGColumn, StringComparison.OrdinalIgnoreCase))
                                {
                                    bKeepColumn = true;
                                    break;
                                }
                            }
                        }
                        if (!bKeepColumn)
                        {
                            // Columns are removed from the clone while iterating the cached
                            // table's columns, so the enumeration is not disturbed.
                            dtModified.Columns.Remove(dc.ColumnName);
                        }
                    }
                }
                else
                {
                    //Remove DisabledColumnName when not neccessary
                    if (m_oEntity.Type == EntityType.Parameter && !this.m_bRetrieveDisabledColumn)
                    {
                        // Needed so the full-width result of a Parameter entity drops its disabled
                        // column when that column is not requested.
                        dtModified.Columns.Remove(m_oEntity.DisabledColumnName);
                    }
                }

                // Builds the DataView filter: the equality filter first, then the caller's text,
                // each parenthesized and joined by AND.
                string sWhere = sFilterColumn.Length > 0 ? String.Format("({0} = {1})", sQuotedTmpFilterCol, CEMUtil.GetQuotedValue(oFilterValue, m_oEntity.GetAttributeFromSource(sFilterColumn).Type)) : string.Empty;
                sWhere += sFilterText.Length > 0 ? String.Format("{0}({1})", (sWhere.Length > 0 ? " AND " : String.Empty), sFilterText) : String.Empty;

                if (m_oEntity.Type != EntityType.Master)
                {
                    // For non-Master entities, disabled rows are excluded unless
                    // RetrieveDisabledInstances is true, which holds only for Parameter entities.
                    sWhere += this.RetrieveDisabledInstances ? String.Empty : String.Format("{0}({1} = 0)", (sWhere.Length > 0 ? " AND " : string.Empty), m_oEntity.DisabledColumnName);
                }

                // Adapts SQL-style filter text to DataView expression syntax against the cached
                // columns.
                sWhere = CEMUtil.parseDataViewFilter(dtData, sWhere, m_oEntity);
                DataView dvModified = new DataView(dtData, sWhere, sOrderColumn, DataViewRowState.CurrentRows);
                string[] arrIDsList = null;
                if (!UtilCommons.IsNull(sIDsList) && sIDsList.Length > 0)
                {
                    // Spaces are stripped and the IDs sorted for BinarySearch. IDs compare as
                    // text, so "3, 1,10" becomes ["1","10","3"].
                    arrIDsList = sIDsList.Replace(" ", string.Empty).Split(',');
                    Array.Sort(arrIDsList, new CaseInsensitiveComparer());
                }

                foreach (DataRowView drv in dvModified)
                {
                    // Without an ID list every filtered row is kept; otherwise only rows whose
                    // surrogate key text is in the list.
                    if (arrIDsList == null || (arrIDsList != null && Array.BinarySearch(arrIDsList, drv[m_oEntity.SurrogateKey].ToString()) >= 0))
                    {
                        DataRow dr = dtModified.NewRow();

                        foreach (DataColumn dc in dtModified.Columns)
                        {
                            dr[dc.ColumnName] = drv[dc.ColumnName];
                        }

                        dtModified.Rows.Add(dr);
                    }
                }
                dtModified.AcceptChanges();
                // RealRowCount is the row count after filtering and ID matching.
                dtModified.ExtendedProperties.Add("RealRowCount", dtModified.Rows.Count);

                return dtModified;
            }

            return dtData;
        }

        protected DataTable GetDataTableFromCache(int iTopReturnRows, bool forceProviderOracleNumber)
        {
            // Get data table from instances cache table
            DataTable dtData = (DataTable)CCacheManager.GlobalCache.GetData("ET", m_oEntity.Id.ToString());
            // One cached table per entity under "ET" and the entity id. It is built on the first
            // miss and shared by all later calls.
            if (dtData == null)
            {
                // The column list holds the surrogate key and every attribute source. Parameter
                // entities add the disabled column, then come the GUID key when defined, the
                // final-entity column and the system columns.
                StringBuilder oAttributes = new StringBuilder(m_oEntity.SurrogateKey);

                foreach (DictionaryEntry oEnumerator in m_oEntity.Attributes)
                {
                    CAttribute oAttribute = (CAttribute)oEnumerator.Value;
                    oAttributes.Append(",");
                    oAttributes.Append(oAttribute.Source);
                }

                if (m_oEntity.Type == EntityType.Parameter)
                {
                    oAttributes.Append(",");
                    oAttributes.Append(m_oEntity.DisabledColumnName);
                }

                if (!string.IsNullOrEmpty(m_oEntity.SurrogateGuidKey))
                {
                    oAttributes.Append(",");
                    oAttributes.Append(m_oEntity.SurrogateGuidKey);
                }

                oAttributes.Append(",");
                oAttributes.Append(m_oEntity.FinalEntColumnName);

                oAttributes.Append(getSystemAttributesColumns(m_oEntity));

                // Replicated entities read every column instead of the listed ones.
                if (m_oEntity.Replicated)
                    dtData = this.GetEntityInstancesTable("*", string.Empty, null, string.Empty, string.Empty, string.Empty, iTopReturnRows, forceProviderOracleNumber);
                else
                    dtData = this.GetEntityInstancesTable(oAttributes.ToString(), string.Empty, null, string.Empty, string.Empty, string.Empty, iTopReturnRows, forceProviderOracleNumber);

                // Only unlimited reads are cached, so a table cut by a row limit never becomes the
                // shared table.
                if (iTopReturnRows <= 0)
                    CCacheManager.GlobalCache.Add("ET", m_oEntity.Id.ToString(), dtData);
            }
            return dtData;
        }

        /// <summary>
        /// Returns each column with a leading comma, for example ",baGuid,baCreatedTime". Parameter
        /// and Port entities skip both columns. Master entities skip baGuid and include
        /// baCreatedTime only when named "WFUSER"; other types include both.
        /// </summary>
        private String getSystemAttributesColumns(CEntity entity)
        {
            bool genBaCreatedTime, genBaGuid;
            switch (entity.Type)
            {
                case EntityType.Parameter:
                case EntityType.Port:
                    genBaGuid = genBaCreatedTime = false;
                    break;
                case EntityType.Master:
                    genBaGuid = false;
                    genBaCreatedTime = "WFUSER".Equals(entity.Name);
                    break;
                default:
                    genBaGuid = genBaCreatedTime = true;
                    break;
            }
            StringBuilder result = new StringBuilder();
            entity.SystemAttributes.Keys.Iter(attr =>
                {
                    if ("baCreatedTime".Equals(attr))
                    {
                        if (genBaCreatedTime)
                        {
                            result.Append(",").Append(attr);
                        }
                    }
                    else if ("baGuid".Equals(attr))
                    {
                        if (genBaGuid)
                        {
                            result.Append(",").Append(attr);
                        }
                    }
                    else
                    {
                        result.Append(",").Append(attr);
                    }
                });
            return result.ToString();
        }

        public DataTable GetEntityInstanceFromCache(Object surrogateKeyValue)
        {
            // A null key returns an empty table with the cached schema. Constraints are cleared
            // and the key is made nullable so a new row can be added before it has a key.
            if (UtilCommons.IsNull(surrogateKeyValue))
            {
                DataTable resultado = GetDataTableFromCache(-1, false).Clone();
                resultado.Constraints.Clear();
                resultado.Columns[m_oEntity.SurrogateKey].AllowDBNull = true;
                return resultado;
            }

            DataTable instanceCache = (DataTable)CCacheManager.GlobalCache.GetData("EIR", CEMUtil.GetEntityInstanceCacheKey(m_oEntity.Id, surrogateKeyValue));
            // An empty cached entry counts as a miss and is looked up again.
            if (instanceCache == null || instanceCache.Rows.Count == 0)
            {
                instanceCache = this.GetDataTable(m_oEntity.SurrogateKey, surrogateKeyValue);
                // Empty results are never cached, and nothing is cached while a
                // "runLDAPSynchronization" entry is present.
                if (instanceCache.Rows.Count > 0 && CCacheManager.GlobalCache.GetData("runLDAPSynchronization", "runLDAPSynchronization") == null)
                {
                    CCacheManager.GlobalCache.Add("EIR", CEMUtil.GetEntityInstanceCacheKey(m_oEntity.Id, surrogateKeyValue), instanceCache, CEMUtil.EntityTableCacheExpiration);
                }
            }

            return instanceCache;
        }


        /// <summary>
        /// Builds a data table with all of the information of the selected entity (based on filter criteria if specified)
        /// </summary>
        /// <param name="sDisplayColumn">Display column</param>
        /// <param name="sFilterColumn">Filter column</param>
        /// <param name="oFilterValue">Filter value</param>
        /// <param name="sFilterText">Filter text with zero based ? parameter positioning, both values in oFilterValue and sFilterText areas will be used</param>
        /// <param name="sOrderColumn">Order column</param>
        /// <param name="sIDsList">IDs list</param>
        /// <param name="iTopReturnRows">Amount of top of returned rows</param>
        /// <param name="forceProviderOracleNumber">Indicates if the query should force to use the OracleNumber in SDK instead of number in XML, Oracle SDK wants certain content but it has Latin problems</param>
        /// <returns>DataTable data</returns>
        protected DataTable GetEntityInstancesTable(string sDisplayColumn, string sFilterColumn, object oFilterValue, string sFilterText, string sOrderColumn, string sIDsList, int iTopReturnRows, bool forceProviderOracleNumber)
        {
            PrireNor.EntityManager.Interfaces.CustomSource.ICustomVirtualizationDA customVirtualDA = null;
            ICustomProviderDA customProviderDA = null;
            DataSet dsVirtual = null;

            string sQuotedFilterColumn = CDAUtil.DefaultDP.GetQuotedName(sFilterColumn);
            string sQuotedOrderColumn = CDAUtil.DefaultDP.GetQuotedName(sOrderColumn);

            try
            {
                DataTable dtInstancesFromDB = null;

                // Create selection filter to use in the virtual module
                //Rout the filter to the right attribute
                CAttribData dFilter = CEMUtil.getAttribData(sFilterColumn, oFilterValue, m_oEntity);
                CAttribData dOrderBy = CEMUtil.getAttribData(sOrderColumn, DBNull.Value, m_oEntity);

                Dictionary<string, object> dicParameters = new Dictionary<string, object>();
                List<CAttribute> filteredAttributes = new List<CAttribute>();
                // Backslash-escaped quotes become doubled quotes before parsing. For example,
                // "name = 'O\'Neil'" becomes "name = 'O''Neil'".
                sFilterText = sFilterText.Replace("\\'", "''");
                // Parsing fills dicParameters with the values to bind and lists the attributes the
                // filter touches.
                string sWhere = sFilterText.Length > 0 ? CEMUtil.parseWhereClause(sFilterText, dicParameters, m_oEntity, null, false, out filteredAttributes) : string.Empty;

                bool mustDoLocalSearch = MustDoLocalSearch(filteredAttributes);

                // The local table is read for database tables, entities with cache timeouts, ID
                // lists, forced reads, replicated entities or local searches. Otherwise it stays
                // null until the external branch refreshes it.
                if (((m_oEntity.SourceType == EntitySourceType.DBTable) ||
                    (m_oEntity.InstanceCacheTimeOut > 0 || m_oEntity.GlobalCacheTimeOut > 0 ||
                    sIDsList.Length > 0 || m_bForceDataTableFromDB ||
                    m_oEntity.Replicated)) || mustDoLocalSearch)
                {
                    dtInstancesFromDB = ((PublicBusinessKey)ServiceLocator.GlobalLazyComponentForLegacyCode<IBusinessKeyServiceLocatorWrapper>.Service.PublicBusinessKey).EntityDAFacade.GetEntityInstancesTableInt(m_oEntity,
                        sDisplayColumn, sQuotedFilterColumn, oFilterValue, sQuotedOrderColumn, sWhere, sIDsList, m_bFillSchema,
                        m_oEntity.ClosedInstancesTable, dicParameters, dFilter,
                        dOrderBy, iTopReturnRows, forceProviderOracleNumber);
                }

                switch (m_oEntity.SourceType)
                {
                    case EntitySourceType.DBTable:
                        // Convert the columns that are marked as encrypted
                        CEntity.ChangeEncryptedColumnsFromInstances(m_oEntity, ref dtInstancesFromDB);
                        break;
                    case EntitySourceType.ExternalSource:
                        // Verify the cache time out.  If the last refresh of the cache is in the range get
                        // the entities from the cache, if the cache time is null, never ge the entities from cache
                        bool checkExternalSource;
                        // ID lists, forced reads, replicated entities and local searches use only
                        // local rows. Otherwise the cache timeouts decide whether the provider is
                        // queried.
                        if (sIDsList.Length > 0 || m_bForceDataTableFromDB ||
                            m_oEntity.Replicated || mustDoLocalSearch)
                        {
                            checkExternalSource = false;
                        }
                        else
                        {
                            checkExternalSource = CEMUtil.CheckEntityCacheTimeouts(m_oEntity, dtInstancesFromDB);
                        }

                        // verify if some instance from the external source has been modified
                        if (checkExternalSource)
                        {
                            //Initial Virtualization
                            var entityClassInterface = (CEntityClassInterface)m_oEntity;

                            Dictionary<string, object> parameters = new Dictionary<string, object>();
                            // The newer interface gets parameterized filter text with values in
                            // parameters; the older one gets the raw text.
                            var filterWithParameters = sFilterText.Length > 0 ? CEMUtil.parseWhereClause(sFilterText, parameters, m_oEntity, null, true) : string.Empty;

                            var filterNewVirtualInterface = AddDefaultFilterAndParseFilterForClassInterface(sQuotedFilterColumn, oFilterValue, filterWithParameters);

                            customProviderDA = CEntityAssemblyManager.GetCustomProviderDAClass(
                                new Prirenor.Metadata.Provider.Provider
                            {
                                CatalogName = m_oEntity.ProviderName, 
                                Id = m_oEntity.GuidProvider
                            }, 
                            new Prirenor.Metadata.Assembly.Assembly
                                {
                                    CatalogName = m_oEntity.AssemblyProviderName
                            }, 
                                new Prirenor.Metadata.Assembly.AssemblyClass
                            {
                                    CatalogName = m_oEntity.ClassProviderName,
                                    Id = m_oEntity.GuidAssemblyClass
                            }, m_oEntity.ProviderMetadata);

                            customVirtualDA = CEntityAssemblyManager.GetCustomVirtualizationDAClass(customProviderDA, 
                                new Prirenor.Metadata.Assembly.Assembly { CatalogName = m_oEntity.AssemblyEntityName }, 
                                m_oEntity.ClassEntityName,
                                    m_oEntity.FullClassEntityName,
                                    m_oEntity.EntityMetadata);
                            if (customVirtualDA is IEntityVirtualDA11)
                            {
                                dsVirtual = ((IEntityVirtualDA11) customVirtualDA).GetEntityInstancesTable(m_oEntity.ExternalSource, m_oEntity.BusinessKeyMetadata.Columns, m_oEntity.AllAttributeExternalSources, filterNewVirtualInterface, m_bFillSchema, iTopReturnRows, parameters);
                            }
                            else
                            {
                                var filterOldVirtualInterface = AddDefaultFilterAndParseFilterForClassInterface(sQuotedFilterColumn, oFilterValue, sFilterText);
                                dsVirtual = customVirtualDA.GetEntityInstancesTable(m_oEntity.ExternalSource, m_oEntity.BusinessKeyMetadata.Columns, m_oEntity.AllAttributeExternalSources, filterOldVirtualInterface, m_bFillSchema, iTopReturnRows);
                            }

                            // A provider that returns no tables makes the whole call return null.
                            if (dsVirtual.Tables.Count == 0)
                            {
                                return null;
                            }

                            DataTable instancesFromExternalSource = dsVirtual.Tables[0];

                            // Update the data table on the local DB
                            CEMUtil.UpdateInstancesCache(entityClassInterface, instancesFromExternalSource);

                            // Update the last refresh of this cache
                            CEMUtil.SetGlobalCacheDate(m_oEntity, DateTime.Now);

                            //Normalize WS where

                            sWhere = sWhere.Replace("\r\n", "");

                            // must fill the table again to get the data updated with the new instances
                            dtInstancesFromDB = ((PublicBusinessKey)ServiceLocator.GlobalLazyComponentForLegacyCode<IBusinessKeyServiceLocatorWrapper>.Service.PublicBusinessKey).EntityDAFacade.GetEntityInstancesTableInt(m_oEntity,
                                    sDisplayColumn, sQuotedFilterColumn, oFilterValue, sQuotedOrderColumn, sWhere, sIDsList, m_bFillSchema,
                                    m_oEntity.ClosedInstancesTable, dicParameters, dFilter,
                                    dOrderBy, iTopReturnRows, forceProviderOracleNumber);

                            // Local rows missing from the provider's result are treated as
                            // deleted. This check runs only after the refreshed local table has
                            // been read.
                            CEMUtil.CheckDeletedInstancesInExtSrc(entityClassInterface, instancesFromExternalSource, dtInstancesFromDB);
                        }

                        // The cache date column exists only in local rows of external entities. It
                        // is removed before the table reaches callers.
                        dtInstancesFromDB.Columns.Remove("BAInstanceCacheDate");

                        // Convert the columns that are marked as encrypted
                        CEntity.ChangeEncryptedColumnsFromInstances(m_oEntity, ref dtInstancesFromDB);

                        break;
                    case EntitySourceType.ClassInterface:
                        throw new CEntityManagerException(BaseApplicationException.ENumberError.eEntityTypeError,
                            string.Format(CResources.GetResourceString("CEntityTableMgr_TypeNotSupported", "CEntityManager (Id {0}) - Entity source type not supported."), m_oEntity.Id));
                    default:
                        return null;
                }

                // The primary key on the surrogate key enables Rows.Find in GetDataTable(string,
                // object). It replaces any constraints loaded from the source.
                dtInstancesFromDB.Constraints.Clear();
                dtInstancesFromDB.Constraints.Add("PK_" + m_oEntity.Source, dtInstancesFromDB.Columns[m_oEntity.SurrogateKey], true);

                // Check if the data table contains all the attributes
                if (mustDoLocalSearch)
                {
                    // Marks that rows hold every attribute, so entities can be built straight from
                    // them.
                    dtInstancesFromDB.ExtendedProperties.Add(CEMUtil.DataTableContainsAllAttribs, "1");
                }

                return dtInstancesFromDB;
            }
            catch (CustomVirtualizationException e)
            {
                throw new ExternalProviderException(BaseApplicationException.ENumberError.eExternalProviderExceptionVirtualization, "[Virtualization] - Error on the External Source", e);
            }
            finally
            {
                // Runs on success and on failure, so the provider and the data set are released on
                // every path.
                if (dsVirtual != null) dsVirtual.Dispose();
                if (customProviderDA != null) ((IDisposable)customProviderDA).Dispose();
            }

        }

        /// <summary>
        /// Non-replicated external entities search locally only when a filtered attribute is
        /// excluded from the external source. Every other entity always searches locally.
        /// </summary>
        private bool MustDoLocalSearch(List<CAttribute> filteredAttributes)
        {
            if (m_oEntity.SourceType == EntitySourceType.ExternalSource && !m_oEntity.Replicated)
            {
                foreach (CAttribute oAttribute in filteredAttributes)
                {
                    if (oAttribute.ExcludeFromExternalSource)
                    {
                        return true;
                    }
                }
                return false;
            }
            return true;
        }

        private string AddDefaultFilterAndParseFilterForClassInterface(string sFilterColumn, object oFilterValue, string sFilterText)
        {
            string filter = m_oEntity.ExternalSourceFilter;
            // The equality filter is appended only for attributes the provider knows. An empty
            // value becomes "IS NULL", for example "CODE IS NULL ".
            if (!UtilCommons.IsEmpty(sFilterColumn) && !m_oEntity.GetAttributeFromSource(sFilterColumn).ExcludeFromExternalSource)
            {
                if (!UtilCommons.IsEmpty(oFilterValue))
                {
                    filter += string.Format("{0} = {1} ", sFilterColumn, CDAUtil.GetQuotedValue(oFilterValue));
                }    
                else
                {
                    //Fire "where IS NULL " when an attribute equals null
                    filter += string.Format("{0} IS NULL ", sFilterColumn);
                }
                    
            }

            // Joins the default filter and the text with AND only when both are non-empty. For
            // example, "A = 1 " and "B > 2" give "A = 1  AND B > 2".
            filter = string.Format("{0} {1} {2}", filter, filter.Length > 0 && sFilterText.Length > 0 ? "AND" : string.Empty, sFilterText).Trim();
            filter = filter.Replace("\r\n", "");
            StringBuilder filterBuiler = new StringBuilder(filter);

            foreach (Match match in oRegExp.Matches(filter))
            {
                //If we are in a string skip it
                string[] split = filter.Substring(0, match.Index).Split('\'');
                // An even split length means an odd number of quotes before the match, so the
                // match sits inside a literal and is left alone.
                if (split.Length%2 == 0)
                    continue;

                string attrib = match.Groups[5].Success ? match.Groups[5].Captures[0].Value : match.Groups[3].Captures[0].Value;
                string op = match.Groups[6].Captures[0].Value.Trim();
                string val = match.Groups[7].Captures[0].Value.Trim();

                // Skips the "1=1" guard added by InternalGetDataTable.
                if (attrib == "1")
                {
                    continue;
                }
                // Names may be local sources or external source names; both are accepted.
                CAttribute oAttribute = m_oEntity.GetAttributeFromSource(attrib) ?? m_oEntity.GetAttributeFromExtSource(attrib);

                // Unknown names drop text up to the first ")" and restart at the next "(".
                if (oAttribute == null)
                {
                    //Remove clause
                    int filterBuilerLength = filterBuiler.ToString().Length;
                    int indexEndClausule = filterBuiler.ToString().IndexOf(")");
                    string tail = filterBuiler.ToString().Substring(indexEndClausule, filterBuilerLength - filterBuiler.ToString().IndexOf(")"));
                    indexEndClausule = tail.IndexOf("(");
                    if (indexEndClausule > 0)
                    {
                        filterBuiler = new StringBuilder();
                        filterBuiler.Append(tail.Substring(indexEndClausule, tail.Length - indexEndClausule));
                    }
                }
                else if (oAttribute.IdRelatedEntity > 0 && oAttribute.RelatedEntity.SourceType == EntitySourceType.ExternalSource)
                {
                    // Filters on attributes whose related entity is external allow only = and <>,
                    // with an integer key or null. The value is rewritten to the related entity's
                    // key filter.
                    if (op != "=" && op != "<>")
                    {
                        throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityTableMgr_UnsupportedOperationFilter,
                            String.Format("Cannot use operand {0} when using filter in attributes with virtual related entity - filter text: {1}",
                                op, match.Value));
                    }
                    if (val != "null")
                    {
                        if (!UtilCommons.CanConvertToType(typeof(int), val))
                        {
                            throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityTableMgr_InvalidValueVirtualFilter,
                                String.Format("Cannot use non integer values when using filter in attributes with virtual related entity - filter text: {0}", match.Value));
                        }
                        filterBuiler.Replace(match.Value.Trim(), CEMUtil.GetRelatedEntityKeyAttribFilterText(oAttribute, Convert.ToInt32(val), op == "="));
                    }
                    else
                    {
                        filterBuiler.Replace(match.Value.Trim(), String.Format("{0} {1} {2}", oAttribute.ExternalSource, op, val).Trim());
                        // Turns "= null" and "!= null" into "is null" and "is not null", since SQL
                        // needs IS for null comparisons.
                        filterBuiler.Replace(" != null", " is not null");
                        filterBuiler.Replace("!=null", " is not null");
                        filterBuiler.Replace(" = null", " is null");
                        filterBuiler.Replace("=null", " is null");
                    }
                }
                //If the user is using the like operator then we have to adapt the filter for case sensitive
                else if (String.Equals(op, "LIKE", StringComparison.OrdinalIgnoreCase) && CDAUtil.DatabaseProperties.CaseSensitive)
                {
                    String val2Filter;
                    // val[1] is the first character after the opening quote. For example, 'ab%'
                    // gives "((X LIKE 'A%' OR X LIKE 'a%') AND UPPER(X) LIKE UPPER('ab%'))". The
                    // plain prefix lets a case-sensitive source narrow rows before the UPPER
                    // comparison.
                    char charLiteral = val[1];
                    if (char.IsLetter(charLiteral))
                    {
                        val2Filter = String.Format(
                            "(({0} LIKE '{1}%' OR {0} LIKE '{2}%') AND UPPER({0}) LIKE UPPER({3}))",
                                             oAttribute.ExternalSource,
                                             char.ToUpper(charLiteral),
                                             char.ToLower(charLiteral),
                                             val
                                                ).Trim();
                    }
                    else
                    {
                        val2Filter = String.Format(
                            "(UPPER({0}) LIKE UPPER({1}))",
                                             oAttribute.ExternalSource,
                                             val
                                                ).Trim();                        
                    }
                    filterBuiler.Replace(match.Value.Trim(), val2Filter);
                }
                else if (oAttribute.ExcludeFromExternalSource)
                {
                    //Avoid choke mapping exist when actual filter pieces refers to the dynamic attributes
                    filterBuiler.Replace(match.Value.Trim() + " AND", string.Empty);
                    filterBuiler.Replace(match.Value.Trim() + " OR", string.Empty);
                    // Clear filter when begins with AND
                    filterBuiler.Replace("AND " + match.Value.Trim(), string.Empty);
                    filterBuiler.Replace("OR " + match.Value.Trim(), string.Empty);
                    filterBuiler.Replace(match.Value.Trim(), string.Empty);
                    filterBuiler.Replace("() AND", string.Empty);
                    filterBuiler.Replace("() OR", string.Empty);
                }
                else
                {
                    // Rewrites the comparison to use the provider's column name.
                    filterBuiler.Replace(match.Value.Trim(), string.Format("{0} {1} {2}", oAttribute.ExternalSource, op, val).Trim());
                }
            }
            return filterBuiler.ToString();
        }

        /// <summary>
        /// Builds a list of entities from all of the rows of the filtered table
        /// </summary>
        /// <param name="sFilterAttrib">Filter attribute</param>
        /// <param name="oFilterValue">Filter value</param>
        /// <param name="sFilterText">Filter text with zero based ? parameter positioning, both values in oFilterValue and sFilterText areas will be used</param>
        /// <param name="sOrderAttrib">Order attribute</param>
        /// <param name="bFilterDisabled">Filter by disabled</param>
        /// <returns>ArrayList of CEntity objects</returns>
        protected CEntity[] InternalGetEntityList(string sFilterAttrib, object oFilterValue, string sFilterText, string sOrderAttrib, bool bFilterDisabled)
        {
            #region Retrieving Entity Columns
            string lstColumns = string.Empty;
            foreach (CAttribute oAttr in m_oEntity.Attributes.Values)
            {
                // On the cache path only the first attribute is requested. Otherwise every
                // attribute name is joined with commas.
                if (this.UseCacheToGetTable())
                {
                    lstColumns = oAttr.Name;
                    break;
                }
                else
                    lstColumns += oAttr.Name + ",";
            }
            // Strips the trailing comma left by the loop.
            lstColumns = (lstColumns.LastIndexOf(",") > -1) ? lstColumns.Remove(lstColumns.Length - 1, 1) : lstColumns;
            #endregion
            // Searches for the entity with the attribute 
            return BuildEntityListFromTable(InternalGetDataTable(lstColumns, -1, sFilterAttrib, -1, oFilterValue, sOrderAttrib, -1, sFilterText, string.Empty, -1, false), bFilterDisabled);
        }

        /// <summary>
        /// Builds a list of entities from all of the rows of the filtered table
        /// </summary>
        /// <param name="sFilterAttrib">Filter attribute</param>
        /// <param name="oFilterValue">Filter value</param>
        /// <param name="sFilterText">Filter text with zero based ? parameter positioning, both values in oFilterValue and sFilterText areas will be used</param>
        /// <param name="sOrderAttrib">Order attribute</param>
        /// <param name="bFilterDisabled">Filter by disabled</param>
        /// <param name="iTopReturnRows">Amount of top of returned rows</param>
        /// <returns>ArrayList of CEntity objects</returns>
        protected CEntity[] InternalGetEntityList(string sFilterAttrib, object oFilterValue, string sFilterText, string sOrderAttrib, bool bFilterDisabled, int iTopReturnRows)
        {
            #region Retrieving Entity Columns
            string lstColumns = string.Empty;
            foreach (CAttribute oAttr in m_oEntity.Attributes.Values)
            {
                // Only the first attribute is requested. Entities are built by key or from flagged
                // full rows, so the display column does not limit them.
                lstColumns = oAttr.Name;
                break;
            }
            #endregion

            // Searches for the entity with the attribute 
            return BuildEntityListFromTable(InternalGetDataTable(lstColumns, -1, sFilterAttrib, -1, oFilterValue, sOrderAttrib, -1, sFilterText, string.Empty, iTopReturnRows, false), bFilterDisabled);
        }

        /// <summary>
        /// Builds a list of entities from all of the rows of the filtered table
        /// </summary>
        /// <param name="idFilterAttrib">Filter attribute</param>
        /// <param name="oFilterValue">Filter value</param>
        /// <param name="sFilterText">Filter text with zero based ? parameter positioning, both values in oFilterValue and sFilterText areas will be used</param>
        /// <param name="idOrderAttrib">Order attribute</param>
        /// <param name="bFilterDisabled">Filter by disabled</param>
        /// <returns>ArrayList of CEntity objects</returns>
        protected CEntity[] InternalGetEntityList(int idFilterAttrib, object oFilterValue, string sFilterText, int idOrderAttrib, bool bFilterDisabled)
        {
            #region Retrieving Entity Columns
            int idAttr = -1;
            // The first attribute's id is used; with no attributes the id stays -1 and every
            // column is selected.
            foreach (CAttribute oAttr in m_oEntity.AttributesID.Values)
            {
                idAttr = oAttr.Id;
                break;
            }
            #endregion

            // Searches for the entity with the attribute 
            return BuildEntityListFromTable(InternalGetDataTable(string.Empty, idAttr, string.Empty, idFilterAttrib, oFilterValue, string.Empty, idOrderAttrib, sFilterText, string.Empty, -1, false), bFilterDisabled);
        }

        protected int InternalGetEntityListCount(string sFilterText)
        {
            return ((PublicBusinessKey)ServiceLocator.GlobalLazyComponentForLegacyCode<IBusinessKeyServiceLocatorWrapper>.Service.PublicBusinessKey).EntityDAFacade.GetEntityTableCount(m_oEntity.Source, sFilterText);
        }
        #endregion

        #region Helper methods

        protected CEntity[] BuildEntityListFromTable(DataTable dtEntities, bool bFilterDisabled)
        {
            CEntity[] arrEntities = null;

            if (dtEntities != null)
            {
                arrEntities = new CEntity[dtEntities.Rows.Count];
                int iEntities = 0;
                bool bDataTableHasAllAttribs = dtEntities.ExtendedProperties.Contains(CEMUtil.DataTableContainsAllAttribs);
                bool bDataTableIsVirtual = m_oEntity.IsVirtualOrReplicated;
                foreach (DataRow dr in dtEntities.Rows)
                {
                    CEntity oEntity;

                    // Virtual and replicated entities are always loaded by key. Rows are used
                    // directly only when the table is flagged as holding all attributes.
                    if (bDataTableIsVirtual)
                    {
                        oEntity = CEntityManager.GetEntity(m_oEntity.Id, dr[m_oEntity.SurrogateKey]);
                    }
                    else if (bDataTableHasAllAttribs)
                    {
                        oEntity = CEntityManager.GetEntityFromDataRow(m_oEntity.Id, dr[m_oEntity.SurrogateKey], dr);
                    }
                    else
                    {
                        oEntity = CEntityManager.GetEntity(m_oEntity.Id, dr[m_oEntity.SurrogateKey]);
                    }

                    // Filter the disabled entities
                    if (!bFilterDisabled || (bFilterDisabled && !oEntity.Disabled))
                    {
                        arrEntities[iEntities++] = oEntity;
                    }
                }

                // Remove the extra indexes
                if (bFilterDisabled)
                {
                    CEntity[] arrFilteredEntities = new CEntity[iEntities];
                    for (int i = 0; i < iEntities; i++)
                    {
                        arrFilteredEntities[i] = arrEntities[i];
                    }
                    return arrFilteredEntities;
                }
                else
                {
                    return arrEntities;
                }
            }
            else
            {
                // A null table, as from an external provider with no result, gives an empty array.
                return new CEntity[0];
            }
        }

        static string ParceFilter(string sFilterText)
        {
            // If the filter is external
            if (sFilterText.IndexOf(".") > 0)
            {
                int start = sFilterText.IndexOf(".");
                int len = sFilterText.Length;
                string tran = sFilterText.Substring(start, len - start);

                start = tran.IndexOf(" ");
                len = tran.Length;
                string field = tran.Substring(0, start);
                sFilterText = sFilterText.Replace(field, "");
            }

            return sFilterText;
        }
        #endregion

    }
}
