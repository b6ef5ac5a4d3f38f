using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Processes {
    /// <summary>
    /// Clase que representa una nota de un proceso
    /// </summary>
    [Table(Name = "BACASENOTE")]
    public class CaseNote {
        /// <summary>
        /// Zero until the database assigns the identity on insert.
        /// </summary>
        private Int32 _id = 0;
        private String _caseNoteName;
        private String _caseNoteDisplayName;
        private String _caseNoteDescription;
        /// <summary>
        /// These nullable ids allow a note without an application, class, form or rule; null is
        /// stored as a database null.
        /// </summary>
        private Int32? _idApplication = null;
        private Int32? _idWFClass = null;
        private String _xPath;
        private Int32? _idDisplayForm = null;
        private Int32? _idAddForm = null;
        private Int32? _idEditForm = null;
        private Int32? _idAddRule = null;
        private Int32? _idEditRule = null;
        /// <summary>
        /// Guid.Empty marks a note whose guid has not been assigned.
        /// </summary>
        private System.Guid _guid = Guid.Empty;
        private MetadataDeploymentState _deploymentState;
        /// <summary>
        /// The filter text is stored as given; nothing here checks it.
        /// </summary>
        private String _filter;

        #region Properties definition

        /// <summary>
        /// Id de la nota del caso
        /// </summary>
        [Column(Name = "idBACaseNote", IsDbGenerated = true, IsPrimaryKey = true)]
        public Int32 Id { get { return _id; } set { _id = value; } }

        /// <summary>
        /// Nombre de la nota
        /// </summary>
        [Column(Name = "caseNoteName", CanBeNull = false)]
        public String CaseNoteName { get { return _caseNoteName; } set { _caseNoteName = value; } }

        /// <summary>
        /// Nombre a mostrar en pantalla de la nota
        /// </summary>
        [Column(Name = "caseNoteDisplayName", CanBeNull = false)]
        public String CaseNoteDisplayName { get { return _caseNoteDisplayName; } set { _caseNoteDisplayName = value; } }

        /// <summary>
        /// Descripción de la nota
        /// </summary>
        [Column(Name = "caseNoteDescription")]
        public String CaseNoteDescription { get { return _caseNoteDescription; } set { _caseNoteDescription = value; } }

        /// <summary>
        /// Identificador de la aplicación a la que pertenece la nota
        /// </summary>
        [Column(Name = "idApplication")]
        public Int32? IdApplication { get { return _idApplication; } set { _idApplication = value; } }

        /// <summary>
        /// Identificador del wfclass al que pertenece la nota
        /// </summary>
        [Column(Name = "idWFClass")]
        public Int32? IdWFClass { get { return _idWFClass; } set { _idWFClass = value; } }

        /// <summary>
        /// Ruta xpath de la instancia de la nota
        /// </summary>
        [Column(Name = "xPath", CanBeNull = false)]
        public String XPath { get { return _xPath; } set { _xPath = value; } }

        /// <summary>
        /// Forma que se muestra en la nota
        /// </summary>
        [Column(Name = "idDisplayForm")]
        public Int32? IdDisplayForm { get { return _idDisplayForm; } set { _idDisplayForm = value; } }

        /// <summary>
        /// Forma de agregar la nueva nota
        /// </summary>
        [Column(Name = "idAddForm")]
        public Int32? IdAddForm { get { return _idAddForm; } set { _idAddForm = value; } }

        /// <summary>
        /// Forma de edición de una nota
        /// </summary>
        [Column(Name = "idEditForm")]
        public Int32? IdEditForm { get { return _idEditForm; } set { _idEditForm = value; } }

        /// <summary>
        /// Regla al agregar una nota
        /// </summary>
        [Column(Name = "idAddRule")]
        public Int32? IdAddRule { get { return _idAddRule; } set { _idAddRule = value; } }

        /// <summary>
        /// Regla de edición de una nota
        /// </summary>
        [Column(Name = "idEditRule")]
        public Int32? IdEditRule { get { return _idEditRule; } set { _idEditRule = value; } }

        /// <summary>
        /// Guid
        /// </summary>
        [Column(Name = "guidBACaseNote")]
        public System.Guid Guid { get { return _guid; } set { _guid = value; } }

        /// <summary>
        /// Estado de publicación de la nota
        /// </summary>
        [Column(Name = "dplyBACaseNote")]
        public MetadataDeploymentState DeploymentState { get { return _deploymentState; } set { _deploymentState = value; } }

        /// <summary>
        /// Filtro a aplicar para obtener el limit de las notas recientes
        /// </summary>
        [Column(Name = "Filter")]
        public string Filter { get { return _filter; } set { _filter = value; } }
        #endregion
    }
}
