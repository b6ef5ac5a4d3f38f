using System;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;


namespace PrireNor.BusinessEntities.Processes
{
    /// <summary>
    /// Especifica el objeto mapeador CaseTab
    /// </summary>
    [Table(Name = "WFCASE")]
    public class WorkflowCase
    {        
        /// <summary>
        /// Identifica el objeto Workflowcase
        /// </summary>
        private int _id;

        /// <summary>
        /// Fecha en que el caso fue creado
        /// </summary>
        private DateTime _caseCreationDate = default(DateTime);

        /// <summary>
        /// Fecha en que el caso fue solucionado        
        /// </summary>
        private DateTime? _caseSolutionDate = default(DateTime?);

        /// <summary>
        /// Fecha estimada en que el caso debe ser solucionado
        /// </summary>
        private DateTime? _caseEstimatedSolutionDate = default(DateTime?);

        /// <summary>
        /// Prioridad del caso
        /// </summary>
        private int? _priority = default(int?);

        /// <summary>
        /// Severidad del caso
        /// </summary>
        private int? _severity = default(int?);

        /// <summary>
        /// Identificador del workflow
        /// </summary>
        private int _idWorkflow = default(int);

        /// <summary>
        /// Id del creador del caso
        /// </summary>
        private int? _idCreatorUser = default(int?);

        /// <summary>
        /// Identificador del usuario asginado
        /// </summary>
        private int? _idCaseManager = default(int?);

        /// <summary>
        /// Identificador del estado del caso
        /// </summary>
        private int _idCaseState;

        /// <summary>
        /// Identificador del caso padre, en caso que este se encuentre asociado a este
        /// </summary>
        private int? _idParentCase = default(int?);

        /// <summary>
        /// Identificador del taks padre en caso que este se encuentre asociado a un caso padre
        /// </summary>
        private int? _idParentTask = default(int?);

        /// <summary>
        /// Identificador del tipo de subproceso en caso que se encuentre asociado a un subproceso
        /// </summary> 
        private int? _idSubProcessType = default(int?);

        /// <summary>
        /// Número de radicación de un caso
        /// </summary>
        private string _radicationNumber = default(string);
        
        /// <summary>
        /// Identifica el objeto WorkItem padre
        /// </summary>
        private int? _idParentWorkItem;

        /// <summary>
        /// Fecha Estimada de solución del caso desde el exterior de prirenor
        /// </summary>
        private DateTime? _caseExtEstimatedSolutionDate = default(DateTime?);

        /// <summary>
        /// Ruta del caso
        /// </summary>
        private int? _idCasePath = default(int?);

        /// <summary>
        /// Representación del path de los ancestros del caso
        /// </summary>
        private string _ancestorPath = default(string);

        /// <summary>
        /// Indica si el caso esta cerrado
        /// </summary>
        private int? _caseClosed = default(int?);

        /// <summary>
        /// Monto asociado al caso
        /// </summary>
        private decimal _amount;

        /// <summary>
        /// Identificador de la organización
        /// </summary>
        private int? _idOrganization;

        /// <summary>
        /// Duración del caso en milisegundos.
        /// </summary>
        private int? _duration;

        /// <summary>
        /// Identificador del autor del caso.
        /// </summary>
        private Nullable<int> _idCaseAccess;

        /// <summary>
        /// Identificador único global del caso
        /// </summary>
        private Guid _guid = Guid.NewGuid();

        /// <summary>
        /// Obtiene el identificador del objeto Workflowcase
        /// </summary>        
        [Column(Name = "idCase", IsPrimaryKey = true)]
        public int Id
        {                        
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }

        /// <summary>
        /// Obtiene la fecha en que el caso fue creado
        /// </summary> 
        [Column(Name = "casCreationDate")]
        public DateTime CaseCreationDate
        {
            get
            {
                return this._caseCreationDate;
            }
            set
            {
                this._caseCreationDate = value;
            }
        }

        /// <summary>
        /// Obtiene la fecha en que el caso fue solucionado
        /// </summary>
        [Column(Name = "casSolutionDate")]
        public DateTime? CaseSolutionDate
        {
            get
            {
                return this._caseSolutionDate;
            }
            set
            {
                this._caseSolutionDate = value;
            }
        }

        /// <summary>
        /// Obtiene la fecha estimada en que el caso debe ser solucionado
        /// </summary>
        [Column(Name = "casEstimatedSolutionDate")]
        public DateTime? CaseEstimatedSolutionDate
        {
            get
            {
                return this._caseEstimatedSolutionDate;
            }
            set
            {
                this._caseEstimatedSolutionDate = value;
            }
        }

