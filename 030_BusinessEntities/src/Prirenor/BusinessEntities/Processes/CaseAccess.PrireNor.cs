using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Processes {
    /// <summary>
    /// Clase que representa un case access
    /// </summary>
    [Table(Name = "BACASEACCESS")]
    public class CaseAccess {
        /// <summary>
        /// Neither column is marked as primary key or generated, so the caller must supply both
        /// ids.
        /// </summary>
        private Int32 _idCaseAccess = 0;
        private Int32 _idUser = 0;

        /// <summary>
        /// A parameterless constructor is needed so LINQ to SQL can materialize rows.
        /// </summary>
        public CaseAccess() { }

        #region Propiedades
        /// <summary>
        /// Id del case access
        /// </summary>
        [Column(Name = "idCaseAccess")]
        public Int32 IdCaseAccess {
            get { return _idCaseAccess; }
            set { _idCaseAccess = value; }
        }

        /// <summary>
        /// Id del usuario
        /// </summary>
        [Column(Name = "idUser")]
        public Int32 IdUser {
            get { return _idUser; }
            set { _idUser = value; }
        }
        #endregion
    }
}
