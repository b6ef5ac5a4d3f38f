/*
 * Maps rows of BACASEACCESS to pairs of idCaseAccess and idUser through LINQ to SQL attributes.
 */
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Processes
{
    #region BACaseAccess
    /// <summary>
    /// Neither column is marked IsPrimaryKey, so LINQ to SQL can read rows into this type but
    /// refuses to insert, update or delete them through it.
    /// </summary>
    [Table(Name = "BACASEACCESS")]
    public class CaseAccess
    {
        private int _idCaseAccess;

        private int _idUser;


        [Column(Name = "idCaseAccess")]
        public int IdCaseAccess
        {
            get
            {
                return _idCaseAccess;
            }
            set
            {
                this._idCaseAccess = value;
            }
        }

        [Column(Name = "idUser")]
        public int IdUser
        {
            get
            {
                return _idUser;
            }
            set
            {
                this._idUser = value;
            }
        }
    }
    #endregion
}