        /// <summary>
        /// Optiene la prioridad del caso
        /// </summary> 
        [Column(Name = "priority")]
        public int? Priority
        {
            get
            {
                return this._priority;
            }
            set
            {
                this._priority = value;
            }
        }

        /// <summary>
        /// Obtiene la severidad del caso
        /// </summary> 
        [Column(Name = "severity")]
        public int? Severity
        {
            get
            {
                return this._severity;
            }
            set
            {
                this._severity = value;
            }
        }

        [Column(Name = "idWorkflow")]
        public int IdWorkflow
        {
            get
            {
                return this._idWorkflow;
            }
            set
            {
                this._idWorkflow = value;
            }
        }

        [Column(Name = "idCreatorUser")]
        public int? IdCreatorUser
        {
            get
            {
                return this._idCreatorUser;
            }
            set
            {
                this._idCreatorUser = value;
            }
        }

        [Column(Name = "idCaseManager")]
        public int? IdCaseManager
        {
            get
            {
                return this._idCaseManager;
            }
            set
            {
                this._idCaseManager = value;
            }
        }

        [Column(Name = "idCaseState")]
        public int IdCaseState
        {
            get
            {
                return this._idCaseState;
            }
            set
            {
                this._idCaseState = value;
            }
        }

        [Column(Name = "idParentCase")]
        public int? IdParentCase
        {
            get
            {
                return this._idParentCase;
            }
            set
            {
                this._idParentCase = value;
            }
        }

        [Column(Name = "idParentTask")]
        public int? IdParentTask
        {
            get
            {
                return this._idParentTask;
            }
            set
            {
                this._idParentTask = value;
            }
        }

        /// <summary>
        /// The property name differs from the column, which is idSubProcType.
        /// </summary>
        [Column(Name = "idSubProcType")]
        public int? IdSubProcessType
        {
            get
            {
                return this._idSubProcessType;
            }
            set
            {
                this._idSubProcessType = value;
            }
        }

        /// <summary>
        /// Obtiene o establece el número de radicación de un caso
        /// </summary>
        [Column(Name = "radNumber")]
        public string RadicationNumber
        {
            get
            {
                return this._radicationNumber;
            }
            set
            {
                _radicationNumber = value;
            }
        }

        /// <summary>
        /// Obtiene o estabelece el identificador del WorkItem padre
        /// </summary>
        [Column(Name = "idParentWorkItem")]
        public Nullable<int> IdParentWorkItem { 
            get{ 
                return _idParentWorkItem; 
            }
            set{ 
                _idParentWorkItem = value; 
            } 
        }

        [Column(Name = "casExtEstimatedSolutionDate")]
        public DateTime? CaseExtEstimatedSolutionDate
        {
            get
            {
                return this._caseExtEstimatedSolutionDate;
            }
            set
            {
                this._caseExtEstimatedSolutionDate = value;
            }
        }

        [Column(Name = "idCasePath")]
        public int? IdCasePath
        {
            get
            {
                return this._idCasePath;
            }
            set
            {
                this._idCasePath = value;
            }
        }

        /// <summary>
        /// Stored as a string. This class does not parse or check its format.
        /// </summary>
        [Column(Name = "ancestorPath")]
        public string AncestorPath
        {
            get
            {
                return this._ancestorPath;
            }
            set
            {
                _ancestorPath = value;
            }
        }

        /// <summary>
        /// The column name CaseClosed is capitalised differently from the other columns. Keep it as
        /// written because it must match the table.
        /// </summary>
        [Column(Name = "CaseClosed")]
        public int? CaseClosed
        {
            get
            {
                return this._caseClosed;
            }
            set
            {
                this._caseClosed = value;
            }
        }

        [Column(Name = "amount")]
        public decimal Amount{
            get{
                return _amount;
            }
            set{
                _amount = value;
            }
        }

        /// <summary>
        /// Obtiene o establece el id de la organización del caso
        /// </summary>
        [Column(Name = "idOrg")]
        public int? IdOrganization
        {
            get
            {
                return this._idOrganization;
            }
            set
            {
                this._idOrganization = value;
            }
        }

        /// <summary>
        /// Obtiene o establece la duración del caso
        /// </summary>
        [Column(Name = "duration")]
        public int? Duration
        {
            get
            {
                return this._duration;
            }
            set
            {
                this._duration = value;
            }
        }

        /// <summary>
        /// Obtiene o estabelece el identificador del autor del caso
        /// </summary>
        [Column(Name = "idCaseAccess")]
        public int? IdCaseAccess
        {
            get { return _idCaseAccess; }
            set { _idCaseAccess = value; }
        }

        /// <summary>
        /// Obtiene o establece el identificador único global del caso
        /// </summary>
        [Column(Name = "CaseGUID")]
        public Guid Guid {
            get { return _guid; }
            set { _guid = value; }
        }
    }
}
