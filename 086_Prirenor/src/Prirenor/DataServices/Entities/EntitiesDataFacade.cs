/*
 * Reads entities, attributes, facts and linked applications without writing anything. Most methods
 * pass a filter string to the persistence manager's Query, Load or LoadFirst. Some filters take
 * values through VisionParameter lists, and others format the values straight into the text.
 * Lookups that join workflow, class, category and application tables run raw SQL through a data
 * provider from one of two factories. Several methods chain: a raw query first finds an entity id,
 * which GetEntityById(int) then loads.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;

using Prirenor.DA;
using Prirenor.DA.Defs;

using Prirenor.Persistence;
using Prirenor.Persistence.Parameter;

using Prirenor.UtilCommon;

namespace Prirenor.DataServices.Entities
{
    /// <summary>
    /// This class represents a set of Entities methods that have to be persisted in data base
    /// </summary>
    public sealed class EntitiesDataFacade : BaseDataFacade
    {
        #region Constructors

        /// <summary>
        /// Initialized a new instance of the <see cref="EntitiesDataFacade"/> class.
        /// </summary>
        internal EntitiesDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext) : base(persistenceManager, parentDataContext)
        {
        }

        #endregion

        #region Methods

        #region Attributes

        /// <summary>
        /// Load an Attribute
        /// </summary>
        /// <param name="idAttribute">Identifier of attribute</param>
        /// <returns>Attribute object</returns>
        public BusinessEntities.Entities.Attribute GetAttribute(int idAttribute)
        {
            // Loads a single attribute by its key, with no Deleted filter applied.
            return _persistenceManager.Load<BusinessEntities.Entities.Attribute>(idAttribute);
        }

        /// <summary>
        /// Get List of Atributes By Entity
        /// </summary>
        /// <param name="idEntity">Identifier of Entity</param>
        /// <returns>List of Attributes</returns>
        public List<BusinessEntities.Entities.Attribute> GetAttributesByEntity(int idEntity)
        {
            // Deleted = 0 hides attributes flagged as deleted; the other attribute lookups in this
            // facade do not filter on Deleted.
            return _persistenceManager.Query<BusinessEntities.Entities.Attribute>(string.Format("IdEntity = {0} and Deleted = 0 ", idEntity));
        }

        /// <summary>
        ///   Get an attribute of the entity by its name
        /// </summary>
        /// <param name="idEntity">Identifier of Entity</param>
        /// <param name="attribName">Name of the attribute </param>
        /// <returns>Attribute object</returns>
        public BusinessEntities.Entities.Attribute GetAttributesByEntityByName(int idEntity, string attribName)
        {
            var parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@attribName", EDataType.VarChar, 0, attribName));

            // Only the name is passed as a parameter; the entity id is formatted into the filter.
            // FirstOrDefault returns null when no attribute matches, and a deleted attribute with
            // that name can still be returned.
            return _persistenceManager.Query<BusinessEntities.Entities.Attribute>(string.Format("IdEntity = {0} and name = @attribName", idEntity), parameters).FirstOrDefault();
        }

        /// <summary>
        /// Get an attribute with the given name in the entity
        /// </summary>
        /// <param name="idEntity">Identifier of Entity</param>
        /// <param name="attribName">Name of the attribute</param>
        public BusinessEntities.Entities.Attribute GetEntityAttribute(int idEntity, string attribName)
        {
            var parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@attribName", EDataType.VarChar, 0, attribName));

            // Builds the same filter as GetAttributesByEntityByName, so the two methods return the
            // same attribute for the same input.
            return _persistenceManager.Query<BusinessEntities.Entities.Attribute>(string.Format("IdEntity = {0} And Name = @attribName", idEntity), parameters).FirstOrDefault();
        }

        /// <summary>
        /// Returns the attributes that use the constraint with the given id
        /// </summary>
        /// <param name="idRule">Identifier of constraint rule</param>
        /// <returns>List of Attributes</returns>
        public List<BusinessEntities.Entities.Attribute> GetAttributesByConstraintRule(int idRule)
        {
            // Matches on the rule id column alone, so attributes from every entity that use the
            // rule are returned.
            return _persistenceManager.Query<BusinessEntities.Entities.Attribute>(string.Format("IdConstraintRule = {0}", idRule));
        }

        /// <summary>
        /// Returns the attributes that use the calculation with the given id
        /// </summary>
        /// <param name="idRule">Identifier of calculation rule</param>
        /// <returns>List of Attributes</returns>
        public List<BusinessEntities.Entities.Attribute> GetAttributesByCalculationRule(int idRule)
        {
            return _persistenceManager.Query<BusinessEntities.Entities.Attribute>(string.Format("IdCalculationRule = {0}", idRule));
        }

        #endregion

        #region Entities

        /// <summary>
        /// Gets all entities
        /// </summary>
        /// <returns>List of Entities</returns>
        public List<BusinessEntities.Entities.Entity> GetAllEntities()
        {
            // An empty filter string is passed to Query, the same way the other all-rows reads in
            // these facades do it.
            return _persistenceManager.Query<BusinessEntities.Entities.Entity>(string.Empty);
        }

        /// <summary>
        /// Get all parametric entities
        /// </summary>
        /// <returns>List of Entities</returns>
        public List<BusinessEntities.Entities.Entity> GetAllParametricEntities()
        {
            // Both this method and GetAllAdministrableEntities filter on Type = 2. The
            // administrable variant adds IsAdministrable = true, so its result is a subset of this
            // one.
            return _persistenceManager.Query<BusinessEntities.Entities.Entity>("Type = 2");
        }

        /// <summary>
        /// Gets all master entities
        /// </summary>
        /// <returns>List of Entitites</returns>
        public List<BusinessEntities.Entities.Entity> GetAllMasterEntities()
        {
            return _persistenceManager.Query<BusinessEntities.Entities.Entity>("Type = 1");
        }

        /// <summary>
        /// Gets all Application entities
        /// </summary>
        /// <returns>List of Entitites</returns>
        public List<BusinessEntities.Entities.Entity> GetAllApplicationEntities()
        {
            return _persistenceManager.Query<BusinessEntities.Entities.Entity>("Type = 0");
        }

        /// <summary>
        /// Gets all Administrable entities
        /// </summary>
        /// <returns>List of Entitites</returns>
        public List<BusinessEntities.Entities.Entity> GetAllAdministrableEntities()
        {
            return _persistenceManager.Query<BusinessEntities.Entities.Entity>("Type = 2 AND IsAdministrable = true");
        }

        /// <summary>
        /// Returns a list of entities with the guids provided
        /// </summary>
        /// <param name="guids">List of guids</param>
        /// <returns>List of Entities</returns>
        public List<BusinessEntities.Entities.Entity> GetEntitiesByIds(List<Guid> guids)

        {
            var list = new List<BusinessEntities.Entities.Entity>();

            // A null or empty list returns an empty list without querying, so no "IN ()" filter is
            // ever built.
            if (guids != null && guids.Count > 0)
            {
                var strs = new List<string>();
                foreach (Guid g in guids)
                {
                    // Each Guid is written in its default string form inside single quotes.
                    // Example: two guids g1 and g2 produce the filter guid IN ('g1','g2').
                    strs.Add(string.Format("'{0}'", g));
                }

                var filter = string.Format("guid IN ({0})", string.Join(",", strs.ToArray()));

                list =  _persistenceManager.Query<BusinessEntities.Entities.Entity>(filter);
            }
            return list;
        }

        /// <summary>
        /// Get the process entity for the given workflow
        /// </summary> 
        /// <returns>Process Entity ID</returns>
        public int GetProcessEntityFromWorkflow(int idWorkflow)
        {
            IDataProvider dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider();
            // The entity comes from the class-to-entity link of the workflow's class. TASK is
            // left-joined so that a workflow with no tasks still matches through
            // WORKFLOW.idWorkflow.
            string sqlSentence = "SELECT DISTINCT BAWFCLASS_ENTITY.idEnt " +
                                    " FROM WORKFLOW " +
                                    " INNER JOIN WFCLASS ON WORKFLOW.idWfclass = WFCLASS.idWfclass " +
                                    " INNER JOIN BAWFCLASS_ENTITY ON BAWFCLASS_ENTITY.idWfclass = WFCLASS.idWfclass " +
                                    " LEFT OUTER JOIN TASK ON WORKFLOW.idWorkflow = TASK.idWorkflow " +
                                    " WHERE WORKFLOW.idWorkflow = @idWorkflow OR TASK.idWorkflow = @idWorkflow";

            dataProvider.AddParameter("@idWorkflow", EDataType.Int, 0, idWorkflow);
            DataTable ds = dataProvider.RunQuery(sqlSentence, "RESULT").Tables[0];

            // DISTINCT can still leave several entity ids, and only the first row is used. No rows
            // gives 0, and 0 is also the fallback passed to NullToInt for a null idEnt.
            if (ds.Rows.Count > 0)
            {
                return UtilCommons.NullToInt(ds.Rows[0]["idEnt"], 0);
            }

            return 0;
        }

        /// <summary>
        /// Get the process entity for the given scopeDef
        /// </summary> 
        /// <returns>Process Entity ID</returns>
        public int GetProcessEntityForScopeDef(int idScopeDef)
        {
            IDataProvider dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider();
            // Same joins as GetProcessEntityFromWorkflow, but a row matches when either the
            // workflow or one of its tasks carries the scope definition id.
            string sqlSentence = "SELECT DISTINCT BAWFCLASS_ENTITY.idEnt " +
                                    " FROM WORKFLOW " +
                                    " INNER JOIN WFCLASS ON WORKFLOW.idWfclass = WFCLASS.idWfclass " +
                                    " INNER JOIN BAWFCLASS_ENTITY ON BAWFCLASS_ENTITY.idWfclass = WFCLASS.idWfclass " +
                                    " LEFT OUTER JOIN TASK ON WORKFLOW.idWorkflow = TASK.idWorkflow " +
                                    " WHERE WORKFLOW.idScopeDef = @idScopeDef OR TASK.idScopeDef = @idScopeDef";

            dataProvider.AddParameter("@idScopeDef", EDataType.Int, 0, idScopeDef);
            DataTable ds = dataProvider.RunQuery(sqlSentence, "RESULT").Tables[0];

            if (ds.Rows.Count > 0)
            {
                return UtilCommons.NullToInt(ds.Rows[0]["idEnt"], 0);
            }

            return 0;
        }

        #endregion

        /// <summary>
        /// Returns and Entity object
        /// </summary>
        /// <param name="name">Entity name</param>
        public BusinessEntities.Entities.Entity GetEntityByName(string name)
        {
            var parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@name", EDataType.VarChar, 0, name));

            return _persistenceManager.Query<BusinessEntities.Entities.Entity>("Name = @name", parameters).FirstOrDefault();
        }

        public BusinessEntities.Entities.Entity GetEntityBySource(string source)
        {
            var parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@source", EDataType.VarChar, 0, source));

            return _persistenceManager.Query<BusinessEntities.Entities.Entity>("Source = @source", parameters).FirstOrDefault();
        }


        public BusinessEntities.Entities.Entity GetEntityById(int idEnt)
        {
            // LoadFirst with an "Id = n" filter. Several raw-SQL methods below pass the id they
            // find through this call.
            return _persistenceManager.LoadFirst<BusinessEntities.Entities.Entity>(string.Format("Id = {0}", idEnt));
        }

        public BusinessEntities.Entities.Entity GetEntityById(Guid guidEnt)
        {
            // Create parameters for the filter
            var parameters = new List<VisionParameter>();
            // The Guid travels as a typed parameter. First() throws InvalidOperationException when
            // no entity has that GUID, unlike the name and source lookups, which return null.
            parameters.Add(new VisionParameter("@GUID", EDataType.Guid, 0, guidEnt));

            // Query the entity
            return _persistenceManager.Query<BusinessEntities.Entities.Entity>("GUID = @GUID", parameters).First();
        }

        public Dictionary<string, int> GetMaxLengthAttributesByEntity(int entityId)
        {
            Dictionary<string, int> maxLength = new Dictionary<string, int>();
            IDataProvider dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider();
            try
            {
                // Rows with a negative AttribSize are left out, so only attributes that have a
                // size appear in the map.
                string sqlSentence = "SELECT AttribSrc, AttribSize FROM Attrib WHERE idEnt = @idEntity AND AttribSize >= 0";

                dataProvider.AddParameter("@idEntity", entityId);
                DataTable ds = dataProvider.RunQuery(sqlSentence, "RESULT").Tables[0];
                if (ds.Rows.Count > 0)
                {
                    foreach (DataRow dr in ds.Rows)
                    {
                        // Keys are AttribSrc upper-cased, so lookups must also use upper case. Two
                        // sources that differ only in case, such as "code" and "CODE", collide on
                        // Add. Any exception ends the fill, and the dictionary built up to that
                        // point is returned.
                        maxLength.Add(dr["AttribSrc"].ToString().ToUpper(), UtilCommons.NullToInt(dr["AttribSize"],0));
                    }
                }
            }
            catch
            {
            }
            return maxLength;
        }

        /// <summary>
        /// Obtains an entity from workFlowClass
        /// </summary>
        /// <param name="idWfClass"></param>
        /// <returns></returns>
        public BusinessEntities.Entities.Entity GetEntityFromWfClass(int idWfClass)
        {
            IDataProvider dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider(); ;
            dataProvider.AddParameter("@idWfClass", idWfClass);
            // Here the entity is reached through the attribute named by BAWFCLASS_ENTITY.idAttrib,
            // not through BAWFCLASS_ENTITY.idEnt as in GetProcessEntityFromWorkflow. The resulting
            // id is then loaded with GetEntityById(int).
            var objresult = Convert.ToInt32(dataProvider.RunQueryScalar("select entity.ident" +
                                                            " FROM BAWFCLASS_ENTITY inner join attrib on BAWFCLASS_ENTITY.idAttrib = attrib.idattrib" +
                                                            " inner join entity on attrib.ident = entity.ident" +
                                                            " WHERE BAWFCLASS_ENTITY.idWfClass = @idWfClass"));
            return GetEntityById(objresult);
        }

        public BusinessEntities.Processes.Application GetApplicationByEntity(int idEntity)
        {
            // The [0] index throws ArgumentOutOfRangeException when no application has this
            // IdEntityPV. When several match, the first one returned is used.
            return _persistenceManager.Query<BusinessEntities.Processes.Application>(string.Format("IdEntityPV = {0}", idEntity))[0];
        }

        public BusinessEntities.Entities.Entity GetApplicationEntityFromWfClass(int idWfClass)
        {
            using (IDataProvider dataProvider = Prirenor.DA.CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                // Application and entity are linked by name (appName = entName), and the class is
                // reached through its category. The id found is then loaded as a full entity.
                string sqlText = string.Format("SELECT idEnt FROM ENTITY " +
                                                        " INNER JOIN APPLICATION ON APPLICATION.appName = ENTITY.entName" +
                                                        " INNER JOIN CATEGORY ON CATEGORY.idApplication = APPLICATION.idApplication" +
                                                        " INNER JOIN WFCLASS ON CATEGORY.idCategory = WFCLASS.idCategory" +
                                                        " WHERE idWfClass = '{0}'", idWfClass);

                int idEnt = Convert.ToInt32(dataProvider.RunQueryScalar(sqlText));

                return this.GetEntityById(idEnt);
            }
        }
        /// <summary>
        /// Get application entity from a given workflow
        /// </summary>
        /// <param name="idWorkflow"></param>
        /// <returns></returns>
        public int GetApplicationEntityFromWorkFlow(int idWorkflow)
        {
            using (IDataProvider dataProvider = Prirenor.DA.CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                // Same name-based link as GetApplicationEntityFromWfClass, with one more join from
                // the class to the workflow. Only the id is returned, not a loaded entity.
                string sqlText = string.Format("SELECT idEnt FROM ENTITY " +
                                                        " INNER JOIN APPLICATION ON APPLICATION.appName = ENTITY.entName" +
                                                        " INNER JOIN CATEGORY ON CATEGORY.idApplication = APPLICATION.idApplication" +
                                                        " INNER JOIN WFCLASS ON CATEGORY.idCategory = WFCLASS.idCategory" +
                                                        " INNER JOIN WORKFLOW ON WFCLASS.idWfClass = WORKFLOW.idWFClass" +
                                                        " WHERE WORKFLOW.idWorkflow = '{0}'", idWorkflow);

                return Convert.ToInt32(dataProvider.RunQueryScalar(sqlText)); ;
            }
        }

        /// <summary>
        /// Gets the entity identifier for a given entity schema
        /// </summary>
        /// <param name="guidEntitySchema"></param>
        /// <returns></returns>
        public int GetEntitySchemaByGuid(Guid guidEntitySchema)
        {
            using (IDataProvider dataProvider = Prirenor.DA.CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                // Returns the idEnt column of the ENTITYSCHEMA row that has this guid, not a
                // schema object.
                string sqlText = "SELECT idEnt FROM ENTITYSCHEMA where guidEntitySchema = @guidEntitySchema";
                dataProvider.AddParameter("@guidEntitySchema", EDataType.Guid, 0, guidEntitySchema);

                return Convert.ToInt32(dataProvider.RunQueryScalar(sqlText)); ;
            }
        }

        #region Facts


        public BusinessEntities.Entities.Fact GetFact(int idFact)
        {
            return _persistenceManager.Load<BusinessEntities.Entities.Fact>(idFact);
        }

        public BusinessEntities.Entities.Fact GetFact(Guid idFact)
        {
            // This Guid overload passes the Guid itself to Load, while the int overload above
            // loads by numeric key.
            return _persistenceManager.Load<BusinessEntities.Entities.Fact>(idFact);
        }

        /// <summary>
        /// Gets all facts
        /// </summary>
        /// <param name="idEntity"></param>
        /// <returns></returns>
        public List<BusinessEntities.Entities.Fact> GetFactsByEntity(int idEntity)
        {
            // Facts are matched only on their left entity, so facts where this entity is on the
            // right side are not returned.
            return _persistenceManager.Query<BusinessEntities.Entities.Fact>(string.Format("IdLeftEntity = {0}", idEntity));
        }

        public List<BusinessEntities.Entities.Fact> GetFactsByEntity(int idEntity, bool isShow)
        {
            // The bool is formatted with its .NET text. Example: idEntity 7 and isShow true give
            // "IdLeftEntity = 7 AND IsShow = True".
            return _persistenceManager.Query<BusinessEntities.Entities.Fact>(string.Format("IdLeftEntity = {0} AND IsShow = {1}", idEntity, isShow));
        }

        public List<BusinessEntities.Entities.Fact> GetFactsByEntity(int idEntity, BusinessEntities.Entities.FactRelationType relationType)
        {
            // The relation type enum is cast to int before formatting, so the filter compares the
            // stored numeric value.
            return _persistenceManager.Query<BusinessEntities.Entities.Fact>(string.Format("IdLeftEntity = {0} AND FactRelationType = {1}", idEntity, (int)relationType));
        }

        public List<BusinessEntities.Entities.Fact> GetFactsByEntity(int idLeftEntity, int idRightEntity, BusinessEntities.Entities.FactRelationType relationType)
        {
            // Narrows to facts between one specific left entity and one specific right entity with
            // the given relation type.
            return _persistenceManager.Query<BusinessEntities.Entities.Fact>(string.Format("IdLeftEntity = {0} AND IdRightEntity = {1} AND FactRelationType = {2}", idLeftEntity, idRightEntity, (int)relationType));
        }

        #endregion

        /// <summary>
        /// Returns the guid entity by its surrogatekey
        /// </summary>
        /// <param name="sTableName">Table name</param>
        /// <param name="sSurrogateKey">Surrogate key</param>
        /// <returns></returns>
        public Guid GetGuidEntityValueByTableNameAndSK(string sTableName, int sSurrogateKey)
        {
            using (IDataProvider dataProvider = Prirenor.DA.CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                // Column names are derived from the table name. Example: table "Foo" with key 5
                // gives "SELECT guidFoo FROM Foo where idFoo = 5".
                string sqlText = string.Format("SELECT guid{0} FROM {1} where id{2} = {3}", sTableName, sTableName, sTableName, sSurrogateKey);

                // The scalar is turned into a string and parsed by the Guid constructor, which
                // throws FormatException when the text is not a Guid.
                return new Guid(Convert.ToString(dataProvider.RunQueryScalar(sqlText)));
            }
        }

        #endregion
    }
}
