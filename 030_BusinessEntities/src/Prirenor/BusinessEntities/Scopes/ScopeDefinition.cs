/*
 * Maps one row of BASCOPEDEF: a database-generated integer key, a name and a Guid, stored with no
 * behavior beyond the fields themselves.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Scopes
{
    #region VIEW BASCOPEDEF

    [global::System.Data.Linq.Mapping.TableAttribute(Name = "BASCOPEDEF")]
    public class ScopeDefinition
    {
        #region Declarations

        private int _idScopeDef;

        private string _Name;

        private Guid guid;

        #endregion

        #region Properties

        /// <summary>
        /// idScopeDef is filled by the database on insert and read back by LINQ to SQL, so code
        /// creating a scope does not supply it.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Name = "idScopeDef", IsPrimaryKey = true, IsDbGenerated=true)]
        public int IdScopeDef
        {
            get
            {
                return this._idScopeDef;
            }
            set
            {
                this._idScopeDef = value;
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name = "sdScopeDefName")]
        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                this._Name = value;
            }
        }

        /// <summary>
        /// A second identifier beside IdScopeDef that is not part of the key, so LINQ to SQL tracks
        /// rows by IdScopeDef alone.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Name = "guidScopeDef")]
        public Guid Guid
        {
            get
            {
                return this.guid;
            }
            set
            {
                this.guid = value;
            }
        }
        #endregion
    }

    #endregion
}
