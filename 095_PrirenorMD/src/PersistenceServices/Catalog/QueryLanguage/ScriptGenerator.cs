namespace Prirenor.MD.PersistenceServices.Catalog.QueryLanguage
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Text;
    using Prirenor.Catalog;
    using Prirenor.Catalog.Entities;
    using Prirenor.Catalog.Interfaces;
    using Prirenor.DA.Defs;
    using Prirenor.MD.Catalog.QueryLanguage;
    using Prirenor.MD.Persistence;
    using Prirenor.Settings;
    using Prirenor.Injection.Attributes;

    /// <summary>
    /// Script Generator
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ScriptGenerator : IScriptGenerator
    {
        #region Constants

        /// <summary>
        /// Read once when the class is first used, so a later change to "MaximumQLScriptParameters"
        /// takes effect only after a restart. With no setting the limit is 100; a non-numeric value
        /// makes Convert.ToInt32 throw while the type initializes.
        /// </summary>
        internal static int MaxParameters = (CSettingsFactory.Settings["MaximumQLScriptParameters"] == null) ? 100 : Convert.ToInt32(CSettingsFactory.Settings["MaximumQLScriptParameters"]);

        internal const string CatalogTablename = "BABIZAGICATALOG";

        internal const string TagvaluesTablename = "BATAGVALUE";

        internal const string ReferencesTablename = "BACATALOGREFERENCE";

        #endregion

        #region Fields

        /// <summary>
        /// Utility helper class
        /// </summary>
        private IQueryUtil _queryUtil;

        /// <summary>
        /// Parameter list
        /// </summary>
        private List<QLParameter> _parameters;

        /// <summary>
        /// Amount of Parameters
        /// </summary>
        private int _numParams;

        /// <summary>
        /// Result Scripts
        /// </summary>
        private List<QLScript> _resultScripts;

        /// <summary>
        /// Script
        /// </summary>
        private StringBuilder _script;

        /// <summary>
        /// Data provider factory object
        /// </summary>
        private readonly IDataProviderFactory _dataProviderFactory;

        /// <summary>
        /// List of CatalogBlobUpdate objects
        /// </summary>
        private List<CatalogBlobUpdate> _blobUpdates;

        /// <summary>
        /// On Oracle, content of this many bytes or more is kept out of the script: objContent is
        /// written as NULL and the bytes are queued in BlobUpdates to be written separately
        /// afterwards.
        /// </summary>
        private int _maxBytesInScript = 3999;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptGenerator" /> class.
        /// </summary>
        /// <param name="queryUtil">query util helper</param>
        /// <param name="dataProviderFactory">data provider factory object</param>
        public ScriptGenerator(IQueryUtil queryUtil, IDataProviderFactory dataProviderFactory)
        {
            // Asked on every content conversion and on each tag insert, so the provider type
            // decides the byte order and the quoting each time.
            _dataProviderFactory = dataProviderFactory;

            _queryUtil = queryUtil;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the name of the catalog table.
        /// </summary>
        /// <value>
        /// The name of the catalog table.
        /// </value>
        protected virtual string CatalogTableName
        {
            get
            {
                return CatalogTablename;
            }
        }

        /// <summary>
        /// Gets the name of the references table.
        /// </summary>
        /// <value>
        /// The name of the references table.
        /// </value>
        protected virtual string ReferencesTableName
        {
            get
            {
                return ReferencesTablename;
            }
        }

        /// <summary>
        /// Gets tag values table name.
        /// </summary>
        /// <value>
        /// The name of the tag values table.
        /// </value>
        protected virtual string TagValuesTableName
        {
            get
            {
                return TagvaluesTablename;
            }
        }

        /// <summary>
        /// Gets the delete catalog format.
        /// </summary>
        /// <value>
        /// The delete catalog format.
        /// </value>
        private string DeleteCatalogFormat
        {
            get
            {
                return "delete from " + CatalogTableName + " where guidObject IN ({0}); ";
            }
        }

        /// <summary>
        /// Gets the delete reference format.
        /// </summary>
        /// <value>
        /// The delete reference format.
        /// </value>
        private string DeleteReferenceFormat
        {
            get
            {
                return "delete from " + ReferencesTableName + " where guidObjectRef IN ({0}); ";
            }
        }

        /// <summary>
        /// Gets the delete tag value format.
        /// </summary>
        /// <value>
        /// The delete tag value format.
        /// </value>
        private string DeleteTagValueFormat
        {
            get
            {
                return "delete from " + TagValuesTableName + " where taggedObject IN ({0}); ";
            }
        }

        /// <summary>
        /// Gets the insert catalog format with content resolved.
        /// </summary>
        /// <value>
        /// The insert catalog format with content resolved.
        /// </value>
        private string InsertCatalogFormatWithContentResolved
        {
            get
            {
                return "insert into " + CatalogTableName + " (guidObject, guidObjectParent, objName, objContent, objType, objTypeName , deployOnParent, modifiedByUser, mtdVersion, changeSetId, rootObject, objContentResolved) VALUES('{0}', {1}, '{2}', {3}, {4}, '{5}', {6}, '{7}', '{8}', {9}, '{10}', {11}); ";
            }
        }

        /// <summary>
        /// Gets the insert catalog format.
        /// </summary>
        /// <value>
        /// The insert catalog format.
        /// </value>
        private string InsertCatalogFormat
        {
            get
            {
                return "insert into " + CatalogTableName + " (guidObject, guidObjectParent, objName, objContent, objType, objTypeName , deployOnParent, modifiedByUser, mtdVersion, changeSetId, rootObject) VALUES('{0}', {1}, '{2}', {3}, {4}, '{5}', {6}, '{7}', '{8}', {9}, '{10}'); ";
            }
        }

        /// <summary>
        /// Gets the insert catalog format oracle big content.
        /// </summary>
        /// <value>
        /// The insert catalog format oracle big content.
        /// </value>
        private string InsertCatalogFormatOracleBigContent
        {
            get
            {
                return "insert into " + CatalogTableName + " (guidObject, guidObjectParent, objName,  objType, objTypeName , deployOnParent, modifiedByUser, mtdVersion, changeSetId, objContent, rootObject) VALUES('{0}', {1}, '{2}', {3}, '{4}', {5}, '{6}', '{7}', {8}, NULL, '{9}'); ";
            }
        }

        /// <summary>
        /// Gets the insert reference format.
        /// </summary>
        /// <value>
        /// The insert reference format.
        /// </value>
        private string InsertReferenceFormat
        {
            get
            {
                return "insert into " + ReferencesTableName + "(guidPointer, guidObjectRef, guidObjectTarget, rootObject) VALUES ('{0}', '{1}', '{2}', '{3}'); ";
            }
        }

        /// <summary>
        /// Gets the insert tag value format.
        /// </summary>
        /// <value>
        /// The insert tag value format.
        /// </value>
        private string InsertTagValueFormat
        {
            get
            {
                // Oracle gets a plain literal; other providers get an N prefix so the value is
                // taken as a Unicode string.
                if (IsOracleDB())
                {
                    return "insert into " + TagValuesTableName + "(tagType, tagName, taggedObject, value, rootObject) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}'); ";
                }

                return "insert into " + TagValuesTableName + "(tagType, tagName, taggedObject, value, rootObject) VALUES ('{0}', '{1}', '{2}', N'{3}', '{4}'); ";
            }
        }

        /// <summary>
        /// Gets the script parameters.
        /// </summary>
        public List<QLParameter> ScriptParameters
        {
            get
            {
                // Built on demand here, but ResetScript replaces the list for each batch, so
                // parameters always belong to the script now being built.
                return _parameters ?? (_parameters = new List<QLParameter>());
            }
        }

        /// <summary>
        /// Gets the BLOB updates.
        /// </summary>
        /// <value>
        /// The BLOB updates.
        /// </value>
        public List<CatalogBlobUpdate> BlobUpdates
        {
            get
            {
                return _blobUpdates ?? (_blobUpdates = new List<CatalogBlobUpdate>());
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates the script base on change set information.
        /// </summary>
        /// <param name="changeSet">The change set.</param>
        /// <param name="workSpace">The workspace id.</param>
        /// <returns>
        /// the generated script information
        /// </returns>
        /// <exception cref="System.ArgumentException">The changeSet is empty or null.</exception>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public List<QLScript> CreateScript(ChangeSet changeSet, Guid workSpace)
        {
            // A null or empty action list is rejected before any state is reset, so an earlier
            // result stays untouched.
            if (changeSet.Actions == null || changeSet.Actions.Count == 0)
            {
                throw new ArgumentException("The changeSet is invalid.");
            }

            // A new list for each call; a list returned earlier is never changed by a later call.
            _resultScripts = new List<QLScript>();

            // Set al variables for start building a new script
            ResetScript();

            // Create the script
            foreach (var action in changeSet.Actions)
            {
                // The builder passed here may go stale when AddActionToScript flushes; that method
                // works with the new builder it gets back.
                AddActionToScript(_script, action, workSpace);
            }

            // Call flush to complete the last script
            FlushScript();

            // BlobUpdates are not cleared here, so they build up across calls until
            // CleanBlobUpdates runs.
            return _resultScripts;
        }

        /// <summary>
        /// Gets the BLOB updates.
        /// </summary>
        /// <returns>A list of CatalogBlobUpdate objects</returns>
        public List<CatalogBlobUpdate> GetBlobUpdates()
        {
            return BlobUpdates;
        }

        /// <summary>
        /// Cleans the BLOB updates.
        /// </summary>
        public void CleanBlobUpdates()
        {
            // Goes through BlobUpdates, so the list is created if nothing has touched it before.
            BlobUpdates.Clear();
        }

        #endregion

        #region Private Methods

        private bool IsOracleDB()
        {
            return _dataProviderFactory.GetDataProvider().ProviderType == EProviderType.Oracle;
        }

        /// <summary>
        /// Add action to the script
        /// </summary>
        /// <param name="script">String builder</param>
        /// <param name="action">The action object.</param>
        /// <param name="workSpace">The work space object.</param>
        /// <exception cref="System.ArgumentException">If te action is invalid.</exception>
        private void AddActionToScript(StringBuilder script, ChangeSetAction action, Guid workSpace)
        {
            // Check if the max number of parameters has been already used
            if (_numParams >= MaxParameters)
            {
                // Build script
                script = FlushScript();
            }

            // Matching ignores case, so "Insert" and "INSERT" both count as an insert.
            if (string.Compare(action.Action, "insert", true) == 0)
            {
                AddInsertActionToScript(script, action, workSpace);
            }
            else if (string.Compare(action.Action, "update", true) == 0)
            {
                AddUpdateActionToScript(script, action, workSpace);
            }
            else if (string.Compare(action.Action, "delete", true) == 0)
            {
                AddDeleteActionToScript(script, action);
            }
            else
            {
                // An unknown verb stops the whole change set, and scripts already flushed in this
                // call are not returned.
                throw new ArgumentException("The changeSet is invalid.");
            }
        }

        /// <summary>
        /// Add delete action.
        /// </summary>
        /// <param name="action">The action.</param>
        private void AddDeleteActionToScript(StringBuilder script, ChangeSetAction action)
        {
            ValidateDeleteAction(action);

            StringBuilder whereClause = new StringBuilder();
            foreach (var entry in action.Ids)
            {
                // Each id must parse as a Guid; one that does not throws FormatException. Parsing
                // also keeps the IN list to Guid text only.
                Guid itemGuid = new Guid(entry);

                if (whereClause.Length != 0)
                {
                    whereClause.Append(",");
                }

                whereClause.Append(AddSingleQuotes(itemGuid.ToString()));
            }

            // Delete dependencies
            script.Append(string.Format(DeleteTagValueFormat, whereClause));
            // Tag values and references are deleted before the catalog rows, so no dependent row
            // is left pointing at a removed object.
            script.Append(string.Format(DeleteReferenceFormat, whereClause));

            // Delete object
            script.Append(string.Format(DeleteCatalogFormat, whereClause));
        }

        /// <summary>
        /// Add insert action.
        /// </summary>
        /// <param name="script">The script.</param>
        /// <param name="action">The action.</param>
        /// <param name="workSpace">The work space.</param>
        private void AddInsertActionToScript(StringBuilder script, ChangeSetAction action, Guid workSpace)
        {
            ValidateInsertAction(action);

            // Set Id
            Guid guidObject = new Guid(action.Id);

            // Set Parent
            Guid? parentGuid = null;
            // Both an empty string and the text "null" (any case) mean the object has no parent.
            if (!string.IsNullOrEmpty(action.ParentId) && string.Compare(action.ParentId, "null", true) != 0)
            {
                parentGuid = new Guid(action.ParentId);
            }

            // Set Name
            string p_objName = GetVarCharParamValue(action.Name);

            // Set Content as Byte
            string actionContent = action.Content;

            string actionContentResolved = action.ContentResolved;

            byte[] p_objConent = GetContentBytes(actionContent);

            byte[] p_objContentResolved = null;

            // Resolved content is stored unless the setting is exactly "false"; a missing setting
            // still stores it.
            if (actionContentResolved != null && !"false".Equals(CSettingsFactory.Settings["SaveContentResolved"]))
            {
                p_objContentResolved = GetContentBytes(actionContentResolved);
            }

            // Set Type
            Objects type = (Objects)Enum.Parse(typeof(Objects), action.Type);

            // Set deploy on parent
            string p_deployOnParent = (!action.DeployOnParent.HasValue || !action.DeployOnParent.Value) ? "0" : "1";

            // Set modified by user
            string p_modifiedByUser = string.IsNullOrWhiteSpace(action.ModifiedByUser) ? string.Empty : GetVarCharParamValue(action.ModifiedByUser);

            // Set metadata version
            string p_mtdVersion = "0";

            // Set parameter names
            string paramName = _queryUtil.GetParamName(ref _numParams);
            // Empty when there is no resolved content; InsertCatalogFormat has no {11} slot, so
            // the unused argument is ignored.
            string paramNameContentResolved = string.Empty;
            if (p_objContentResolved != null)
            {
                paramNameContentResolved = _queryUtil.GetParamName(ref _numParams);
            }

            // Parameter names were taken above even on this Oracle path, so _numParams grows
            // although no parameter is added; this only makes the next flush come sooner.
            if (p_objConent.Length >= _maxBytesInScript && IsOracleDB())
            {
                // Add catalog insert
                script.Append(string.Format(
                        InsertCatalogFormatOracleBigContent,
                        guidObject,
                        parentGuid.HasValue ? AddSingleQuotes(parentGuid.ToString()) : "NULL"
                        , p_objName,
                        Convert.ToInt32(type),
                        type,
                        p_deployOnParent,
                        p_modifiedByUser,
                        p_mtdVersion,
                        1,
                        workSpace));

                // The row is inserted with NULL content first; these updates write the real bytes
                // into it after the script runs.
                BlobUpdates.Add(new CatalogBlobUpdate()
                    { ObjectGuid = guidObject, ColumnName = "OBJCONTENT", ContentValue = p_objConent });

                if (p_objContentResolved != null)
                {
                    BlobUpdates.Add(new CatalogBlobUpdate()
                    { ObjectGuid = guidObject, ColumnName = "OBJCONTENTRESOLVED", ContentValue = p_objContentResolved });
                }
            }
            else
            {
                // Add catalog insert
                script.Append(string.Format(
                        p_objContentResolved == null ? InsertCatalogFormat : InsertCatalogFormatWithContentResolved,
                        guidObject,
                        parentGuid.HasValue ? AddSingleQuotes(parentGuid.ToString()) : "NULL"
                        , p_objName,
                        paramName,
                        Convert.ToInt32(type),
                        type,
                        p_deployOnParent,
                        p_modifiedByUser,
                        p_mtdVersion,
                        1,
                        workSpace,
                        paramNameContentResolved));

                // Add content as a parameter
                ScriptParameters.Add(new QLParameter(paramName, EDataType.Image, p_objConent.Length, p_objConent));

                // Add content resolved as a parameter if needed
                if (p_objContentResolved != null)
                {
                    ScriptParameters.Add(new QLParameter(paramNameContentResolved, EDataType.Image, p_objContentResolved.Length, p_objContentResolved));
                }
            }

            // Add related tags
            AddSaveTagsToScript(script, action, guidObject, workSpace);

            // Add related references
            AddSaveReferencesToScript(script, action, guidObject, workSpace);
        }

        /// <summary>
        /// Oracle gets UTF-16 big-endian and other providers UTF-16 little-endian. For example "A"
        /// becomes 00 41 on Oracle and 41 00 elsewhere. A null content throws here.
        /// </summary>
        private byte[] GetContentBytes(string content)
        {
            if (!IsOracleDB())
            {
                return Encoding.Unicode.GetBytes(content);
            }

            return Encoding.BigEndianUnicode.GetBytes(content);
        }

        /// <summary>
        /// Flushes the script.
        /// </summary>
        /// <returns>clean stringbuilder object.</returns>
        private StringBuilder FlushScript()
        {
            // A batch that holds only "BEGIN " is dropped, so an empty block is never sent.
            if (!_script.ToString().Equals("BEGIN "))
            {
                _script.Append(" END;"); // End begin/end script
                // The list is handed over as is, and ResetScript then makes a new one, so batches
                // never share parameters.
                _resultScripts.Add(
                        new QLScript { Script = _script.ToString(), Parameters = _parameters });
            }

            ResetScript();
            return _script;
        }

        /// <summary>
        /// Resets the script.
        /// </summary>
        private void ResetScript()
        {
            _script = new StringBuilder();
            // Every batch is one BEGIN ... END; block, and FlushScript tests for this exact
            // opening text.
            _script.Append("BEGIN "); // BEGIN/END script
            _parameters = new List<QLParameter>();
            // Parameter numbering starts again at zero for each batch.
            _numParams = 0;
        }

        /// <summary>
        /// Add only references
        /// </summary>
        /// <param name="script">string builder object</param>
        /// <param name="guidObject">guid object</param>
        /// <param name="reference">referece object</param>
        /// <param name="workSpace">Work space object</param>
        private void AddInsertReferenceToScript(StringBuilder script, Guid guidObject, CatalogReference reference, Guid workSpace)
        {
            Guid guidPointer = new Guid(reference.PointerId);
            Guid guidReferenced = new Guid(reference.TargetId);

            script.Append(string.Format(InsertReferenceFormat, guidPointer, guidObject, guidReferenced, workSpace));
        }

        /// <summary>
        /// Add only tagValues
        /// </summary>
        /// <param name="script">string builder object</param>
        /// <param name="guidObject">guid object</param>
        /// <param name="tagValue">tag values</param>
        /// <param name="workSpace">Work space object</param>
        private void AddInsertTagValueToScript(StringBuilder script, Guid guidObject, TagValue tagValue, Guid workSpace)
        {
            var itemGuid = new Guid(tagValue.TagId);

            // A tag with a null or empty value writes no row. Its earlier row is still removed by
            // the delete that comes first.
            if (!string.IsNullOrEmpty(tagValue.Value))
            {
                // A null tag name is formatted as empty text, giving '' in the insert.
                string tagName = tagValue.Name == null ? null : GetVarCharParamValue(tagValue.Name);
                script.Append(string.Format(InsertTagValueFormat, itemGuid, tagName, guidObject, GetVarCharParamValue(tagValue.Value), workSpace));
            }
        }

        /// <summary>
        /// Add save references.
        /// </summary>
        /// <param name="script">The script.</param>
        /// <param name="action">The action.</param>
        /// <param name="guidObject">The unique identifier object.</param>
        /// <param name="workSpace">The work space.</param>
        private void AddSaveReferencesToScript(StringBuilder script, ChangeSetAction action, Guid guidObject, Guid workSpace)
        {
            // Delete all references
            script.Append(string.Format(DeleteReferenceFormat, AddSingleQuotes(guidObject.ToString())));

            // Add only new references
            if (action.References != null)
            {
                foreach (var reference in action.References)
                {
                    AddInsertReferenceToScript(script, guidObject, reference, workSpace);
                }
            }
        }

        /// <summary>
        /// Add save tag values
        /// </summary>
        /// <param name="script">string builder object</param>
        /// <param name="action">action change set object</param>
        /// <param name="guidObject">guid object</param>
        /// <param name="workSpace">Work space object</param>
        private void AddSaveTagsToScript(StringBuilder script, ChangeSetAction action, Guid guidObject, Guid workSpace)
        {
            // Delete
            script.Append(string.Format(DeleteTagValueFormat, AddSingleQuotes(guidObject.ToString())));
            if (action.Tags != null)
            {
                foreach (TagValue tagValue in action.Tags)
                {
                    AddInsertTagValueToScript(script, guidObject, tagValue, workSpace);
                }
            }
        }

        /// <summary>
        /// Add update action.
        /// </summary>
        /// <param name="script">The script.</param>
        /// <param name="action">The action.</param>
        /// <param name="workSpace">The work space.</param>
        private void AddUpdateActionToScript(StringBuilder script, ChangeSetAction action, Guid workSpace)
        {
            ValidateUpdateAction(action);

            var guidObject = new Guid(action.Id);
            bool actionHasRow = false;

            // Update
            script.Append("update ").Append(CatalogTableName).Append(" set ");

            // Parent Id
            if (action.ParentId != null)
            {
                // An empty string or "null" (any case) clears the parent; any other text must
                // parse as a Guid.
                if (IsCatalogObjectWithoutParent(action))
                {
                    script.Append("guidObjectParent = null");
                }
                else
                {
                    var parentGuid = new Guid(action.ParentId);

                    // Each column added below is preceded by ", " only when some column came
                    // before it, so the SET list always has valid commas.
                    script.Append("guidObjectParent = ").Append(AddSingleQuotes(parentGuid.ToString()));
                }

                actionHasRow = true;
            }

            // Name
            if (action.Name != null)
            {
                if (actionHasRow)
                {
                    script.Append(", ");
                }

                string name = GetVarCharParamValue(action.Name);
                script.Append("objName = ").Append(AddSingleQuotes(name));
                actionHasRow = true;
            }

            // Deploy on parent
            if (action.DeployOnParent.HasValue)
            {
                if (actionHasRow)
                {
                    script.Append(", ");
                }

                string deployOnParent = action.DeployOnParent.Value ? "1" : "0";
                // The flag is written in quotes, unlike the insert, which writes it as a bare
                // number.
                script.Append("deployOnParent = ").Append(AddSingleQuotes(deployOnParent));
                actionHasRow = true;
            }

            // Modified by user
            if (!string.IsNullOrWhiteSpace(action.ModifiedByUser))
            {
                if (actionHasRow)
                {
                    script.Append(", ");
                }

                string name = GetVarCharParamValue(action.ModifiedByUser);
                script.Append("modifiedByUser = ").Append(AddSingleQuotes(name));
                actionHasRow = true;
            }

            // Content
            if (action.Content != null)
            {
                if (actionHasRow)
                {
                    script.Append(", ");
                }

                string actionContent = action.Content;

                string actionContentResolved = action.ContentResolved;

                byte[] contentBytes = GetContentBytes(actionContent);

                byte[] contentResolvedBytes = null;

                if (actionContentResolved != null &&
                        !"false".Equals(CSettingsFactory.Settings["SaveContentResolved"]))
                {
                    contentResolvedBytes = GetContentBytes(actionContentResolved);
                }

                if (contentBytes.Length >= _maxBytesInScript && IsOracleDB())
                {
                    // The same Oracle size rule as on insert: the column is set to NULL here and
                    // filled later from BlobUpdates.
                    script.Append("objContent = NULL");

                    BlobUpdates.Add(new CatalogBlobUpdate() { ObjectGuid = guidObject, ColumnName = "OBJCONTENT", ContentValue = contentBytes });

                    if (contentResolvedBytes != null)
                    {
                        BlobUpdates.Add(new CatalogBlobUpdate() { ObjectGuid = guidObject, ColumnName = "OBJCONTENTRESOLVED", ContentValue = contentResolvedBytes });
                    }
                }
                else
                {
                    var contentParam = _queryUtil.GetParamName(ref _numParams);
                    script.Append("objContent = ").Append(contentParam);

                    // Add content as a parameter
                    ScriptParameters.Add(new QLParameter(contentParam, EDataType.Image, contentBytes.Length, contentBytes));

                    if (contentResolvedBytes != null)
                    {
                        var contentResolvedParam = _queryUtil.GetParamName(ref _numParams);
                        script.Append(", ");
                        script.Append("objContentResolved = ").Append(contentResolvedParam);

                        // Add content resolved as a parameter if needed
                        ScriptParameters.Add(new QLParameter(contentResolvedParam, EDataType.Image, contentResolvedBytes.Length, contentResolvedBytes));
                    }
                }

                actionHasRow = true;
            }

            // This is always appended. ValidateUpdateAction needs a parent, name or content, so
            // the SET list is never empty.
            script.Append(" where guidObject = ").Append(AddSingleQuotes(guidObject.ToString())).Append("; ");

            // Add related tags
            AddSaveTagsToScript(script, action, guidObject, workSpace);

            // Add related references
            AddSaveReferencesToScript(script, action, guidObject, workSpace);
        }

        /// <summary>
        /// Ares is catalog object without parent.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <returns>
        /// Indicates whether a Catalog Object is without parent or not
        /// </returns>
        private static bool IsCatalogObjectWithoutParent(ChangeSetAction action)
        {
            // ParentId is known to be non-null when this is called, so only these two texts mean
            // that no parent is wanted.
            return string.Compare(action.ParentId, "null", true) == 0 ||
                   action.ParentId == string.Empty;
        }

        /// <summary>
        /// Adds the single quotes.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns>string with single quotes at begin and end</returns>
        private string AddSingleQuotes(string text)
        {
            return string.Format("'{0}'", text);
        }

        /// <summary>
        /// Gets the parameter on varchar to doble quotes.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns>Text parameter</returns>
        private string GetVarCharParamValue(string text)
        {
            // Only single quotes are doubled. This is all the escaping that names, users and tag
            // values get before they go into the SQL text.
            return text.Replace("'", "''");
        }

        /// <summary>
        /// Validates the delete action.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <exception cref="System.ArgumentException">If the delete action is invalid.</exception>
        private void ValidateDeleteAction(ChangeSetAction action)
        {
            // A delete must carry Ids and a Type, and no single Id, Name, ParentId or Content.
            if (action.Ids == null ||
                action.Ids.Length == 0 ||
                action.Id != null ||
                action.Name != null ||
                action.ParentId != null ||
                action.Type == null ||
                action.Content != null)
            {
                throw new ArgumentException("The delete action is invalid.");
            }
        }

        /// <summary>
        /// Validates the insert action.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <exception cref="System.ArgumentException">If the insert action is invalid.</exception>
        private void ValidateInsertAction(ChangeSetAction action)
        {
            // An insert needs Id, Name, Type and Content, and must not carry an Ids list.
            if (action.Id == null ||
                action.Name == null ||
                action.Type == null ||
                action.Content == null ||
                action.Ids != null)
            {
                throw new ArgumentException("The insert action is invalid.");
            }
        }

        /// <summary>
        /// Validates the update action.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <exception cref="System.ArgumentException">If the update action is invalid.</exception>
        private void ValidateUpdateAction(ChangeSetAction action)
        {
            // An update needs Id, Type and at least one of ParentId, Name or Content. Changes to
            // DeployOnParent or ModifiedByUser alone are rejected.
            if (action.Id == null ||
                (action.ParentId == null &&
                 action.Name == null &&
                 action.Content == null) ||
                action.Ids != null ||
                action.Type == null)
            {
                throw new ArgumentException("The update action is invalid.");
            }
        }

        #endregion
    }
}
