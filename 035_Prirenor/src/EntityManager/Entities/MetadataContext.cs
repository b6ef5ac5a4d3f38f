/*
 * Presents system metadata as named collection properties of an entity, so XPath expressions can
 * walk applications, processes, tasks, case states, task states and stakeholders. A static,
 * case-insensitive table maps each name to a private loader; containsAttribute consults it and
 * GetPropertyValueByName runs the loader. Each read builds a new list, and nothing is cached.
 * Applications, processes and tasks come from database queries through IDataBaseDA, states come
 * from enum values, and stakeholders come from the entity metadata facade. Rows become
 * GenericMetadataEntity objects or nested GenericMetadataEntityTask objects, which expose their
 * columns by name in the same way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Prirenor.BusinessEntities.Entities;
using PrireNor.Defs;
using Prirenor.Injection;
using PrireNor.EntityManager.DA;
using PrireNor.EntityManager.EntityFacade;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.XPath;
using System.Data;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.EntityManager.Entities
{
    using Entity = Prirenor.BusinessEntities.Entities.Entity;
    /// <summary>
    /// Navigator for metadata that helps during the Xpath evaluation.
    /// </summary>
    internal class MetadataContext : BaseEntity
    {
        #region Fields

        /// <summary>
        /// Data access used by the application, process and task loaders; it is set once in a
        /// constructor and never replaced.
        /// </summary>
        private readonly IDataBaseDA _dataBaseDA;

        #endregion

        #region Constructors

        /// <summary>
        ///     The default constructor
        /// </summary>
        public MetadataContext()
        {
            // The public constructor always creates a new DataBaseDA for each context instance.
            _dataBaseDA = new DataBaseDA();
        }

        /// <summary>
        ///     The constructor with parameters
        /// </summary>
        /// <param name="da">data base access instance</param>
        internal MetadataContext(IDataBaseDA da)
        {
            // The supplied instance is stored as given; if it is null, this only fails later, when
            // a database-backed property is read and a method is called on it.
            _dataBaseDA = da;
        }

        #endregion

        /// <summary>
        ///     // Get the name of the entity.
        /// </summary>
        /// <returns>the entity's name</returns>
        public override string getEntityName()
        {
            return "MetadataContextEntity";
        }

        /// <summary>
        ///     // Get the class name of the entity.
        /// </summary>
        /// <returns>the entity's class name</returns>
        public override string getClassName()
        {
            return "PrireNor.EntityManager.Entities.MetadataContextEntity";
        }

        public override string getSurrogateKey()
        {
            // The context has no identity: the surrogate key is empty, and the business key is a
            // new, empty dictionary on each call.
            return String.Empty;
        }

        public override Dictionary<string, object> getVirtualBusinessKey()
        {
            return new Dictionary<string, object>();
        }

        #region Gets

        /// <summary>
        /// Builds one entity per QueryCaseState member in Enum.GetValues order; the id is the
        /// member's integer value, and both name and display name are the member's name.
        /// </summary>
        private ArrayList GetCaseState()
        {
            var appState = new ArrayList();

            foreach (QueryCaseState state in Enum.GetValues(typeof (QueryCaseState)))
            {
                // Example: a member whose integer value is 2 produces an entity with id 2 and its
                // member name as both name and display name.
                var stateEntity = new GenericMetadataEntity((int) state, state.ToString(), state.ToString());
                appState.Add(stateEntity);
            }

            return appState;
        }

        /// <summary>
        /// Same construction as GetCaseState, applied to the members of QueryTaskState.
        /// </summary>
        private ArrayList GetTaskState()
        {
            var appState = new ArrayList();

            foreach (QueryTaskState state in Enum.GetValues(typeof (QueryTaskState)))
            {
                var stateEntity = new GenericMetadataEntity((int) state, state.ToString(), state.ToString());
                appState.Add(stateEntity);
            }

            return appState;
        }

        #endregion

        #region Getters

        /// <summary>
        /// CreateEntity the attribute values of the given Entity
        /// </summary>
        /// <param name="value">Given entity data set</param>
        private ArrayList CreateEntitiesTask(DataSet value)
        {
            var result = new ArrayList();
            // Only the first table of the set is read, so the data set must hold at least one
            // table; an empty table yields an empty list.
            foreach (DataRow val in value.Tables[0].Rows)
            {
                // Each row becomes a task entity, which reads its columns by name in its
                // constructor; a row lacking one of those columns fails there.
                IBaseEntity currentEntity = new GenericMetadataEntityTask(val);
                result.Add(currentEntity);
            }

            return result;
        }
        /// <summary>
        /// CreateEntity the attribute values of the given Entity
        /// </summary>
        /// <param name="value">Given entity data set</param>
        private ArrayList CreateEntities(DataSet value)
        {
            var result = new ArrayList();
            // Same walk as CreateEntitiesTask, but rows are wrapped as GenericMetadataEntity; used
            // for applications and processes.
            foreach (DataRow val in value.Tables[0].Rows)
            {
                IBaseEntity currentEntity = new GenericMetadataEntity(val);
                result.Add(currentEntity);
            }
            return result;
        }


        /// <summary>
        /// CreateEntities the given stakeholder list
        /// </summary>
        /// <param name="stakeholderList">The list of stake holders</param>
        /// <returns>The resulting Stakeholder entity</returns>
        private ArrayList CreateStakeholderEntities(List<Entity> stakeholderList)
        {

            var result = new ArrayList();
            // Source order is kept; each entity contributes its Id, Name, DisplayName and
            // DisplayAttribute to one StakeholderEntity.
            foreach (var stakeholder in stakeholderList)
            {
                IBaseEntity currentEntity = new StakeholderEntity(stakeholder.Id, stakeholder.Name, stakeholder.DisplayName, stakeholder.DisplayAttribute);
                result.Add(currentEntity);
            }

            return result;
        }

        /// <summary>
        /// Gets the Stakeholders
        /// </summary>
        /// <returns>Stakeholder StakeholderEntity</returns>
        private object GetStakeholders()
        {
            // The facade comes from the service locator, not from the constructor, so this loader
            // does not touch _dataBaseDA.
            var globalMetadataFacade = ServiceLocator.GlobalLazyComponentForLegacyCode<IEntityMDFacade>.Service;
            var stakeholderList = globalMetadataFacade.GetAllStakeHolderEntitiesInfo();

            return CreateStakeholderEntities(stakeholderList);
        }

        private ArrayList GetApplication()
        {
            // Asks the APPLICATION table for four columns: id, name, display name and GUID.
            var dq = new DataQueryFill();
            dq.NamesFields.Add("idApplication");
            dq.NamesFields.Add("appName");
            dq.NamesFields.Add("appDisplayName");
            dq.NamesFields.Add("guidApplication");

            dq.NameTable = "APPLICATION";
            // The returned data set is turned row by row into GenericMetadataEntity objects.
            DataSet v = _dataBaseDA.GetEntityAttributes(dq);
            return CreateEntities(v);
        }

        private ArrayList GetProcess()
        {
            // Same query shape as GetApplication, run against WFCLASS with the class id, name,
            // display name and GUID columns.
            var dq = new DataQueryFill();
            dq.NamesFields.Add("idWfClass");
            dq.NamesFields.Add("wfClsName");
            dq.NamesFields.Add("wfClsDisplayName");
            dq.NamesFields.Add("guidWFClass");

            dq.NameTable = "WFCLASS";
            DataSet v = _dataBaseDA.GetEntityAttributes(dq);
            return CreateEntities(v);
        }

        private ArrayList GetTask()
        {
            var dq = new DataQueryFill();
            // Only the table name is set; columns are left to GetEntityTaskAttributes, whose rows
            // must supply every column that GenericMetadataEntityTask reads.
            dq.NameTable = "Task";

            DataSet v = _dataBaseDA.GetEntityTaskAttributes(dq);
            return CreateEntitiesTask(v); 

        }
        /// <summary>
        /// Keys are the property names visible to XPath and are compared case-insensitively, so
        /// "tasks" and "Tasks" reach the same loader; each read calls the loader again and returns
        /// a new list.
        /// </summary>
        private static readonly Dictionary<string, Func<MetadataContext, object>> gets =
          new Dictionary<string, Func<MetadataContext, object>>(StringComparer.OrdinalIgnoreCase)
          {
              {"Applications", (be) => be.GetApplication()},
              {"Processes", (be) => be.GetProcess()},
              {"Tasks", (be) => be.GetTask()},
              {"CaseStates", (be) => be.GetCaseState()},
              {"TaskStates", (be) => be.GetTaskState()},
              {"Stakeholders", (baseEntity) => baseEntity.GetStakeholders()}
          };

        #endregion

        /// <summary>
        ///     // Verify if the attribute list contains the property name.
        /// </summary>
        /// <param name="propertyName">Attribute Name</param>
        /// <returns>With value true if the attribute list contains the property name.</returns>        
        public override bool containsAttribute(string propertyName)
        {
            // True only for the six keys of gets, in any letter case.
            return gets.ContainsKey(propertyName);
        }

        public string getDisplayAttrib()
        {
            return null;
        }

        /// <summary>
        ///     // Evaluate the XPath.
        /// </summary>
        /// <param name="xPathTokenizer">XPath tokenizer</param>
        /// <returns>Return the value for this XPath</returns>
        public override object getXPath(PropertyTokenizer xPathTokenizer)
        {
            // Only the tokenizer's current path segment is evaluated, with this context as the
            // root.
            string currentXpath = xPathTokenizer.getCurrentPath();
            return XPathUtil.evaluateXPath(this, currentXpath
            );
        }

        /// <summary>
        ///     Get the context
        /// </summary>
        /// <returns>Return this context</returns>
        public object GetBAContext()
        {
            return this;
        }

        private ArrayList GetEntity(string entityName)
        {
            return getPersistenceManager().getEntities(entityName, "");
        }

        #region Implementation of IBaseEntity

        /// <summary>
        /// Gets a property value by its name.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        /// <returns>The property value.</returns>
        protected override object GetPropertyValueByName(string propertyName)
        {
            // propertyName must be one of the keys in gets (see containsAttribute); any other name
            // makes the indexer throw KeyNotFoundException.
            return gets[propertyName].Invoke(this);
        }

        public override int? getEntityType()
        {
            throw new NotImplementedException();
        }

        public override IBaseEntity addRelation(string path, long id)
        {
            throw new NotImplementedException();
        }

        public override IBaseEntity addRelationWithId(string path, long id, bool createBackRelationScopeAction, bool createHistoryLogActions, bool isAttach = false)
        {
            throw new NotImplementedException();
        }

        public override void SetPropertyValue(string propertyName, object newValue)
        {
            throw new NotImplementedException();
        }

        public override string GetFactOwnerAttribute(string factKey)
        {
            throw new NotImplementedException();
        }

        public override bool ExistsFactOwnerAttribute(string factKey)
        {
            throw new NotImplementedException();
        }

        public override int getIdEnt()
        {
            throw new NotImplementedException();
        }

        public override Guid getGuidEnt()
        {
            throw new NotImplementedException();
        }

        public override String toXML()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Read-only view of one task row: the task id goes into the inherited id field and the
        /// other columns are kept as strings; properties are looked up by name, as in the outer
        /// context.
        /// </summary>
        internal class GenericMetadataEntityTask : BaseEntity
        {
            /// <summary>
            /// Values are copied from the row at construction and never change afterwards.
            /// </summary>
            private readonly string _guidTask;
            private readonly string _tskDisplayName;
            private readonly string _wfVersion;
            private readonly string _guidWfClass;
            private readonly string _wfclsDisplayName;
            private readonly string _appDisplayName;
            private readonly string _guidApplication;



            public GenericMetadataEntityTask(DataRow values)
            {
                // idTask passes through ToString and int.Parse, so a value of 42 gives id 42,
                // while a DBNull becomes "" and makes int.Parse throw FormatException.
                id = int.Parse(values["idTask"].ToString());
                // For the text columns, a DBNull value turns into an empty string, not null.
                _guidTask = values["guidTask"].ToString();
                _tskDisplayName = values["tskDisplayName"].ToString();
                _wfVersion = values["wfVersion"].ToString();
                _guidWfClass = values["guidWfClass"].ToString();
                _wfclsDisplayName = values["wfclsDisplayName"].ToString();
                _appDisplayName = values["appDisplayName"].ToString();
                _guidApplication = values["guidApplication"].ToString();

            }

            /// <summary>
            /// Identity methods return fixed names, an empty surrogate key and a new, empty
            /// business key, as in the outer context.
            /// </summary>
            public override string getEntityName()
            {
                return "GenericMetadataEntityTask";
            }

            public override string getClassName()
            {
                return "PrireNor.EntityManager.Entities.GenericMetadataEntityTask";
            }

            public override string getSurrogateKey()
            {
                return String.Empty;
            }

            public override Dictionary<string, object> getVirtualBusinessKey()
            {
                return new Dictionary<string, object>();
            }

            #region getter
            /// <summary>
            /// Each getter returns a stored string typed as object, so it fits the Func entries of
            /// gets.
            /// </summary>
            private object GetGuidApplication()
            {
                return _guidApplication;
            }
            private object GetappDisplayName()
            {
                return _appDisplayName;
            }
            private object GetwfclsDisplayName()
            {
                return _wfclsDisplayName;
            }
            private object GetGuidWfClass()
            {
                return _guidWfClass;
            }
            private object GetVersion()
            {
                return _wfVersion;
            }

            private object GetDisplayName()
            {
                return _tskDisplayName;
            }

            private object GetGuidTask()
            {
                return _guidTask;
            }
            #endregion

            /// <summary>
            /// Maps XPath property names to stored values case-insensitively; "id" goes through the
            /// inherited getId(), while "Guid" and "DisplayName" return the task's GUID and display
            /// name.
            /// </summary>
            private static Dictionary<string, Func<GenericMetadataEntityTask, object>> gets = new Dictionary<string, Func<GenericMetadataEntityTask, object>>(StringComparer.OrdinalIgnoreCase)
            {
                {"id", (be) => be.getId()},
                {"Guid", (be) => be.GetGuidTask()},
                {"DisplayName", (be) => be.GetDisplayName()},
                {"WfVersion", (be) => be.GetVersion()},
                {"GuidWfClass", (be) => be.GetGuidWfClass()},
                {"WfclsDisplayName", (be) => be.GetwfclsDisplayName()},
                {"AppDisplayName", (be) => be.GetappDisplayName()},
                {"GuidApplication", (be)=>be.GetGuidApplication()}
            };

            /// <summary>
            ///     // Verify if the attribute list contains the property name.
            /// </summary>
            /// <param name="propertyName">Attribute Name</param>
            /// <returns>With value true if the attribute list contains the property name.</returns>        
            public override bool containsAttribute(string propertyName)
            {
                // True only for the eight names in gets, in any letter case.
                return gets.ContainsKey(propertyName);
            }

            /// <summary>
            ///     // Evaluate the XPath.
            /// </summary>
            /// <param name="xPathTokenizer">XPath tokenizer</param>
            /// <returns>Return the value for this XPath</returns>
            public override object getXPath(PropertyTokenizer xPathTokenizer)
            {
                // Evaluates the tokenizer's current path segment against this task entity.
                string currentXpath = xPathTokenizer.getCurrentPath();
                return XPathUtil.evaluateXPath(this, currentXpath);
            }

            #region Implementation of IBaseEntity

            /// <summary>
            /// Gets a property value by its name.
            /// </summary>
            /// <param name="propertyName">The property name.</param>
            /// <returns>The property value.</returns>
            protected override object GetPropertyValueByName(string propertyName)
            {
                // Names not in gets throw KeyNotFoundException, so check them with
                // containsAttribute first.
                return gets[propertyName].Invoke(this);
            }

            public override int? getEntityType()
            {
                throw new NotImplementedException();
            }

            public override IBaseEntity addRelation(string path, long id)
            {
                throw new NotImplementedException();
            }

            public override IBaseEntity addRelationWithId(string path, long id, bool createBackRelationScopeAction, bool createHistoryLogActions, bool isAttach = false)
            {
                throw new NotImplementedException();
            }

            public override void SetPropertyValue(string propertyName, object newValue)
            {
                throw new NotImplementedException();
            }

            public override string GetFactOwnerAttribute(string factKey)
            {
                throw new NotImplementedException();
            }

            public override bool ExistsFactOwnerAttribute(string factKey)
            {
                throw new NotImplementedException();
            }

            public override int getIdEnt()
            {
                throw new NotImplementedException();
            }

            public override String toXML()
            {
                throw new NotImplementedException();
            }

            public override Guid getGuidEnt()
            {
                throw new NotImplementedException();
            }

            #endregion
        }

        #endregion
    }
}
