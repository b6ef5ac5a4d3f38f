/*
 * Read-only record for one row of the BAPrirenorTables table: the private constructor copies
 * fifteen arguments into fields, and each property returns one field unchanged. Fourteen
 * properties carry a ColumnAttribute naming a column, while Type carries none. Several property
 * names differ from the fields they read, so check which field a getter returns before renaming
 * either one.
 */
using System;

namespace PrireNor.PL.Entities.PrireNorObjects.SchemaDictionary.Constant
{
    using PrireNor.PL.PersistenceEngine;
    using PrireNor.PL.PersistenceEngine.Attributes;

    [Table("BAPrirenorTables", TableContentType.Data)]
    public partial class PrireNorTable
    {
        #region private fields
        int _id;
        String _TableName;
        /// <summary>
        /// These nullable flags and _IsDeploymentTable keep null distinct from false, and their
        /// columns omit CanBeNull = false, unlike Id, TableName, PrireNorType, IsUserTable,
        /// HasIdentity and IsRoot.
        /// </summary>
        bool? _ShiftIdWhenGenerateNewVersion;
        bool? _ShiftIdWhenCopyWfClass;
        bool? _ShiftGuidWhenCopyNewWfClass;
        int _PrireNorType;
        string _GuidColumnName;
        bool _IsUserTable;
        string _DisplayName;
        bool _HasIdentity;
        bool? _IsDeploymentTable;
        bool _IsRoot;
        string _caseTableName;
        string _columnName;
        /// <summary>
        /// This field is set only through the constructor and is exposed by Type, the one property
        /// without a column attribute.
        /// </summary>
        PrireNorTableDefinition _type;


        #endregion

        #region constructor
        /// <summary>
        /// Private constructor: outside this class an entry can't be created with new; instances
        /// come only from code inside PrireNorTable. All properties are getters, so an entry never
        /// changes once built.
        /// </summary>
        private PrireNorTable(
            int Id,
            String TableName,
            bool? ShiftIdWhenGenerateNewVersion,
            bool? ShiftIdWhenCopyWfClass,
            bool? ShiftGuidWhenCopyNewWfClass,
            int PrireNorType,
            string GuidColumnName,
            bool IsUserTable,
            string DisplayName,
            bool HasIdentity,
            bool? IsDeploymentTable,
            bool IsRoot,
            string caseTableName,
            string columnName,
            PrireNorTableDefinition type)
        {
            // Each argument goes straight into its field with no check, so a null TableName or a
            // negative Id is stored exactly as passed.
            this._id = Id;
            this._TableName = TableName;
            this._ShiftIdWhenGenerateNewVersion = ShiftIdWhenGenerateNewVersion;
            this._ShiftIdWhenCopyWfClass = ShiftIdWhenCopyWfClass;
            this._ShiftGuidWhenCopyNewWfClass = ShiftGuidWhenCopyNewWfClass;
            this._PrireNorType = PrireNorType;
            this._GuidColumnName = GuidColumnName;
            this._IsUserTable = IsUserTable;
            this._DisplayName = DisplayName;
            this._HasIdentity = HasIdentity;
            this._IsDeploymentTable = IsDeploymentTable;
            this._IsRoot = IsRoot;
            this._caseTableName = caseTableName;
            this._columnName = columnName;
            this._type = type;

        }
        #endregion

        #region properties

        [ColumnAttribute("idPrireNorTables", CanBeNull = false)]
        public int Id
        {
            get { return this._id; }
        }



        [ColumnAttribute("tableName", CanBeNull = false)]
        public String TableName
        {
            get { return this._TableName; }
        }

        /// <summary>
        /// The column and property are named generateNewVersion, but the getter reads
        /// _ShiftIdWhenGenerateNewVersion, so callers only ever see the property name.
        /// </summary>
        [ColumnAttribute("generateNewVersion")]
        public bool? GenerateNewVersion
        {
            get { return this._ShiftIdWhenGenerateNewVersion; }
        }

        [ColumnAttribute("copyWfClass")]
        public bool? CopyWfClass
        {
            // The getter reads _ShiftIdWhenCopyWfClass, which is a different field from the one
            // behind CopyWfClassGenGUID below.
            get { return this._ShiftIdWhenCopyWfClass; }
        }

        [ColumnAttribute("copyWfClassGenGUID")]
        public bool? CopyWfClassGenGUID
        {
            // This getter returns _ShiftGuidWhenCopyNewWfClass, the only flag whose field name
            // refers to a Guid rather than an Id.
            get { return this._ShiftGuidWhenCopyNewWfClass; }
        }


        [ColumnAttribute("prireNorType", CanBeNull=false)]
        public int PrireNorType
        {
            get { return this._PrireNorType; }
        }

        [ColumnAttribute("guidColumnName")]
        public string GuidColumnName
        {
            get { return this._GuidColumnName; }
        }

        [ColumnAttribute("isUserTable", CanBeNull=false)]
        public bool IsUserTable
        {
            get { return this._IsUserTable; }
        }

        [ColumnAttribute("displayNameTable")]
        public String DisplayNameTable
        {
            // DisplayNameTable and its displayNameTable column both read from _DisplayName, so
            // renaming the field does not change what callers or the column see.
            get { return this._DisplayName; }
        }

        [ColumnAttribute("hasIdentity", CanBeNull = false)]
        public bool HasIdentity
        {
            get { return this._HasIdentity; }
        }

        [ColumnAttribute("IsDeploymentTable")]
        public bool? IsDeploymentTable
        {
            // Unlike HasIdentity and IsRoot, this flag is nullable and its column does not forbid
            // null.
            get { return this._IsDeploymentTable; }
        }

        [ColumnAttribute("IsRoot", CanBeNull=false)]
        public bool IsRoot
        {
            get { return this._IsRoot; }
        }

        [ColumnAttribute("caseTableName")]
        public string CaseTableName
        {
            get { return this._caseTableName; }
        }

        [ColumnAttribute("columnName")]
        public string ColumnName
        {
            get { return this._columnName; }
        }


        /// <summary>
        /// This is the only property with no ColumnAttribute, so Type names no column.
        /// </summary>
        public PrireNorTableDefinition Type
        {
            get { return this._type; }
        }

        #endregion



    }
}
