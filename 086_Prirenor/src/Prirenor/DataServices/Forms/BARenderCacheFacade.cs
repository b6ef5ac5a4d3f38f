/*
 * Reads and writes the cached form renders and the per-user offline change sets built from them.
 * Simple lookups and saves go through the inherited _persistenceManager with VisionParameter
 * lists. The other reads and the one update run hand-written SQL on a fresh IDataProvider from
 * CDatabaseFactory, which fills a named table in a DataSet. The rows of that table are copied into
 * BARenderData, BAOfflineChangeSet or BAOffAccess objects. Each SQL method adds its parameters,
 * runs RunQuery, clears the parameters, maps the rows and disposes the DataSet in a finally block.
 * BAOFFRENDER rows link a BARENDERDATA row to a BAOFFLINECHANGESET row, and BAOFFACCESS rows point
 * at a change set.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Prirenor.BusinessEntities.Forms;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Persistence;
using Prirenor.Persistence.Parameter;

namespace Prirenor.DataServices.Forms
{
    /// <summary>
    /// Holds no state of its own beyond what the base class provides; every SQL method creates its
    /// own IDataProvider, so two calls never share parameters or result sets.
    /// </summary>
    public class BARenderCacheFacade : BaseDataFacade 
    {
        /// <summary>
        /// Internal, so only code in this assembly can create the facade; both arguments go
        /// straight to BaseDataFacade, which is where the _persistenceManager used by the lookup
        /// and save methods comes from.
        /// </summary>
        internal BARenderCacheFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext) : base(persistenceManager, parentDataContext) { }

        /// <summary>
        /// Finds the cached render for one form and language; the boolean argument of the language
        /// parameter is !idLanguage.HasValue, so it is true exactly when the caller passes no
        /// language.
        /// </summary>
        public  BARenderCache GetBARenderCache(Guid guidForm, int? idLanguage)
        {
            var vp = new List<VisionParameter>();
            vp.Add(new VisionParameter("@guidForm", EDataType.Guid, 0, guidForm));
            vp.Add(new VisionParameter("@idLanguage", EDataType.Int, 0, !idLanguage.HasValue, idLanguage));

            return _persistenceManager.LoadFirst<BARenderCache>("GuidForm = @guidForm AND idLanguage = @idLanguage", vp);
        }

        /// <summary>
        /// Hands the entity to the persistence manager's CreateOrUpdateEntity, which chooses
        /// between insert and update; the other CreateOrUpdate methods in this class follow the
        /// same one-line pattern for their own entity types.
        /// </summary>
        public void CreateOrUpdateBARender(BARenderCache cache)
        {
            _persistenceManager.CreateOrUpdateEntity(cache);
        }

        public void DeleteRenderCache()
        {
            _persistenceManager.Delete<BARenderCache>("");
        }

		/// <summary>
		/// Removes only the cached render rows whose GuidForm equals the given form, so caches for
		/// other forms stay in place.
		/// </summary>
		public void DeleteRenderCache(Guid guidForm)
		{
			var vp = new List<VisionParameter>();
			vp.Add(new VisionParameter("@guidForm", EDataType.Guid, 0, guidForm));
			_persistenceManager.Delete<BARenderCache>("GuidForm = @guidForm", vp);
		}

        public void CreateOrUpdateBARenderData(BARenderData cache)
        {
            _persistenceManager.CreateOrUpdateEntity(cache);
        }

        /// <summary>
        /// Maps workflow class ids to the active render data shared by all users, meaning rows with
        /// idUser null, for one language, or for rows without a language when idLanguage is null.
        /// </summary>
        public Dictionary<int, BARenderData> GetBARenderData(int? idLanguage)
        {
            var dsBARenderData = new DataSet();
            IDataProvider dialect = CDatabaseFactory.getDatabaseFactory().createDataProvider();
            // The default clause selects rows with no language; only when a language is given is
            // it replaced by an equality test, and only then is a parameter added, so the null
            // case binds nothing.
            var parLanguage = "idLanguage is null";

            if (idLanguage.HasValue)
            {
                parLanguage = "idLanguage = @idlanguage";
                dialect.AddParameter("@idLanguage", EDataType.Int, 0, !idLanguage.HasValue, idLanguage);
            }

            // The clauses are joined with newlines so each keeps its own line; the idUser is null
            // test is what separates this shared data from the per-user rows read by
            // GetBARenderCacheOfflineUser.
            string strQuery = string.Join(" \n",
                                            " select *",
                                            "from BARENDERDATA",
                                            "WHERE " + parLanguage,
                                            "AND active = 1",
                                            "AND idUser is null",
                                            "ORDER BY idBaRenderData desc"
                                            );
            // The try/finally makes sure the DataSet is disposed even when the query or the row
            // mapping throws.
            try
            {
                // RunQuery fills a table named BARENDERDATA inside the DataSet, and every read in
                // the loop looks up that same name, so the two strings have to match.
                dialect.RunQuery(strQuery, "BARENDERDATA", false, dsBARenderData);
                dialect.ClearParameters();

                var barenderDataDictionary = new Dictionary<int, BARenderData>();

                for (int i = 0; i < dsBARenderData.Tables["BARENDERDATA"].Rows.Count; i++)
                {
                    var barenderData = new BARenderData();
                    // idForm is read as a string and parsed by the Guid constructor, so it must
                    // hold a parsable value; data, frmTimestamp, IdWFClass and IdWorkFlow are
                    // converted with no DBNull check, so those columns must be non-null in every
                    // selected row.
                    barenderData.IdForm = new Guid(Convert.ToString(dsBARenderData.Tables["BARENDERDATA"].Rows[i]["idForm"]));
                    barenderData.IdBaRenderData = Convert.ToInt32(dsBARenderData.Tables["BARENDERDATA"].Rows[i]["idBaRenderData"]);
                    barenderData.Data = (byte[])dsBARenderData.Tables["BARENDERDATA"].Rows[i]["data"];
                    barenderData.Crc = Convert.ToString(dsBARenderData.Tables["BARENDERDATA"].Rows[i]["crc"]);
                    barenderData.FrmTimestamp = Convert.ToDateTime(dsBARenderData.Tables["BARENDERDATA"].Rows[i]["frmTimestamp"]);
                    barenderData.IdWFClass = Convert.ToInt32(dsBARenderData.Tables["BARENDERDATA"].Rows[i]["IdWFClass"]);
                    barenderData.IdWorkFlow = Convert.ToInt32(dsBARenderData.Tables["BARENDERDATA"].Rows[i]["IdWorkFlow"]);
                    barenderData.Active = Convert.ToBoolean(dsBARenderData.Tables["BARENDERDATA"].Rows[i]["Active"]);

                    // DBNull.ToString() gives an empty string, so this test skips NULL languages
                    // and leaves IdLanguage as BARenderData initialises it.
                    if (!string.IsNullOrEmpty(dsBARenderData.Tables["BARENDERDATA"].Rows[i]["idLanguage"].ToString()))
                    {
                        barenderData.IdLanguage = Convert.ToInt32(dsBARenderData.Tables["BARENDERDATA"].Rows[i]["idLanguage"]);
                    }
                    
                    // Dictionary.Add throws ArgumentException on a repeated key, so the result
                    // depends on each IdWFClass appearing at most once among the selected rows;
                    // the ORDER BY only fixes the order in which rows are visited.
                    barenderDataDictionary.Add(barenderData.IdWFClass, barenderData);
                }

                return barenderDataDictionary;
            }
            finally
            {
                dsBARenderData.Dispose();
            }
        }

        /// <summary>
        /// Loads one user's render data for a given change-set number and language through the
        /// persistence manager, building the language clause in the same way as the SQL readers: an
        /// is-null test when no language is given, and a bound equality otherwise.
        /// </summary>
        public BARenderData GetBARenderCacheOfflineUserByVersion(int idChangeSet, int idUser, int? idLanguage)
        {
            var vp = new List<VisionParameter>();
            vp.Add(new VisionParameter("@idChangeSet", EDataType.Int, 0, idChangeSet));
            vp.Add(new VisionParameter("@idUser", EDataType.Int, 0, idUser));
            var parLanguage = "AND idLanguage is null;";
            if(idLanguage.HasValue)
            {
                vp.Add(new VisionParameter("@idLanguage", EDataType.Int, 0, !idLanguage.HasValue, idLanguage));
                parLanguage = "AND idLanguage = @idLanguage";
            }
            
            // The language fragment is appended after the user test with a space, so each variant
            // of parLanguage has to begin with AND.
            return _persistenceManager.LoadFirst<BARenderData>("idChangeSet = @idChangeSet AND idUser = @idUser " + parLanguage, vp);
        }

        public void CreateOrUpdateBARenderOfflineUser(BARenderData cache)
        {
            _persistenceManager.CreateOrUpdateEntity(cache);
        }

        /// <summary>
        /// Per-user counterpart of GetBARenderData: it uses the same language handling, restricts
        /// rows to the given idUser and active = 1, and returns a dictionary keyed by IdWFClass.
        /// </summary>
        public Dictionary<int, BARenderData> GetBARenderCacheOfflineUser(int? idLanguage, int idUser)
        {
            var dsBARenderCacheOffUsr = new DataSet();           
            IDataProvider dialect = CDatabaseFactory.getDatabaseFactory().createDataProvider();

            var parLanguage = "idLanguage is null";

            if (idLanguage.HasValue)
            {
                dialect.AddParameter("@idLanguage", EDataType.Int, 0, !idLanguage.HasValue, idLanguage);
                parLanguage = "idLanguage = @idlanguage";
            }

            var strQuery = string.Join(" \n",
                                            " select *",
                                            "from BARENDERDATA",
                                            "WHERE " + parLanguage,
                                            "AND idUser = @idUser",
                                            "AND active = 1"
                                            );
            try
            {
                dialect.AddParameter("@idUser", EDataType.Int, 0, idUser);
                // The result table is named BARENDERCACHEOFFUSR even though the query reads
                // BARENDERDATA; the loop below looks rows up under that table name.
                dialect.RunQuery(strQuery, "BARENDERCACHEOFFUSR", false, dsBARenderCacheOffUsr);
                dialect.ClearParameters();

                var barenderCacheOffUserDictionary = new Dictionary<int, BARenderData>();

                for (int i = 0; i < dsBARenderCacheOffUsr.Tables["BARENDERCACHEOFFUSR"].Rows.Count; i++)
                {
                    var barenderCacheOffUser = new BARenderData();
                    barenderCacheOffUser.IdBaRenderData = Convert.ToInt32(dsBARenderCacheOffUsr.Tables["BARENDERCACHEOFFUSR"].Rows[i]["idBaRenderCacheOffUsr"]);
                    barenderCacheOffUser.IdForm = new Guid(Convert.ToString(dsBARenderCacheOffUsr.Tables["BARENDERCACHEOFFUSR"].Rows[i]["idForm"]));
                    barenderCacheOffUser.Crc = Convert.ToString(dsBARenderCacheOffUsr.Tables["BARENDERCACHEOFFUSR"].Rows[i]["crc"]);                    
                    barenderCacheOffUser.FrmTimestamp = Convert.ToDateTime(dsBARenderCacheOffUsr.Tables["BARENDERCACHEOFFUSR"].Rows[i]["frmTimestamp"]);
                    barenderCacheOffUser.IdWFClass = Convert.ToInt32(dsBARenderCacheOffUsr.Tables["BARENDERCACHEOFFUSR"].Rows[i]["IdWFClass"]);
                    // IdUser is copied from the row because this read is per user; the shared
                    // reader does not set it.
                    barenderCacheOffUser.IdUser = Convert.ToInt32(dsBARenderCacheOffUsr.Tables["BARENDERCACHEOFFUSR"].Rows[i]["idUser"]);
                    barenderCacheOffUser.Active = Convert.ToBoolean(dsBARenderCacheOffUsr.Tables["BARENDERCACHEOFFUSR"].Rows[i]["Active"]);

                    if (!string.IsNullOrEmpty(dsBARenderCacheOffUsr.Tables["BARENDERCACHEOFFUSR"].Rows[i]["idLanguage"].ToString()))
                    {
                        barenderCacheOffUser.IdLanguage = Convert.ToInt32(dsBARenderCacheOffUsr.Tables["BARENDERCACHEOFFUSR"].Rows[i]["idLanguage"]);
                    }

                    // Rows whose data is NULL are kept and simply leave Data unassigned, unlike
                    // GetBARenderData, which casts data directly.
                    if (!Convert.IsDBNull(dsBARenderCacheOffUsr.Tables["BARENDERCACHEOFFUSR"].Rows[i]["data"]))
                    {
                        barenderCacheOffUser.Data = (byte[])dsBARenderCacheOffUsr.Tables["BARENDERCACHEOFFUSR"].Rows[i]["data"];
                    }

                    // There is one entry per IdWFClass, and Add throws if two active rows for this
                    // user and language share a class id.
                    barenderCacheOffUserDictionary.Add(barenderCacheOffUser.IdWFClass, barenderCacheOffUser);
                }

                return barenderCacheOffUserDictionary;
            }
            finally
            {
                dsBARenderCacheOffUsr.Dispose();
            }
        }

        /// <summary>
        /// Saves a BAOfflineChangeSet through the persistence manager.
        /// </summary>
        public void CreateOrUpdateBAOfflineChangeSet(BAOfflineChangeSet cache)
        {
            _persistenceManager.CreateOrUpdateEntity(cache);
        }

        /// <summary>
        /// Returns the next change-set number for a user: the highest stored changeSet plus one, or
        /// 1 when the user has none. For example, stored numbers 3, 4 and 7 give 8, and no rows
        /// give 1.
        /// </summary>
        public int GetNextChangeSetUser(int idUser)
        {
            var dsBAOfflineChangeSet = new DataSet();
            IDataProvider dialect = CDatabaseFactory.getDatabaseFactory().createDataProvider();

            // MAX over no matching rows still returns one row whose value is NULL, which is why
            // the check below tests IsDBNull as well as the row count.
            string strQuery = string.Join(" \n",
                                            "SELECT max(changeSet) changeSet ",
                                            "FROM BAOFFLINECHANGESET  ",
                                            "WHERE ",                                            
                                            "idUser = @idUser"
                                            );
            try
            {                
                dialect.AddParameter("@idUser", EDataType.Int, 0, idUser);
                dialect.RunQuery(strQuery, "BAOFFLINECHANGESET", false, dsBAOfflineChangeSet);
                dialect.ClearParameters();
                // This is the number returned when the query yields nothing usable.
                var baOfflineChangeSet = 1;

                if (dsBAOfflineChangeSet.Tables["BAOFFLINECHANGESET"].Rows.Count > 0
                    && !Convert.IsDBNull(dsBAOfflineChangeSet.Tables["BAOFFLINECHANGESET"].Rows[0]["changeSet"])
                    )
                {
                    baOfflineChangeSet = Convert.ToInt32(dsBAOfflineChangeSet.Tables["BAOFFLINECHANGESET"].Rows[0]["changeSet"]);
                    baOfflineChangeSet++;
                }

                return baOfflineChangeSet;
            }
            finally
            {
                dsBAOfflineChangeSet.Dispose();
            }
        }

        /// <summary>
        /// Returns the render data attached to a user's active change sets, keyed by IdWFClass.
        /// BAOFFRENDER is the starting table, and each of its rows names one BARENDERDATA row and
        /// one BAOFFLINECHANGESET row.
        /// </summary>
        public  Dictionary<int, BARenderData> GetBAOfflineChangeSet(int? idLanguage, int idUser)
        {
            var dsBARenderData = new DataSet();
            IDataProvider dialect = CDatabaseFactory.getDatabaseFactory().createDataProvider();

            var parLanguage = "idLanguage is null";

            if (idLanguage.HasValue)
            {
                dialect.AddParameter("@idLanguage", EDataType.Int, 0, !idLanguage.HasValue, idLanguage);
                parLanguage = "idLanguage = @idlanguage";
            }

            var strQuery = "";
                            // Both joins are LEFT joins, but the WHERE tests on
                            // BAOFFLINECHANGESET.idUser and active drop every link row that has no
                            // matching change set. The change set's idUser is aliased as userId so
                            // it stays apart from BARENDERDATA's own idUser column.
                            strQuery = string.Join(" \n",
                                            " select BARENDERDATA.*,BAOFFLINECHANGESET.idUSer userId",
                                            "from BAOFFRENDER",
                                            " left join BARENDERDATA on BARENDERDATA.idBaRenderData = BAOFFRENDER.idBaRenderData ",
                                            "left join BAOFFLINECHANGESET on BAOFFLINECHANGESET.idBaOfflineChangeSet = BAOFFRENDER.idBaOfflineChangeSet ",
                                            "WHERE " + parLanguage,
                                            "AND BAOFFLINECHANGESET.idUser = @idUser",                                            
                                            "AND BAOFFLINECHANGESET.active = 1 "
                                            );
            try
            {
                dialect.AddParameter("@idUser", EDataType.Int, 0, idUser);
                dialect.RunQuery(strQuery, "BARENDERDATA", false, dsBARenderData);
                dialect.ClearParameters();

                var barenderDataDictionary = new Dictionary<int, BARenderData>();

                for (int i = 0; i < dsBARenderData.Tables["BARENDERDATA"].Rows.Count; i++)
                {
                    var barenderData = new BARenderData();
                    barenderData.IdBaRenderData = Convert.ToInt32(dsBARenderData.Tables["BARENDERDATA"].Rows[i]["idBaRenderData"]);
                    barenderData.IdForm = new Guid(Convert.ToString(dsBARenderData.Tables["BARENDERDATA"].Rows[i]["idForm"]));
                    barenderData.Crc = Convert.ToString(dsBARenderData.Tables["BARENDERDATA"].Rows[i]["crc"]);
                    barenderData.FrmTimestamp = Convert.ToDateTime(dsBARenderData.Tables["BARENDERDATA"].Rows[i]["frmTimestamp"]);
                    barenderData.IdWFClass = Convert.ToInt32(dsBARenderData.Tables["BARENDERDATA"].Rows[i]["IdWFClass"]);
                    // IdUser is taken from the change set's owner through the userId alias, not
                    // from BARENDERDATA.idUser.
                    barenderData.IdUser = Convert.ToInt32(dsBARenderData.Tables["BARENDERDATA"].Rows[i]["userId"]);
                    barenderData.Active = Convert.ToBoolean(dsBARenderData.Tables["BARENDERDATA"].Rows[i]["Active"]);


                    if (!string.IsNullOrEmpty(dsBARenderData.Tables["BARENDERDATA"].Rows[i]["idLanguage"].ToString()))
                    {
                        barenderData.IdLanguage = Convert.ToInt32(dsBARenderData.Tables["BARENDERDATA"].Rows[i]["idLanguage"]);
                    }

                    if (!Convert.IsDBNull(dsBARenderData.Tables["BARENDERDATA"].Rows[i]["data"]))
                    {
                        barenderData.Data = (byte[])dsBARenderData.Tables["BARENDERDATA"].Rows[i]["data"];
                    }
                    // Unlike GetBARenderData, IdWorkFlow is optional here: a NULL leaves the
                    // property unset instead of throwing.
                    if (!Convert.IsDBNull(dsBARenderData.Tables["BARENDERDATA"].Rows[i]["IdWorkFlow"]))
                    {
                        barenderData.IdWorkFlow = Convert.ToInt32(dsBARenderData.Tables["BARENDERDATA"].Rows[i]["IdWorkFlow"]);
                    }

                    // Like the other dictionary readers, this uses Add keyed by IdWFClass, so two
                    // linked rows with the same class id throw.
                    barenderDataDictionary.Add(barenderData.IdWFClass, barenderData);
                }

                return barenderDataDictionary;
            }
            finally
            {
                dsBARenderData.Dispose();
            }
        }

        /// <summary>
        /// Finds the active change set of a user that contains a given render data row, joining
        /// BAOFFLINECHANGESET to BAOFFRENDER to BARENDERDATA through conditions in the WHERE
        /// clause. When nothing matches, it returns a new BAOfflineChangeSet with no fields
        /// assigned instead of null, so callers cannot detect absence by testing for null.
        /// </summary>
        public BAOfflineChangeSet GetBAOfflineChangeSetByRenderData(int idBaRenderData, int idUser)
        {
            var dsBAOfflineChangeSet = new DataSet();
            IDataProvider dialect = CDatabaseFactory.getDatabaseFactory().createDataProvider();
            
            var strQuery =  string.Join(" \n",
                                            " select BAOFFLINECHANGESET.*",
                                            "from BAOFFLINECHANGESET,BAOFFRENDER, BARENDERDATA",                                            
                                            "WHERE ",                                            
                                            " BAOFFLINECHANGESET.idUser = @idUser",
                                            "AND BAOFFLINECHANGESET.active = 1",
                                            "AND BARENDERDATA.idBaRenderData = @idBaRenderData",
                                            "AND BAOFFRENDER.idBaRenderData = BARENDERDATA.idBaRenderData",
                                            "AND BAOFFLINECHANGESET.idBaOfflineChangeSet = BAOFFRENDER.idBaOfflineChangeSet"
                                            );
            try
            {                
                dialect.AddParameter("@idUser", EDataType.Int, 0, idUser);
                dialect.AddParameter("@idBaRenderData", EDataType.Int, 0, idBaRenderData);
                dialect.RunQuery(strQuery, "BAOFFLINECHANGESET", false, dsBAOfflineChangeSet);
                dialect.ClearParameters();
                var baOfflineChangeSet = new BAOfflineChangeSet();
                var index = 0;

                // Only the first row is mapped; if several active change sets link to the same
                // render row, nothing in the query decides which one comes first.
                if (dsBAOfflineChangeSet.Tables["BAOFFLINECHANGESET"].Rows.Count > 0)
                {
                    baOfflineChangeSet.IdBAOfflineChangeSet = Convert.ToInt32(dsBAOfflineChangeSet.Tables["BAOFFLINECHANGESET"].Rows[index]["IdBAOfflineChangeSet"]);
                    // The stored integer is cast straight to ChangeSetType, and a C# enum cast
                    // accepts any number, including one with no named member.
                    baOfflineChangeSet.ChangeSetType = (ChangeSetType)Convert.ToInt32(dsBAOfflineChangeSet.Tables["BAOFFLINECHANGESET"].Rows[index]["changeSetType"]);
                    baOfflineChangeSet.ChangeSet = Convert.ToInt32(dsBAOfflineChangeSet.Tables["BAOFFLINECHANGESET"].Rows[index]["changeSet"]);
                    baOfflineChangeSet.IdUser = Convert.ToInt32(dsBAOfflineChangeSet.Tables["BAOFFLINECHANGESET"].Rows[index]["idUser"]);
                    baOfflineChangeSet.Active = Convert.ToBoolean(dsBAOfflineChangeSet.Tables["BAOFFLINECHANGESET"].Rows[index]["Active"]);
                }

                return baOfflineChangeSet;
            }
            finally
            {
                dsBAOfflineChangeSet.Dispose();
            }
        }


        /// <summary>
        /// Loads the render data of a user's active change set, looked up by change-set number,
        /// through the same BAOFFRENDER link and userId alias as GetBAOfflineChangeSet. It returns
        /// an unfilled BARenderData when no row matches and maps only the first row otherwise.
        /// </summary>
        public BARenderData GetBAOfflineChangeSetByIdChangeSet(int idChangeSet, int idUser)
        {
            var dsBARenderData = new DataSet();
            IDataProvider dialect = CDatabaseFactory.getDatabaseFactory().createDataProvider();

            var strQuery = string.Join(" \n",
                                            " select BARENDERDATA.*,BAOFFLINECHANGESET.idUSer userId",
                                            "from BAOFFRENDER",
                                            "left join BARENDERDATA on BARENDERDATA.idBaRenderData = BAOFFRENDER.idBaRenderData",
                                            "left join BAOFFLINECHANGESET on BAOFFLINECHANGESET.idBaOfflineChangeSet = BAOFFRENDER.idBaOfflineChangeSet ",
                                            "WHERE ",
                                            "BAOFFLINECHANGESET.idUser = @idUser",
                                            "AND BAOFFLINECHANGESET.ChangeSet = @idChangeSet",                                            
                                            "AND BAOFFLINECHANGESET.active = 1"
                                            );
            try
            {
                dialect.AddParameter("@idUser", EDataType.Int, 0, idUser);
                dialect.AddParameter("@idChangeSet", EDataType.Int, 0, idChangeSet);
                dialect.RunQuery(strQuery, "BARENDERDATA", false, dsBARenderData);
                dialect.ClearParameters();
                var barenderData = new BARenderData();
                var index = 0;
                if (dsBARenderData.Tables["BARENDERDATA"].Rows.Count > 0)
                {
                    barenderData.IdBaRenderData = Convert.ToInt32(dsBARenderData.Tables["BARENDERDATA"].Rows[index]["idBaRenderData"]);
                    barenderData.IdForm = new Guid(Convert.ToString(dsBARenderData.Tables["BARENDERDATA"].Rows[index]["idForm"]));
                    barenderData.Crc = Convert.ToString(dsBARenderData.Tables["BARENDERDATA"].Rows[index]["crc"]);
                    barenderData.FrmTimestamp = Convert.ToDateTime(dsBARenderData.Tables["BARENDERDATA"].Rows[index]["frmTimestamp"]);
                    barenderData.IdWFClass = Convert.ToInt32(dsBARenderData.Tables["BARENDERDATA"].Rows[index]["IdWFClass"]);
                    barenderData.IdUser = Convert.ToInt32(dsBARenderData.Tables["BARENDERDATA"].Rows[index]["userId"]);
                    barenderData.Active = Convert.ToBoolean(dsBARenderData.Tables["BARENDERDATA"].Rows[index]["Active"]);
                    // idWorkFlow is converted with no DBNull check here, so a matching row must
                    // carry a workflow id or the conversion throws.
                    barenderData.IdWorkFlow = Convert.ToInt32(dsBARenderData.Tables["BARENDERDATA"].Rows[index]["idWorkFlow"]);

                    if (!string.IsNullOrEmpty(dsBARenderData.Tables["BARENDERDATA"].Rows[index]["idLanguage"].ToString()))
                    {
                        barenderData.IdLanguage = Convert.ToInt32(dsBARenderData.Tables["BARENDERDATA"].Rows[index]["idLanguage"]);
                    }

                    if (!Convert.IsDBNull(dsBARenderData.Tables["BARENDERDATA"].Rows[index]["data"]))
                    {
                        barenderData.Data = (byte[])dsBARenderData.Tables["BARENDERDATA"].Rows[index]["data"];
                    }
                }

                return barenderData;
            }
            finally
            {
                dsBARenderData.Dispose();
            }
        }


        /// <summary>
        /// Finds an active change set of the user with a number above idChangeSet, or returns null
        /// when there is none. For example, with stored numbers 2, 5 and 9 and idChangeSet 5, only
        /// 9 qualifies.
        /// </summary>
        public BAOfflineChangeSet GetNextUserChangeSet(int idChangeSet, int idUser)
        {
            var dsBAOfflineChangeSet = new DataSet();
            IDataProvider dialect = CDatabaseFactory.getDatabaseFactory().createDataProvider();

            // The query has no ORDER BY, so when several later change sets exist, the mapped row
            // is whichever the database returns first, not necessarily the lowest number.
            string strQuery = string.Join(" \n",
                                            "SELECT *  ",
                                            "FROM BAOFFLINECHANGESET  ",
                                            "WHERE ",
                                            "changeSet > @changeSet",
                                            "AND idUser = @idUSer",
                                            "AND active = 1"
                                            );
            try
            {
                dialect.AddParameter("@idUser", EDataType.Int, 0, idUser);
                dialect.AddParameter("@changeSet", EDataType.Int, 0, idChangeSet);
                dialect.RunQuery(strQuery, "BAOFFLINECHANGESET", false, dsBAOfflineChangeSet);
                dialect.ClearParameters();
                // This stays null when no later change set exists, unlike
                // GetBAOfflineChangeSetByRenderData, which returns an empty object.
                BAOfflineChangeSet baOfflineChangeSet = null;
                var index = 0;

                if (dsBAOfflineChangeSet.Tables["BAOFFLINECHANGESET"].Rows.Count > 0
                    && !Convert.IsDBNull(dsBAOfflineChangeSet.Tables["BAOFFLINECHANGESET"].Rows[0]["changeSet"])
                    )
                {
                    baOfflineChangeSet = new BAOfflineChangeSet();
                    baOfflineChangeSet.IdBAOfflineChangeSet = Convert.ToInt32(dsBAOfflineChangeSet.Tables["BAOFFLINECHANGESET"].Rows[index]["idBAOfflineChangeSet"]);
                    baOfflineChangeSet.ChangeSetType = (ChangeSetType)Convert.ToInt32(dsBAOfflineChangeSet.Tables["BAOFFLINECHANGESET"].Rows[index]["changeSetType"]);
                    baOfflineChangeSet.ChangeSet = Convert.ToInt32(dsBAOfflineChangeSet.Tables["BAOFFLINECHANGESET"].Rows[index]["changeSet"]);
                    baOfflineChangeSet.IdUser = Convert.ToInt32(dsBAOfflineChangeSet.Tables["BAOFFLINECHANGESET"].Rows[index]["idUser"]);
                    baOfflineChangeSet.Active = Convert.ToBoolean(dsBAOfflineChangeSet.Tables["BAOFFLINECHANGESET"].Rows[index]["Active"]);
                }

                return baOfflineChangeSet;
            }
            finally
            {
                dsBAOfflineChangeSet.Dispose();
            }
        }

        /// <summary>
        /// Marks a render row's active change-set rows as inactive; the UPDATE also goes through
        /// RunQuery, and the DataSet it is given is never read before it is disposed.
        /// </summary>
        public void DisableBAOfflineChangeSetByRenderData(int idBaRenderData)
        {
            var dsBAOfflineChangeSet = new DataSet();
            IDataProvider dialect = CDatabaseFactory.getDatabaseFactory().createDataProvider();

            string strQuery = string.Join(" \n",
                                            " update BAOFFLINECHANGESET",
                                            "set active = 0 ",
                                            " WHERE idBaRenderData = @idBaRenderData",
                                            "AND active = 1"
                                            );
            try
            {
                dialect.AddParameter("@idBaRenderData", EDataType.Int, 0, idBaRenderData);
                dialect.RunQuery(strQuery, "BAOFFLINECHANGESET", false, dsBAOfflineChangeSet);
                dialect.ClearParameters();
            }
            finally
            {
                dsBAOfflineChangeSet.Dispose();
            }
        }

        /// <summary>
        /// Loads one change set by its idBaOfflineChangeSet through the persistence manager.
        /// </summary>
        public BAOfflineChangeSet GetBAOfflineChangeSetById(int idBaOfflineChangeSet)
        {
            var vp = new List<VisionParameter>();
            vp.Add(new VisionParameter("@idBaOfflineChangeSet", EDataType.Int, 0, idBaOfflineChangeSet));
            return _persistenceManager.LoadFirst<BAOfflineChangeSet>(" idBaOfflineChangeSet = @idBaOfflineChangeSet", vp);
        }

        public void CreateOrUpdateBAOffAccess(BAOffAccess cache)
        {
            _persistenceManager.CreateOrUpdateEntity(cache);
        }

        /// <summary>
        /// Looks up the active access record for a workflow and workflow class that belongs to one
        /// of the user's change sets, joining BAOFFACCESS to BAOFFLINECHANGESET on
        /// idBaOfflineChangeSet. It returns null when nothing matches and maps only the first row
        /// otherwise.
        /// </summary>
        public BAOffAccess GetBAOfflineAccess(int idWorkFlow, int idWFClass, int idUser)
        {
            var dsBAOfflineChangeSet = new DataSet();
            IDataProvider dialect = CDatabaseFactory.getDatabaseFactory().createDataProvider();

            // Only BAOFFACCESS columns are selected; BAOFFLINECHANGESET is joined just to filter
            // by owner, and its own active flag is not tested.
            string strQuery = string.Join(" \n",
                                            "SELECT BAOFFACCESS.*  ",
                                            "FROM BAOFFACCESS,BAOFFLINECHANGESET",
                                            "WHERE ",
                                            "idWorkFlow = @idWorkFlow",
                                            "AND idWFClass = @idWFClass",
                                            "AND BAOFFACCESS.active = 1",
                                            "AND BAOFFLINECHANGESET.idBaOfflineChangeSet= BAOFFACCESS.idBaOfflineChangeSet",
                                            "AND BAOFFLINECHANGESET.idUser= @idUser"
                                            );
            try
            {
                dialect.AddParameter("@idUser", EDataType.Int, 0, idUser);
                dialect.AddParameter("@idWorkFlow", EDataType.Int, 0, idWorkFlow);
                dialect.AddParameter("@idWFClass", EDataType.Int, 0, idWFClass);
                dialect.RunQuery(strQuery, "BAOFFACCESS", false, dsBAOfflineChangeSet);
                dialect.ClearParameters();
                BAOffAccess baOfflineAccess = null;
                var index = 0;

                if (dsBAOfflineChangeSet.Tables["BAOFFACCESS"].Rows.Count > 0)
                {
                    baOfflineAccess = new BAOffAccess();
                    baOfflineAccess.IdBAOffAccess = Convert.ToInt32(dsBAOfflineChangeSet.Tables["BAOFFACCESS"].Rows[index]["idBAOffAccess"]);
                    baOfflineAccess.IdBaOfflineChangeSet = Convert.ToInt32(dsBAOfflineChangeSet.Tables["BAOFFACCESS"].Rows[index]["idBaOfflineChangeSet"]);
                    baOfflineAccess.IdWorkFlow = Convert.ToInt32(dsBAOfflineChangeSet.Tables["BAOFFACCESS"].Rows[index]["idWorkFlow"]);
                    baOfflineAccess.IdWFClass = Convert.ToInt32(dsBAOfflineChangeSet.Tables["BAOFFACCESS"].Rows[index]["idWFClass"]);
                    baOfflineAccess.Timestamp = Convert.ToDateTime(dsBAOfflineChangeSet.Tables["BAOFFACCESS"].Rows[index]["timestamp"]);
                    baOfflineAccess.Active = Convert.ToBoolean(dsBAOfflineChangeSet.Tables["BAOFFACCESS"].Rows[index]["active"]);
                }

                return baOfflineAccess;
            }
            finally
            {
                dsBAOfflineChangeSet.Dispose();
            }
        }

        /// <summary>
        /// Returns one access record tied to a change set through the persistence manager; unlike
        /// GetBAOfflineAccess, this filter does not include the active flag.
        /// </summary>
        public BAOffAccess GetBAOfflineAccessByChangeSet(int idBaOfflineChangeSet)
        {
            var vp = new List<VisionParameter>();
            vp.Add(new VisionParameter("@idBaOfflineChangeSet", EDataType.Int, 0, idBaOfflineChangeSet));
            return _persistenceManager.LoadFirst<BAOffAccess>(" idBaOfflineChangeSet = @idBaOfflineChangeSet", vp);
        }

        /// <summary>
        /// Saves a BAOFFRENDER link row, the table the joined reads above use to connect render
        /// data with change sets.
        /// </summary>
        public void CreateOrUpdateBAOffRender(BAOffRender cache)
        {
            _persistenceManager.CreateOrUpdateEntity(cache);
        }
    }
}
