/*
 * Declares LINQ to SQL entity classes for case notes and per-user process statistics, plus
 * ProcessMap, an unmapped carrier for case and process data. CaseNote maps BACASENOTE and refers
 * to display, add and edit forms and to add and edit rules through nullable ids. RecentProcesess,
 * UserStatisticsCase, UserStatisticsCreatedCase and CaseAccessOpen map the statistics tables, and
 * none of their columns is database-generated, so whoever creates a row supplies its values.
 * Associations link RecentProcesess and UserStatisticsCreatedCase to WorkflowClass, and
 * UserStatisticsCreatedCase to its UserStatisticsCase through IdUSCase. Every property only stores
 * or returns its backing field.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Processes
{
    /// <summary>
    /// Representa la Entidad de BACaseNote
    /// </summary>
    [System.Data.Linq.Mapping.TableAttribute(Name = "BACASENOTE")]
    public class CaseNote
    {
        /// <summary>
        /// Each field backs one mapped column; the nullable ints stand for optional references to
        /// an application, workflow class, forms and rules that may be NULL in the table, and the
        /// string fields stay null until set.
        /// </summary>
        private int _id;
        private string _caseNoteName;
        private string _caseNoteDisplayName;
        private string _caseNoteDescription;
        private System.Nullable<int> _idApplication;
        private System.Nullable<int> _idWFClass;
        private string _xPath;
        private System.Nullable<int> _idDisplayForm;
        private System.Nullable<int> _idAddForm;
        private System.Nullable<int> _idEditForm;
        private System.Nullable<int> _idAddRule;
        private System.Nullable<int> _idEditRule;
        /// <summary>
        /// Unlike the Guid field of WorkflowClassSummary, this one gets no value at construction,
        /// so a new CaseNote carries only the Guid its creator assigns.
        /// </summary>
        private System.Guid _guid;
        private MetadataState _deploymentState;
        private string _filter;

        /// <summary>
        /// Constructor de CaseNote
        /// </summary>
        public CaseNote()
        {

        }

        /// <summary>
        /// Id de la CaseNote
        /// </summary>
        [Column(Name = "idBACaseNote", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            // Database-generated key: LINQ to SQL leaves it out of the insert and then copies the
            // new identity value into this property, so a value set beforehand is not what the row
            // ends up with.
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        /// <summary>
        /// Nombre de la CaseNote
        /// </summary>
        [System.Data.Linq.Mapping.ColumnAttribute(Name = "caseNoteName", CanBeNull = false)]
        public string CaseNoteName
        {
            get
            {
                return this._caseNoteName;
            }
            set
            {
                // CanBeNull = false only describes the column to LINQ to SQL; the setter itself
                // accepts any value, null included.
                this._caseNoteName = value;


            }
        }

        /// <summary>
        /// DisplayName de la CaseNote
        /// </summary>
        [System.Data.Linq.Mapping.ColumnAttribute(Name = "caseNoteDisplayName", CanBeNull = false)]
        public string CaseNoteDisplayName
        {
            get
            {
                return this._caseNoteDisplayName;
            }
            set
            {
                // Same rule as CaseNoteName: the column is mapped as not nullable, and the setter
                // does no checking.
                this._caseNoteDisplayName = value;
            }
        }

        /// <summary>
        /// Description de la CaseNote
        /// </summary>
        [System.Data.Linq.Mapping.ColumnAttribute(Name = "caseNoteDescription")]
        public string CaseNoteDescription
        {
            get
            {
                return this._caseNoteDescription;
            }
            set
            {
                // No CanBeNull setting is given, so the mapping treats this column as nullable by
                // default.
                this._caseNoteDescription = value;
            }
        }

        /// <summary>
        /// Id de la Aplicacion a la que pertenece la CaseNote (Si pertenece a una)
        /// </summary>
        [System.Data.Linq.Mapping.ColumnAttribute(Name = "idApplication")]
        public System.Nullable<int> IdApplication
        {
            get
            {
                return this._idApplication;
            }
            set
            {
                this._idApplication = value;
            }
        }

        /// <summary>
        /// IdWorkflowClass como General
        /// </summary>
        [System.Data.Linq.Mapping.ColumnAttribute(Name = "idWFClass")]
        public System.Nullable<int> IdWFClass
        {
            get
            {
                return this._idWFClass;
            }
            set
            {
                this._idWFClass = value;
            }
        }

        /// <summary>
        /// Xpath de la CaseNote
        /// </summary>
        [System.Data.Linq.Mapping.ColumnAttribute(Name = "xPath", CanBeNull = false)]
        public string XPath
        {
            get
            {
                return this._xPath;
            }
            set
            {
                // XPath is the third column mapped as not nullable, alongside CaseNoteName and
                // CaseNoteDisplayName.
                this._xPath = value;
            }
        }

        /// <summary>
        /// Id del Formulario que se utilizara para Desplegar los valores de una Entidad del tipo de la CaseNote
        /// </summary>
        [System.Data.Linq.Mapping.ColumnAttribute(Name = "idDisplayForm")]
        public System.Nullable<int> IdDisplayForm
        {
            get
            {
                return this._idDisplayForm;
            }
            set
            {
                // IdDisplayForm, IdAddForm and IdEditForm are set independently; a case note can
                // name a different form for each of display, add and edit, or leave any of them
                // null.
                this._idDisplayForm = value;
            }
        }

        /// <summary>
        /// Id del Formulario que se utilizara para Agregar Entidades a la variable Lista
        /// </summary>
        [System.Data.Linq.Mapping.ColumnAttribute(Name = "idAddForm")]
        public System.Nullable<int> IdAddForm
        {
            get
            {
                return this._idAddForm;
            }
            set
            {
                this._idAddForm = value;
            }
        }

        /// <summary>
        /// Id del Formulario que se utiliza para editar Entidades en la Lista.
        /// </summary>
        [System.Data.Linq.Mapping.ColumnAttribute(Name = "idEditForm")]
        public System.Nullable<int> IdEditForm
        {
            get
            {
                return this._idEditForm;
            }
            set
            {
                this._idEditForm = value;
            }
        }

        /// <summary>
        /// Id de la Regla que se aplica al Formulario "Add" de la CaseNote
        /// </summary>
        [System.Data.Linq.Mapping.ColumnAttribute(Name = "idAddRule")]
        public System.Nullable<int> IdAddRule
        {
            get
            {
                return this._idAddRule;
            }
            set
            {
                // The rule ids are stored apart from the form ids, so setting IdAddForm does not
                // set IdAddRule, nor does IdEditForm set IdEditRule.
                this._idAddRule = value;
            }
        }

        /// <summary>
        /// Id de la Regla que se aplica al Formulario "Edit" de la CaseNote
        /// </summary>
        [System.Data.Linq.Mapping.ColumnAttribute(Name = "idEditRule")]
        public System.Nullable<int> IdEditRule
        {
            get
            {
                return this._idEditRule;
            }
            set
            {
                this._idEditRule = value;
            }
        }

        /// <summary>
        /// Guid de la CaseNote
        /// </summary>
        [System.Data.Linq.Mapping.ColumnAttribute(Name = "guidBACaseNote")]
        public System.Guid Guid
        {
            get
            {
                return this._guid;
            }
            set
            {
                this._guid = value;
            }
        }

        /// <summary>
        /// Estado de la CaseNote
        /// </summary>
        [System.Data.Linq.Mapping.ColumnAttribute(Name = "dplyBACaseNote")]
        public MetadataState DeploymentState
        {
            get
            {
                return this._deploymentState;
            }
            set
            {
                // Stored in the dplyBACaseNote column exactly as assigned; the accessor adds no
                // conversion.
                this._deploymentState = value;
            }
        }

        /// <summary>
        /// CaseNote Filter
        /// </summary>
        [System.Data.Linq.Mapping.ColumnAttribute(Name = "Filter")]
        public string Filter
        {
            get
            {
                return _filter;
            }
            set
            {
                // Mapped to a column whose name is given as Filter with a capital F; the mapping
                // name has to match the table column.
                _filter = value;
            }
        }
    }

    /// <summary>
    /// Mapeo para Mapa de Proceso
    /// </summary>
    public class ProcessMap
    {
        /// <summary>
        /// ProcessMap carries no Table or Column attributes, so LINQ to SQL does not map it to a
        /// table; its values come only from the code that fills these auto-properties.
        /// </summary>
        public int IdCase { get; set; }
        public Guid GuidCase { get; set; }
        /// <summary>
        /// Nullable, so a case with no parent case leaves GuidParentCase null, while GuidCase and
        /// GuidProcess are plain Guids that always hold some value.
        /// </summary>
        public Guid? GuidParentCase { get; set; }
        public int IdWorkFlow { get; set; }
        public Guid GuidProcess { get; set; }
        public string NameProcess { get; set; }
        /// <summary>
        /// The three dates are nullable, so a date that has not been set stays null instead of
        /// falling back to DateTime.MinValue.
        /// </summary>
        public DateTime? InitDate { get; set; }
        public DateTime? FinishDate { get; set; }
        public DateTime? EstimatedDate { get; set; }
    }

    #region Statistics
    /// <summary>
    /// Class : RecentProcesses
    /// </summary>
    [Table(Name = "BARECENTPROCESESS")]
    public class RecentProcesess
    {
        //Private variables
        private int _idBaRecentProcess;
        /// <summary>
        /// All RecentProcesess fields are non-nullable value types, so a field that was never set
        /// reads as its type's default.
        /// </summary>
        private int _idWFClass;
        private int _idUser;
        private int _score;
        private DateTime _dateLastNewCase;

        //Private entity variables
        private WorkflowClass _wfClass;

        //Public Properties

        [Column(Name = "idBaRecentProcess", IsDbGenerated = false, IsPrimaryKey = true)]
        public int IdBARecentProcess
        {
            // IsDbGenerated = false: the key is sent with the insert as set here, so the creator
            // of the row has to choose a value not already used in the table.
            get { return _idBaRecentProcess; }
            set { _idBaRecentProcess = value; }
        }

        [Column(Name = "idWFClass")]
        public int IdWFClass
        {
            get { return _idWFClass; }
            set { _idWFClass = value; }
        }

        [Column(Name = "idUser")]
        public int IdUser
        {
            get { return _idUser; }
            set { _idUser = value; }
        }

        [Column(Name = "score")]
        public int Score
        {
            // Score is stored as given; nothing here increments it or keeps it within a range.
            get { return _score; }
            set { _score = value; }
        }

        [Column(Name = "dateLastNewCase")]
        public DateTime DateLastNewCase
        {
            get { return _dateLastNewCase; }
            set { _dateLastNewCase = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public RecentProcesess()
        {
        }

        /// <summary>
        /// Constructor with Params
        /// </summary>
        /// <param name="idBaRecentProcess"></param>
        /// <param name="idWFClass"></param>
        /// <param name="idUser"></param>
        /// <param name="score"></param>
        /// <param name="dateLastNewCase"></param>
        public RecentProcesess(int idBaRecentProcess, int idWFClass, int idUser, int score, DateTime dateLastNewCase)
        {
            // Assigns through the properties, one argument each, with the same result as setting
            // each property on an instance built by the parameterless constructor.
            IdBARecentProcess = idBaRecentProcess;
            IdWFClass = idWFClass;
            IdUser = idUser;
            Score = score;
            DateLastNewCase = dateLastNewCase;
        }

        /// <summary>
        /// WFClass is an  Association (parent)
        /// </summary>
        [Association(ThisKey = "idWFClass", OtherKey = "Id")]
        public WorkflowClass WFClass
        {
            // Association to WorkflowClass, matching the workflow class id of this row with
            // WorkflowClass.Id.
            get { return _wfClass; }
            set
            {
                // Only the reference is stored; IdWFClass is not updated, so assigning a
                // WorkflowClass with a different Id leaves the two disagreeing until IdWFClass is
                // set as well.
                _wfClass = value;
            }
        }
    }

    /// <summary>
    /// Clase: UserStatisticsCase
    /// </summary>
    [Table(Name = "BAUSERSTATISTICS_CASE")]
    public class UserStatisticsCase
    {
        //Private variables
        private int _idUSCase;
        /// <summary>
        /// One UserStatisticsCase row per IdUSCase holds a user and the last date recorded;
        /// UserStatisticsCreatedCase rows point back to it through their own IdUSCase.
        /// </summary>
        private int _idUser;
        private DateTime _lastDate;

        //Public Properties

        [Column(Name = "idUSCase", IsDbGenerated = false, IsPrimaryKey = true)]
        public int IdUSCase
        {
            // Caller-supplied key, as in RecentProcesess.
            get { return _idUSCase; }
            set { _idUSCase = value; }
        }

        [Column(Name = "idUser")]
        public int IdUser
        {
            get { return _idUser; }
            set { _idUser = value; }
        }

        [Column(Name = "lastDate")]
        public DateTime LastDate
        {
            get { return _lastDate; }
            set { _lastDate = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public UserStatisticsCase()
        {
        }

        /// <summary>
        /// Constructor with Params
        /// </summary>
        /// <param name="idUSCase"></param>
        /// <param name="idUser"></param>
        /// <param name="lastDate"></param>
        public UserStatisticsCase(int idUSCase, int idUser, DateTime lastDate)
        {
            // Same pattern as the other statistics constructors: each argument goes to the
            // matching property.
            IdUSCase = idUSCase;
            IdUser = idUser;
            LastDate = lastDate;
        }
    }

    /// <summary>
    /// Clase: UserStatisticsCreatedCase
    /// </summary>
    [Table(Name = "BAUSERSTATISTICS_CCASE")]
    public class UserStatisticsCreatedCase
    {
        //Private variables
        private int _idUSCC;
        /// <summary>
        /// _idUSCase ties the row to its UserStatisticsCase and _idWFClass to a workflow class;
        /// each has a matching entity field below.
        /// </summary>
        private int _idUSCase;
        private int _idWFClass;
        private int _weight;
        private DateTime _lastCreationDate;

        //Private entity variables
        private WorkflowClass _wfClass;
        /// <summary>
        /// Holds the associated parent row; it stays null until it is assigned or loaded.
        /// </summary>
        private UserStatisticsCase _statisticsCase;

        //Public Properties

        [Column(Name = "idUSCC", IsDbGenerated = false, IsPrimaryKey = true)]
        public int IdUSCC
        {
            // Caller-supplied key, as in the other statistics tables.
            get { return _idUSCC; }
            set { _idUSCC = value; }
        }

        [Column(Name = "idUSCase")]
        public int IdUSCase
        {
            get { return _idUSCase; }
            set { _idUSCase = value; }
        }

        [Column(Name = "idWFClass")]
        public int IdWFClass
        {
            get { return _idWFClass; }
            set { _idWFClass = value; }
        }

        [Column(Name = "weight")]
        public int Weight
        {
            // Weight is a plain int with no range enforced here.
            get { return _weight; }
            set { _weight = value; }
        }

        [Column(Name = "lastCreationDate")]
        public DateTime lastCreationDate
        {
            // The property name lastCreationDate is the same as the constructor parameter, which
            // is why the constructor qualifies it with this.
            get { return this._lastCreationDate; }
            set { _lastCreationDate = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public UserStatisticsCreatedCase()
        {
        }

        /// <summary>
        /// Constructor with Params
        /// </summary>
        /// <param name="idUSCC"></param>
        /// <param name="idUSCase"></param>
        /// <param name="idWFClass"></param>
        /// <param name="weight"></param>
        /// <param name="lastCreationDate"></param>
        public UserStatisticsCreatedCase(int idUSCC, int idUSCase, int idWFClass, int weight, DateTime lastCreationDate)
        {
            IdUSCC = idUSCC;
            IdUSCase = idUSCase;
            IdWFClass = idWFClass;
            Weight = weight;
            // The prefix is required: the parameter lastCreationDate hides the property of the
            // same name, so without it the parameter would be assigned to itself and the property
            // would keep DateTime.MinValue.
            this.lastCreationDate = lastCreationDate;
        }

        /// <summary>
        /// Links to WorkflowClass.Id in the same way as RecentProcesess.WFClass, and its setter
        /// likewise leaves IdWFClass unchanged.
        /// </summary>
        [Association(ThisKey = "idWFClass", OtherKey = "Id")]
        public WorkflowClass WFClass
        {
            get { return _wfClass; }
            set
            {
                _wfClass = value;
            }
        }

        /// <summary>
        /// Joins IdUSCase here to UserStatisticsCase.IdUSCase, the parent's primary key, so many
        /// created-case rows can point to one case-statistics row.
        /// </summary>
        [Association(ThisKey = "IdUSCase", OtherKey = "IdUSCase")]
        public UserStatisticsCase StatisticsCase
        {
            get { return _statisticsCase; }
            set
            {
                // Storing the parent does not copy its IdUSCase into this row; set IdUSCase
                // separately so the two match.
                _statisticsCase = value;
            }
        }
    }

    /// <summary>
    /// Clase: CaseAccessOpen
    /// </summary>
    [Table(Name = "BACASEACCESSOPEN")]
    public class CaseAccessOpen
    {
        //Private variables
        private int _idCaseAccess;
        /// <summary>
        /// CaseAccessOpen has only these two columns, and neither is marked IsPrimaryKey.
        /// </summary>
        private int _idUser;

        /// <summary>
        /// Constructor: CaseAccessOpen
        /// </summary>
        public CaseAccessOpen()
        {
        }

        [Column(Name = "idCaseAccess")]
        public int IdCaseAccess
        {
            get { return _idCaseAccess; }
            set { _idCaseAccess = value; }
        }

        [Column(Name = "idUser")]
        public int IdUser
        {
            get { return _idUser; }
            set { _idUser = value; }
        }
    }
    #endregion
}
