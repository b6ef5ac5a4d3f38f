namespace PrireNor.PL.Entities.PrireNorObjects.SchemaDictionary.Constant
{
    using System;

    using PrireNor.PL.PersistenceEngine.Attributes;

    /// <summary>
    ///  Represends a dependency path between two entities.
    /// </summary>
    [Table("BAStrongDependRel", TableContentType.Metadata)]
    public partial class PrireNorForeignKey
    {
        /// <summary>
        /// Every field is assigned only in the private constructor and no setter exists, so an
        /// instance never changes after it is built; any new field must be added to the constructor
        /// too.
        /// </summary>
        private int _id;

        /// <summary>
        /// StartTable is the only string column without CanBeNull = false, so a row may leave it
        /// null and readers must allow for that.
        /// </summary>
        private string _startTable;
        /// <summary>
        /// The four dependency flags are non-nullable bools mapped to non-null columns, so a row
        /// always carries an explicit true or false for each.
        /// </summary>
        private bool _IncludeDependency;

        private bool _DeleteDependency;
        private bool _IgnoreIncludeDependency;

        private bool _IgnoreDeleteDependency;
        /// <summary>
        /// The primary-key table and column describe the parent side of the dependency; the
        /// foreign-key table and column describe the child side.
        /// </summary>
        private string _TablePrimaryKey;

        private string _ColumnPrimaryKey;
        private string _TableForeignKey;
        private string _ColumnForeignKey;
        private string _NameForeignKey;
        private string _NamePrimaryKey;
        /// <summary>
        /// The association type, cardinality and key kind are nullable ints over nullable columns,
        /// so a missing value arrives as null rather than zero.
        /// </summary>
        private int? _idAssociationType;

        private int? _idAssociationCardinality;
        private int? _idParentChildKeyType;
        /// <summary>
        /// Type has no Column attribute, so it is not read from or written to the stored table and
        /// must be supplied when the instance is built.
        /// </summary>
        private PrireNorForeignKeyDefinition _type;

        /// <summary>
        /// Initializes a new instance of the PrireNorForeignKey class.
        /// </summary>
        private PrireNorForeignKey(int Id, string startTable, bool IncludeDependency, bool DeleteDependency, bool IgnoreIncludeDependency, bool IgnoreDeleteDependency, string TablePrimaryKey, string ColumnPrimaryKey, string TableForeignKey, string ColumnForeignKey, string NameForeignKey, string NamePrimaryKey, int? idAssociationType, int? idAssociationCardinality, int? idParentChildKeyType, PrireNorForeignKeyDefinition type)
        {
            // The constructor is private, so instances come only from code inside this partial
            // class; every column value must be passed in at that point.
            this._id = Id;

            this._startTable = startTable;
            this._IncludeDependency = IncludeDependency;

            this._DeleteDependency = DeleteDependency;
            this._IgnoreIncludeDependency = IgnoreIncludeDependency;

            this._IgnoreDeleteDependency = IgnoreDeleteDependency;
            this._TablePrimaryKey = TablePrimaryKey;

            this._ColumnPrimaryKey = ColumnPrimaryKey;
            this._TableForeignKey = TableForeignKey;
            this._ColumnForeignKey = ColumnForeignKey;
            this._NameForeignKey = NameForeignKey;
            this._NamePrimaryKey = NamePrimaryKey;
            this._idAssociationType = idAssociationType;

            this._idAssociationCardinality = idAssociationCardinality;
            this._idParentChildKeyType = idParentChildKeyType;
            this._type = type;
        }

        /// <summary>
        /// Gets Id
        /// </summary>
        [Column("idBAStrongDependRel", CanBeNull = false)]
        public int Id
        {
            get
            {
                return this._id;
            }
        }

        /// <summary>
        /// Gets StartTable
        /// </summary>
        [Column("startTable")]
        public string StartTable
        {
            get
            {
                return this._startTable;
            }
        }

        /// <summary>
        /// Gets a value that indicates if the WFD must be included or not.
        /// </summary>
        [Column("includeDependency", CanBeNull = false)]
        public bool IncludeDependency
        {
            // The include flag is kept apart from IgnoreIncludeDependency, and both are stored, so
            // callers read each column on its own.
            get
            {
                return this._IncludeDependency;
            }
        }

        /// <summary>
        /// Gets a value that indicates if the WFD must be deleted or not.
        /// </summary>
        [Column("deleteDependency", CanBeNull = false)]
        public bool DeleteDependency
        {
            get
            {
                return this._DeleteDependency;
            }
        }

        /// <summary>
        /// Gets a value that indicates if the include dependency is ignored.
        /// </summary>
        [Column("ignoreIncludeDependency", CanBeNull = false)]
        public bool IgnoreIncludeDependency
        {
            // This flag is stored in its own column next to IncludeDependency and carries its own
            // value.
            get
            {
                return this._IgnoreIncludeDependency;
            }
        }

        /// <summary>
        /// Gets a value that indicates if the delete dependency is ignored.
        /// </summary>
        [Column("ignoreDeleteDependency", CanBeNull = false)]
        public bool IgnoreDeleteDependency
        {
            // This flag is stored in its own column next to DeleteDependency and carries its own
            // value.
            get
            {
                return this._IgnoreDeleteDependency;
            }
        }

        /// <summary>
        /// Gets the parent's node table path.
        /// </summary>
        [Column("tablePrimaryKey", CanBeNull = false)]
        public string TablePrimaryKey
        {
            get
            {
                return this._TablePrimaryKey;
            }
        }

        /// <summary>
        /// Gets the parent's node column path.
        /// </summary>
        [Column("columnPrimaryKey", CanBeNull = false)]
        public string ColumnPrimaryKey
        {
            get
            {
                return this._ColumnPrimaryKey;
            }
        }

        /// <summary>
        /// Gets the child's node table path.
        /// </summary>
        [Column("tableForeignKey", CanBeNull = false)]
        public string TableForeignKey
        {
            get
            {
                return this._TableForeignKey;
            }
        }

        /// <summary>
        /// Gets the child's node column path.
        /// </summary>
        [Column("columnForeignKey", CanBeNull = false)]
        public string ColumnForeignKey
        {
            get
            {
                return this._ColumnForeignKey;
            }
        }

        /// <summary>
        /// Gets NameForeignKey
        /// </summary>
        [Column("nameForeignKey", CanBeNull = false)]
        public string NameForeignKey
        {
            get
            {
                return this._NameForeignKey;
            }
        }

        /// <summary>
        /// Gets NamePrimaryKey
        /// </summary>
        [Column("namePrimaryKey", CanBeNull = false)]
        public string NamePrimaryKey
        {
            get
            {
                return this._NamePrimaryKey;
            }
        }

        /// <summary>
        /// Gets IdAssociationType
        /// </summary>
        [Column("idAssociationType")]
        public int? IdAssociationType
        {
            get
            {
                return this._idAssociationType;
            }
        }

        /// <summary>
        /// Gets IdAssociationCardinality
        /// </summary>
        [Column("idAssociationCardinality")]
        public int? IdAssociationCardinality
        {
            get
            {
                return this._idAssociationCardinality;
            }
        }

        /// <summary>
        /// Gets IdParentChildKeyType
        /// </summary>
        [Column("idParentChildKeyType")]
        public int? IdParentChildKeyType
        {
            get
            {
                return this._idParentChildKeyType;
            }
        }

        /// <summary>
        /// Gets Type
        /// </summary>
        public PrireNorForeignKeyDefinition Type
        {
            // Type is held only in memory and comes from the constructor, not from a column.
            get
            {
                return this._type;
            }
        }
    }
}
