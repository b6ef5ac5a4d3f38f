/*
 * Reads and writes cached form renders and the offline change-set records linked to them. Single
 * entities go through the persistence manager's LoadFirst and CreateOrUpdateEntity calls. The list
 * and join queries instead build SQL from fixed text, bind values as provider parameters, fill a
 * DataSet and map each row into entities by hand. Render data in BARENDERDATA is either shared,
 * with no user, or owned by one user, and is tied to a user's numbered change sets through
 * BAOFFRENDER link rows; BAOFFACCESS rows refer to the same change sets. Most SQL readers keep
 * only active rows, the three list readers key their results by workflow class, and the readers
 * that take a language treat a missing one as an IS NULL match.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PrireNor.BusinessEntities.Forms;
using Vision.DA;
using Vision.Defs;
using Vision.Persistence;
using Vision.Persistence.Parameter;
using BAOffAccess = Prirenor.BusinessEntities.Forms.BAOffAccess;
using BAOffRender = Prirenor.BusinessEntities.Forms.BAOffRender;
using BAOfflineChangeSet = Prirenor.BusinessEntities.Forms.BAOfflineChangeSet;
using BARenderCache = Prirenor.BusinessEntities.Forms.BARenderCache;
using BARenderData = Prirenor.BusinessEntities.Forms.BARenderData;
using ChangeSetType = Prirenor.BusinessEntities.Forms.ChangeSetType;

namespace PrireNor.DataServices.Forms
{
    /// <summary>
    /// Represents the work with Render cache in database
    /// </summary>
    public class BARenderCacheFacade : BaseDataFacade
    {
        /// <summary>
        /// Constructor
        /// </summary>
        internal BARenderCacheFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
            : base(persistenceManager, parentDataContext)
        {
        }


		/// <summary>
		/// Gets the RenderCache object
		/// </summary>
		/// <param name="guidForm"></param>
		/// <param name="idLanguage"></param>
		/// <returns></returns>
		public BARenderCache GetBARenderCache(System.Guid guidForm, int? idLanguage)
		{
			BARenderCache entity = null;

			var parameters = new List<VisionParameter>();
			// Both values are bound as parameters rather than written into the filter text that
			// LoadFirst receives.
			parameters.Add(new VisionParameter("@guidForm", EDataType.Guid, 0, guidForm));
            // The boolean argument is true exactly when idLanguage has no value, and it is passed
            // together with the value itself.
            parameters.Add(new VisionParameter("@idLanguage", EDataType.Int, 0, (idLanguage == null), idLanguage));

			// Whatever LoadFirst yields for the guid and language pair, including the case where
			// no row matches, is handed straight back to the caller.
			entity = _persistenceManager.LoadFirst<BARenderCache>("GuidForm = @guidForm AND idLanguage = @idLanguage", parameters);

			return entity;
		}


		/// <summary>
		/// Saves a render cache object
		/// </summary>
		/// <param name="cache"></param>
		public void CreateOrUpdateBARender(BARenderCache cache)
		{
			// The persistence manager chooses between insert and update; this facade adds no
			// checks of its own.
			_persistenceManager.CreateOrUpdateEntity(cache);
		}

		/// <summary>
		/// Delete BARENDERCACHE
		/// </summary>
		public void DeleteRenderCache()
		{
			_persistenceManager.Delete<BARenderCache>("");
		}
		/// <summary>
		/// Delete BARENDERCACHE por guidForm
		/// </summary>
		/// <param name="guidForm"></param>
		public void DeleteRenderCache(System.Guid guidForm)
		{
			var parameters = new List<VisionParameter>();
			parameters.Add(new VisionParameter("@guidForm", EDataType.Guid, 0, guidForm));

			// Unlike the parameterless overload, this removes only one form's cache rows, across
			// every language, because no language condition is added.
			_persistenceManager.Delete<BARenderCache>("GuidForm = @guidForm", parameters);
		}

		#region OFFLINEbarendercache  

		/// <summary>
		/// insert a BARenderData
		/// </summary>
		/// <param name="cache"></param>
		public void CreateOrUpdateBARenderData(BARenderData cache)
		{
			// Uses the same persistence call as CreateOrUpdateBARender, here for offline render
			// rows.
			_persistenceManager.CreateOrUpdateEntity(cache);
		}
        /// <summary>
        /// Get offline render cache 
        /// </summary>
        /// <param name="idLanguage"></param>
        public Dictionary<int,BARenderData> GetBARenderData(int? idLanguage)
        {
            // The DataSet is the buffer that RunQuery fills, and the finally block disposes it
            // whether or not the mapping succeeds.
            DataSet ds = new DataSet();
            // A data provider is requested from the factory on each call; parameters are added to
            // it and cleared after the query runs.
            IDataProvider dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider();

            // The default filter selects rows without a language. A SQL equality against NULL
            // never matches, so the no-language case needs its own IS NULL clause.
            string filterLanguage = "idLanguage is null";
            if (idLanguage.HasValue)
            {
                filterLanguage = "idLanguage = @idlanguage";
                // The parameter is added only when a language is given, because the IS NULL filter
                // refers to no parameter.
                dataProvider.AddParameter("@idLanguage", EDataType.Int, 0, (idLanguage == null), idLanguage);
            }

            // The pieces are joined with a space and newline into one statement: active shared
            // rows (idUser null) for the language, with the highest idBaRenderData first.
            string queryWorkflowsByActivityAdd = string.Join(" \n", new string[] {
                    " select *",
                    "from BARENDERDATA",
                    "WHERE " + filterLanguage,
                    "AND active = 1",
                    "AND idUser is null",
                    "ORDER BY idBaRenderData desc"
                });

            try
            {
                // Inside the DataSet the result table is named BARENDERDATA, and every lookup
                // below uses that name; ds.Tables returns null for a name it does not hold.
                dataProvider.RunQuery(queryWorkflowsByActivityAdd, "BARENDERDATA", false, ds);
                dataProvider.ClearParameters();

                // Keyed by IdWFClass, so the map holds one render entry per workflow class.
                Dictionary<int, BARenderData> results = new Dictionary<int, BARenderData>();
                for (int count = 0; count < ds.Tables["BARENDERDATA"].Rows.Count; count++)
                {
                    BARenderData entity = new BARenderData();
                    // idForm is read as text and parsed into a Guid; a value that is not a guid
                    // string throws FormatException.
                    entity.IdForm = new Guid(Convert.ToString(ds.Tables["BARENDERDATA"].Rows[count]["idForm"]));
                    entity.IdBaRenderData = Convert.ToInt32(ds.Tables["BARENDERDATA"].Rows[count]["idBaRenderData"]);
                    // data is cast straight to byte[], so a NULL data column throws
                    // InvalidCastException here; the per-user readers below test for DBNull first.
                    entity.Data = (byte[])ds.Tables["BARENDERDATA"].Rows[count]["data"];
                    entity.Crc = Convert.ToString(ds.Tables["BARENDERDATA"].Rows[count]["crc"]);
                    entity.FrmTimestamp = Convert.ToDateTime(ds.Tables["BARENDERDATA"].Rows[count]["frmTimestamp"]);
                    entity.IdWFClass = Convert.ToInt32(ds.Tables["BARENDERDATA"].Rows[count]["IdWFClass"]);
                    entity.IdWorkFlow = Convert.ToInt32(ds.Tables["BARENDERDATA"].Rows[count]["IdWorkFlow"]);
                    entity.Active = Convert.ToBoolean(ds.Tables["BARENDERDATA"].Rows[count]["Active"]);
                    // A NULL idLanguage arrives as DBNull, whose ToString is empty, so IdLanguage
                    // keeps its default; any other value is converted to int.
                    if (!string.IsNullOrEmpty(ds.Tables["BARENDERDATA"].Rows[count]["idLanguage"].ToString()))
                    {
                        entity.IdLanguage = Convert.ToInt32(ds.Tables["BARENDERDATA"].Rows[count]["idLanguage"]);
                    }
                    // Dictionary.Add throws ArgumentException if two active shared rows share an
                    // IdWFClass, so the method depends on there being at most one such row per
                    // class and language.
                    results.Add(entity.IdWFClass, entity);
                }
                return results;
            }
            finally
            {
                ds.Dispose();
            }
        }

 #endregion

        #region OFFLINE USER BARENDERCACHEOFFUSER 

        /// <summary>
        /// Gets OffUser the RenderCache object
        /// </summary>
        /// <param name="idChangeSet"></param>
        /// <param name="idUser"></param>
        /// <param name="idLanguage"></param>
        /// <returns></returns>
        public BARenderData GetBARenderCacheOfflineUserByVersion(int idChangeSet, int idUser, int? idLanguage)
        {
            BARenderData entity = null;

            var parameters = new List<VisionParameter>();
            // The change set id here is matched against the idChangeSet column of the render data,
            // through LoadFirst rather than hand-written SQL.
            parameters.Add(new VisionParameter("@idChangeSet", EDataType.Int, 0, idChangeSet));
            parameters.Add(new VisionParameter("@idUser", EDataType.Int, 0, idUser));
            // Without a language, the filter asks for rows whose idLanguage is null; with one,
            // this clause is replaced by an equality against the bound parameter.
            string filterLang = "AND idLanguage is null;";
            if (idLanguage.HasValue)
            {
                parameters.Add(new VisionParameter("@idLanguage", EDataType.Int, 0, (idLanguage == null), idLanguage));
                filterLang = "AND idLanguage = @idLanguage";
            }            
            // The change set, user and language conditions are joined into one LoadFirst filter,
            // which gives a single BARenderData for that user's version of the render.
            entity = _persistenceManager.LoadFirst<BARenderData>("idChangeSet = @idChangeSet AND idUser = @idUser " + filterLang, parameters);

            return entity;
        }

        /// <summary>
        /// insert an offline user BARenderData
        /// </summary>
        /// <param name="cache"></param>
        public void CreateOrUpdateBARenderOfflineUser(BARenderData cache)
        {
            // This is the same CreateOrUpdateEntity call as CreateOrUpdateBARenderData; nothing
            // here sets or checks the user on the entity.
            _persistenceManager.CreateOrUpdateEntity(cache);
        }

        /// <summary>
        /// Get offline user render cache 
        /// </summary>
        /// <param name="idLanguage"></param>
        /// <param name="idUser"></param>
        public Dictionary<int, BARenderData> GetBARenderCacheOfflineUser(int? idLanguage,int idUser)
        {
            DataSet ds = new DataSet();
            IDataProvider dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider();
            // Missing languages are handled as in GetBARenderData: an IS NULL clause with no
            // parameter, or an equality with a bound parameter.
            string filterLanguage = "idLanguage is null";
            if (idLanguage.HasValue)
            {
                dataProvider.AddParameter("@idLanguage", EDataType.Int, 0, (idLanguage == null), idLanguage);
                filterLanguage = "idLanguage = @idlanguage";
            }
            // Unlike the shared reader, this selects only rows owned by the given user and sets no
            // row order.
            string queryWorkflowsByActivityAdd = string.Join(" \n", new string[] {
                    " select *",
                    "from BARENDERDATA",
                    "WHERE " + filterLanguage,
                    "AND idUser = @idUser",
                    "AND active = 1"
                });

            try
            {
                dataProvider.AddParameter("@idUser", EDataType.Int, 0, idUser);
                // The result table is named BARENDERCACHEOFFUSR even though the query reads
                // BARENDERDATA, so every lookup below must use this name.
                dataProvider.RunQuery(queryWorkflowsByActivityAdd, "BARENDERCACHEOFFUSR", false, ds);
                dataProvider.ClearParameters();

                Dictionary<int, BARenderData> results = new Dictionary<int, BARenderData>();
                for (int count = 0; count < ds.Tables["BARENDERCACHEOFFUSR"].Rows.Count; count++)
                {
                    BARenderData entity = new BARenderData();
                    entity.IdBaRenderData = Convert.ToInt32(ds.Tables["BARENDERCACHEOFFUSR"].Rows[count]["idBaRenderCacheOffUsr"]);
                    entity.IdForm = new Guid(Convert.ToString(ds.Tables["BARENDERCACHEOFFUSR"].Rows[count]["idForm"]));
                    entity.Crc = Convert.ToString(ds.Tables["BARENDERCACHEOFFUSR"].Rows[count]["crc"]);
                    entity.FrmTimestamp = Convert.ToDateTime(ds.Tables["BARENDERCACHEOFFUSR"].Rows[count]["frmTimestamp"]);
                    entity.IdWFClass = Convert.ToInt32(ds.Tables["BARENDERCACHEOFFUSR"].Rows[count]["IdWFClass"]);
                    // idUser is converted without a DBNull check; the WHERE clause already
                    // requires it to equal the given user.
                    entity.IdUser = Convert.ToInt32(ds.Tables["BARENDERCACHEOFFUSR"].Rows[count]["idUser"]);
                    entity.Active = Convert.ToBoolean(ds.Tables["BARENDERCACHEOFFUSR"].Rows[count]["Active"]);
                    if (!string.IsNullOrEmpty(ds.Tables["BARENDERCACHEOFFUSR"].Rows[count]["idLanguage"].ToString()))
                    {
                        entity.IdLanguage = Convert.ToInt32(ds.Tables["BARENDERCACHEOFFUSR"].Rows[count]["idLanguage"]);
                    }
                    // data may be NULL on user rows; in that case Data is left unset instead of
                    // failing the cast.
                    if (!System.Convert.IsDBNull(ds.Tables["BARENDERCACHEOFFUSR"].Rows[count]["data"])) {
                        entity.Data = (byte[])ds.Tables["BARENDERCACHEOFFUSR"].Rows[count]["data"];
                    }

                    // Two active rows of the user with the same IdWFClass would make Add throw.
                    results.Add(entity.IdWFClass, entity);
                }
                return results;
            }
            finally
            {
                ds.Dispose();
            }
        }
        #endregion

        #region OFFLINE Changeset

        /// <summary>
        /// insert a BAOfflineChangeSet
        /// </summary>
        /// <param name="cache"></param>
        public void CreateOrUpdateBAOfflineChangeSet(BAOfflineChangeSet cache)
        {
            // Saves the change set row; GetNextChangeSetUser computes the next free ChangeSet
            // number for a user.
            _persistenceManager.CreateOrUpdateEntity(cache);
        }

        /// <summary>
        /// Get Next Change Set User
        /// </summary>
        /// <param name="idUser"></param>
        /// <returns></returns>
        public int GetNextChangeSetUser(int idUser)
        {
            DataSet ds = new DataSet();
            IDataProvider dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider();
            // Aggregates to a single row: the highest changeSet number recorded for the user,
            // whether active or not.
            string queryWorkflowsByActivityAdd = string.Join(" \n", new string[] {
                   "SELECT max(changeSet) changeSet ",
                   "FROM BAOFFLINECHANGESET  ",
                   "WHERE ",
                   "idUser = @idUser"
                });

            try
            {
                dataProvider.AddParameter("@idUser", EDataType.Int, 0, idUser);
                dataProvider.RunQuery(queryWorkflowsByActivityAdd, "BAOFFLINECHANGESET", false, ds);
                dataProvider.ClearParameters();
                // Starting value used when the user has no change sets yet.
                int nextChangeSet = 1;
               
                // MAX over no matching rows still yields one row holding NULL, so the DBNull test
                // covers the new-user case and the row-count test guards an empty table.
                if(ds.Tables["BAOFFLINECHANGESET"].Rows.Count>0 && System.Convert.IsDBNull(ds.Tables["BAOFFLINECHANGESET"].Rows[0]["changeSet"])==false){
                    nextChangeSet = Convert.ToInt32(ds.Tables["BAOFFLINECHANGESET"].Rows[0]["changeSet"]);
                    // For example, with stored numbers 1, 2 and 4 the max is 4 and the method
                    // returns 5; for a user with none it returns 1.
                    nextChangeSet++;
                }
                return nextChangeSet;
            }
            finally
            {
                ds.Dispose();
            }
        }

        /// <summary>
        /// Get offline change sets
        /// </summary>
        /// <param name="idLanguage"></param>
        /// <param name="idUser"></param>
        public Dictionary<int, BARenderData> GetBAOfflineChangeSet(int? idLanguage, int idUser)
        {
            DataSet ds = new DataSet();
            IDataProvider dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider();
            // Missing languages are handled the same way as in the other list readers.
            string filterLanguage = "idLanguage is null";
            if (idLanguage.HasValue)
            {
                dataProvider.AddParameter("@idLanguage", EDataType.Int, 0, (idLanguage == null), idLanguage);
                filterLanguage = "idLanguage = @idlanguage";
            }
            // Starts from the BAOFFRENDER link rows and joins the render data and change set on
            // their ids. The WHERE tests change-set columns, so links without an active change set
            // of the user drop out, and the owner comes back under the alias userId.
            string queryWorkflowsByActivityAdd = string.Join(" \n", new string[] {
                    " select BARENDERDATA.*,BAOFFLINECHANGESET.idUSer userId",
                    "from BAOFFRENDER",
                    " left join BARENDERDATA on BARENDERDATA.idBaRenderData = BAOFFRENDER.idBaRenderData ",
                    "left join BAOFFLINECHANGESET on BAOFFLINECHANGESET.idBaOfflineChangeSet = BAOFFRENDER.idBaOfflineChangeSet ",
                    "WHERE " + filterLanguage,
                    "AND BAOFFLINECHANGESET.idUser = @idUser",
                    "AND BAOFFLINECHANGESET.active = 1 "
                });

            try
            {
                dataProvider.AddParameter("@idUser", EDataType.Int, 0, idUser);
                dataProvider.RunQuery(queryWorkflowsByActivityAdd, "BARENDERDATA", false, ds);
                dataProvider.ClearParameters();

                Dictionary<int, BARenderData> results = new Dictionary<int, BARenderData>();
                for (int count = 0; count < ds.Tables["BARENDERDATA"].Rows.Count; count++)
                {
                    BARenderData entity = new BARenderData();
                    entity.IdBaRenderData = Convert.ToInt32(ds.Tables["BARENDERDATA"].Rows[count]["idBaRenderData"]);
                    entity.IdForm = new Guid(Convert.ToString(ds.Tables["BARENDERDATA"].Rows[count]["idForm"]));
                    entity.Crc = Convert.ToString(ds.Tables["BARENDERDATA"].Rows[count]["crc"]);
                    entity.FrmTimestamp = Convert.ToDateTime(ds.Tables["BARENDERDATA"].Rows[count]["frmTimestamp"]);
                    entity.IdWFClass = Convert.ToInt32(ds.Tables["BARENDERDATA"].Rows[count]["IdWFClass"]);
                    // IdUser is taken from the change set's owner through the userId alias, not
                    // from BARENDERDATA.idUser.
                    entity.IdUser = Convert.ToInt32(ds.Tables["BARENDERDATA"].Rows[count]["userId"]);
                    entity.Active = Convert.ToBoolean(ds.Tables["BARENDERDATA"].Rows[count]["Active"]);
                    if (!string.IsNullOrEmpty(ds.Tables["BARENDERDATA"].Rows[count]["idLanguage"].ToString()))
                    {
                        entity.IdLanguage = Convert.ToInt32(ds.Tables["BARENDERDATA"].Rows[count]["idLanguage"]);
                    }
                    if (!System.Convert.IsDBNull(ds.Tables["BARENDERDATA"].Rows[count]["data"]))
                    {
                        entity.Data = (byte[])ds.Tables["BARENDERDATA"].Rows[count]["data"];
                    }
                    // IdWorkFlow is optional here and keeps its default when NULL, whereas
                    // GetBARenderData converts it unconditionally.
                    if (!System.Convert.IsDBNull(ds.Tables["BARENDERDATA"].Rows[count]["IdWorkFlow"]))
                    {
                        entity.IdWorkFlow = Convert.ToInt32(ds.Tables["BARENDERDATA"].Rows[count]["IdWorkFlow"]);
                    }
                    // Keyed by IdWFClass like the other readers; a render class linked to two
                    // active change sets of the user would make Add throw.
                    results.Add(entity.IdWFClass, entity);
                }
                return results;
            }
            finally
            {
                ds.Dispose();
            }
        }

        /// <summary>
        /// Get the active change set of a render data
        /// </summary>
        /// <param name="idBaRenderData"></param>
        /// <param name="idUser"></param>
        public BAOfflineChangeSet GetBAOfflineChangeSetByRenderData(int idBaRenderData,int idUser)
        {
            DataSet ds = new DataSet();
            IDataProvider dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider();

            // An implicit join across the three tables that finds the user's active change sets
            // which a BAOFFRENDER row links to the given render data.
            string queryWorkflowsByActivityAdd = string.Join(" \n", new string[] {
                   " select BAOFFLINECHANGESET.*",
                   "from BAOFFLINECHANGESET,BAOFFRENDER, BARENDERDATA",
                    "WHERE ",
                    " BAOFFLINECHANGESET.idUser = @idUser",
                    "AND BAOFFLINECHANGESET.active = 1",
                    "AND BARENDERDATA.idBaRenderData = @idBaRenderData",
                    "AND BAOFFRENDER.idBaRenderData = BARENDERDATA.idBaRenderData",
                    "AND BAOFFLINECHANGESET.idBaOfflineChangeSet = BAOFFRENDER.idBaOfflineChangeSet"
                });

            try
            {
                dataProvider.AddParameter("@idUser", EDataType.Int, 0, idUser);
                dataProvider.AddParameter("@idBaRenderData", EDataType.Int, 0, idBaRenderData);
                dataProvider.RunQuery(queryWorkflowsByActivityAdd, "BAOFFLINECHANGESET", false, ds);
                dataProvider.ClearParameters();

                // The entity is created before the check, so when nothing matches the caller gets
                // an empty BAOfflineChangeSet with default fields rather than null.
                BAOfflineChangeSet entity = new BAOfflineChangeSet();

                int count = 0;

                // Only the first row is mapped; any further matching change sets are ignored.
                if (ds.Tables["BAOFFLINECHANGESET"].Rows.Count > 0)
                {
                    entity.IdBAOfflineChangeSet = Convert.ToInt32(ds.Tables["BAOFFLINECHANGESET"].Rows[count]["IdBAOfflineChangeSet"]);
                    // changeSetType is stored as an integer and cast to the ChangeSetType enum; C#
                    // accepts a value with no named member here without error.
                    entity.ChangeSetType = (ChangeSetType)Convert.ToInt32(ds.Tables["BAOFFLINECHANGESET"].Rows[count]["changeSetType"]);
                    entity.ChangeSet = Convert.ToInt32(ds.Tables["BAOFFLINECHANGESET"].Rows[count]["changeSet"]);
                    entity.IdUser = Convert.ToInt32(ds.Tables["BAOFFLINECHANGESET"].Rows[count]["idUser"]);                 
                    entity.Active = Convert.ToBoolean(ds.Tables["BAOFFLINECHANGESET"].Rows[count]["Active"]);
                }
                return entity;
            }
            finally
            {
                ds.Dispose();
            }
        }

        /// <summary>
        /// Get renderData by version
        /// </summary>
        /// <param name="idChangeSet"></param>
        /// <param name="idUser"></param>
        public BARenderData GetBAOfflineChangeSetByIdChangeSet(int idChangeSet, int idUser)
        {
            DataSet ds = new DataSet();
            IDataProvider dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider();
                        
            // Uses the same link-based join as GetBAOfflineChangeSet, narrowed to one change set
            // number of the user instead of a language.
            string queryWorkflowsByActivityAdd = string.Join(" \n", new string[] {
                    " select BARENDERDATA.*,BAOFFLINECHANGESET.idUSer userId",
                    "from BAOFFRENDER",
                    "left join BARENDERDATA on BARENDERDATA.idBaRenderData = BAOFFRENDER.idBaRenderData",
                    "left join BAOFFLINECHANGESET on BAOFFLINECHANGESET.idBaOfflineChangeSet = BAOFFRENDER.idBaOfflineChangeSet ",
                    "WHERE ",
                    "BAOFFLINECHANGESET.idUser = @idUser",
                    "AND BAOFFLINECHANGESET.ChangeSet = @idChangeSet",
                    "AND BAOFFLINECHANGESET.active = 1"
                });

            try
            {
                dataProvider.AddParameter("@idUser", EDataType.Int, 0, idUser);
                // idChangeSet is compared with the ChangeSet number column, not the
                // idBaOfflineChangeSet key.
                dataProvider.AddParameter("@idChangeSet", EDataType.Int, 0, idChangeSet);
                dataProvider.RunQuery(queryWorkflowsByActivityAdd, "BARENDERDATA", false, ds);
                dataProvider.ClearParameters();

                // As in GetBAOfflineChangeSetByRenderData, an empty entity is returned when no row
                // matches.
                BARenderData entity = new BARenderData();

                int count = 0;

                if (ds.Tables["BARENDERDATA"].Rows.Count > 0)
                {
                    entity.IdBaRenderData = Convert.ToInt32(ds.Tables["BARENDERDATA"].Rows[count]["idBaRenderData"]);
                    entity.IdForm = new Guid(Convert.ToString(ds.Tables["BARENDERDATA"].Rows[count]["idForm"]));
                    entity.Crc = Convert.ToString(ds.Tables["BARENDERDATA"].Rows[count]["crc"]);
                    entity.FrmTimestamp = Convert.ToDateTime(ds.Tables["BARENDERDATA"].Rows[count]["frmTimestamp"]);
                    entity.IdWFClass = Convert.ToInt32(ds.Tables["BARENDERDATA"].Rows[count]["IdWFClass"]);
                    entity.IdUser = Convert.ToInt32(ds.Tables["BARENDERDATA"].Rows[count]["userId"]);
                    entity.Active = Convert.ToBoolean(ds.Tables["BARENDERDATA"].Rows[count]["Active"]);
                    // Here idWorkFlow is converted without a DBNull check, so a NULL value throws
                    // InvalidCastException.
                    entity.IdWorkFlow = Convert.ToInt32(ds.Tables["BARENDERDATA"].Rows[count]["idWorkFlow"]);
                    if (!string.IsNullOrEmpty(ds.Tables["BARENDERDATA"].Rows[count]["idLanguage"].ToString()))
                    {
                        entity.IdLanguage = Convert.ToInt32(ds.Tables["BARENDERDATA"].Rows[count]["idLanguage"]);
                    }
                    if (!System.Convert.IsDBNull(ds.Tables["BARENDERDATA"].Rows[count]["data"]))
                    {
                        entity.Data = (byte[])ds.Tables["BARENDERDATA"].Rows[count]["data"];
                    }
                }
                return entity;
            }
            finally
            {
                ds.Dispose();
            }
        }

        /// <summary>
        /// Get Next version for user changeSet
        /// </summary>
        /// <param name="idChangeSet"></param>
        /// <param name="idUser"></param>
        /// <returns></returns>
        public BAOfflineChangeSet GetNextUserChangeSet(int idChangeSet, int idUser)
        {
            DataSet ds = new DataSet();
            IDataProvider dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider();
            // Selects the user's active change sets numbered above the given one.
            string queryWorkflowsByActivityAdd = string.Join(" \n", new string[] {
                   "SELECT *  ",
                   "FROM BAOFFLINECHANGESET  ",
                   "WHERE ",
                   "changeSet > @changeSet",
                   "AND idUser = @idUSer",
                   "AND active = 1"
                });

            try
            {
                dataProvider.AddParameter("@idUser", EDataType.Int, 0, idUser);
                // This value is the change set number to compare against: with active sets 2, 3
                // and 5 and idChangeSet 3, only 5 qualifies.
                dataProvider.AddParameter("@changeSet", EDataType.Int, 0, idChangeSet);
                dataProvider.RunQuery(queryWorkflowsByActivityAdd, "BAOFFLINECHANGESET", false, ds);
                dataProvider.ClearParameters();
                // A null result means no later active change set exists, unlike the two readers
                // above, which return an empty entity.
                BAOfflineChangeSet entity = null;
                int count = 0;
                // Only the first returned row is mapped. The query sets no order, so when several
                // later sets exist, which one comes first is left to the database.
                if (ds.Tables["BAOFFLINECHANGESET"].Rows.Count>0 && System.Convert.IsDBNull(ds.Tables["BAOFFLINECHANGESET"].Rows[0]["changeSet"])==false)
                {
                    entity = new BAOfflineChangeSet();
                    entity.IdBAOfflineChangeSet = Convert.ToInt32(ds.Tables["BAOFFLINECHANGESET"].Rows[count]["idBAOfflineChangeSet"]);
                    entity.ChangeSetType = (ChangeSetType)Convert.ToInt32(ds.Tables["BAOFFLINECHANGESET"].Rows[count]["changeSetType"]);
                    entity.ChangeSet = Convert.ToInt32(ds.Tables["BAOFFLINECHANGESET"].Rows[count]["changeSet"]);
                    entity.IdUser = Convert.ToInt32(ds.Tables["BAOFFLINECHANGESET"].Rows[count]["idUser"]);
                    entity.Active = Convert.ToBoolean(ds.Tables["BAOFFLINECHANGESET"].Rows[count]["Active"]);
                }
                return entity;
            }
            finally
            {
                ds.Dispose();
            }
        }
        /// <summary>
        /// Disable changeSet for render
        /// </summary>
        /// <param name="idBaRenderData"></param>
        public void DisableBAOfflineChangeSetByRenderData(int idBaRenderData)
        {
            DataSet ds = new DataSet();
            IDataProvider dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider();

            // Deactivates, rather than deletes, every active change set row that carries this
            // render data id.
            string queryWorkflowsByActivityAdd = string.Join(" \n", new string[] {
                   " update BAOFFLINECHANGESET",
                   "set active = 0 ",
                    " WHERE idBaRenderData = @idBaRenderData",
                    "AND active = 1"
                });

            try
            {
                dataProvider.AddParameter("@idBaRenderData", EDataType.Int, 0, idBaRenderData);
                // The update runs through RunQuery with the same DataSet handling as the reads,
                // and nothing is read back.
                dataProvider.RunQuery(queryWorkflowsByActivityAdd, "BAOFFLINECHANGESET", false, ds);
                dataProvider.ClearParameters();

            }
            finally
            {
                ds.Dispose();
            }
        }


        /// <summary>
        /// Gets BAOfflineChangeSetById
        /// </summary>
        public BAOfflineChangeSet GetBAOfflineChangeSetById(int idBaOfflineChangeSet)
        {
            BAOfflineChangeSet entity = null;

            var parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@idBaOfflineChangeSet", EDataType.Int, 0, idBaOfflineChangeSet));

            // Looks up one change set by its key through the persistence manager, without the
            // active or user filters that the SQL readers apply.
            entity = _persistenceManager.LoadFirst<BAOfflineChangeSet>(" idBaOfflineChangeSet = @idBaOfflineChangeSet", parameters);

            return entity;
        }

        #endregion
        #region Off Access

        /// <summary>
        /// insert a BAOffAccess
        /// </summary>
        /// <param name="cache"></param>
        public void CreateOrUpdateBAOffAccess(BAOffAccess cache)
        {
            _persistenceManager.CreateOrUpdateEntity(cache);
        }

        /// <summary>
        /// Get CaseAccess
        /// </summary>
        /// <param name="idWorkFlow"></param>
        /// <param name="idWFClass"></param>
        /// <param name="idUser"></param>
        public BAOffAccess GetBAOfflineAccess(int idWorkFlow,int idWFClass,int idUser)
        {
            DataSet ds = new DataSet();
            IDataProvider dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider();

            // Finds the active access entry for a workflow and class whose change set belongs to
            // the user; only the access row's active flag is tested, not the change set's.
            string queryWorkflowsByActivityAdd = string.Join(" \n", new string[] {
                   "SELECT BAOFFACCESS.*  ",
                   "FROM BAOFFACCESS,BAOFFLINECHANGESET",
                   "WHERE ",
                    "idWorkFlow = @idWorkFlow",
                    "AND idWFClass = @idWFClass",
                    "AND BAOFFACCESS.active = 1",
                    "AND BAOFFLINECHANGESET.idBaOfflineChangeSet= BAOFFACCESS.idBaOfflineChangeSet",
                    "AND BAOFFLINECHANGESET.idUser= @idUser"
                });

            try
            {
                dataProvider.AddParameter("@idUser", EDataType.Int, 0, idUser);
                dataProvider.AddParameter("@idWorkFlow", EDataType.Int, 0, idWorkFlow);
                dataProvider.AddParameter("@idWFClass", EDataType.Int, 0, idWFClass);
                dataProvider.RunQuery(queryWorkflowsByActivityAdd, "BAOFFACCESS", false, ds);
                dataProvider.ClearParameters();

                BAOffAccess entity = null;
                int count = 0;
                // Returns null when the user has no such access entry; otherwise only the first
                // row is mapped.
                if (ds.Tables["BAOFFACCESS"].Rows.Count>0)
                {
                    entity = new BAOffAccess();
                    entity.IdBAOffAccess = Convert.ToInt32(ds.Tables["BAOFFACCESS"].Rows[count]["idBAOffAccess"]);
                    entity.IdBaOfflineChangeSet = Convert.ToInt32(ds.Tables["BAOFFACCESS"].Rows[count]["idBaOfflineChangeSet"]);
                    entity.IdWorkFlow = Convert.ToInt32(ds.Tables["BAOFFACCESS"].Rows[count]["idWorkFlow"]);
                    entity.IdWFClass = Convert.ToInt32(ds.Tables["BAOFFACCESS"].Rows[count]["idWFClass"]);
                    entity.Timestamp = Convert.ToDateTime(ds.Tables["BAOFFACCESS"].Rows[count]["timestamp"]);
                    entity.Active = Convert.ToBoolean(ds.Tables["BAOFFACCESS"].Rows[count]["active"]);
                }
                return entity;
            }
            finally
            {
                ds.Dispose();
            }
        }


        /// <summary>
        /// Gets BAOffAccess by change set
        /// </summary>
        public BAOffAccess GetBAOfflineAccessByChangeSet(int idBaOfflineChangeSet)
        {
            BAOffAccess entity = null;

            var parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@idBaOfflineChangeSet", EDataType.Int, 0, idBaOfflineChangeSet));

            // Returns the first access row for the change set, with no active filter.
            entity = _persistenceManager.LoadFirst<BAOffAccess>(" idBaOfflineChangeSet = @idBaOfflineChangeSet", parameters);

            return entity;
        }

        #endregion
        /// <summary>
        /// insert a BAOffRender
        /// </summary>
        /// <param name="cache"></param>
        public void CreateOrUpdateBAOffRender(BAOffRender cache)
        {
            // Stores a link row; the change set readers above reach render data only through these
            // BAOFFRENDER links.
            _persistenceManager.CreateOrUpdateEntity(cache);
        }
    }
}
