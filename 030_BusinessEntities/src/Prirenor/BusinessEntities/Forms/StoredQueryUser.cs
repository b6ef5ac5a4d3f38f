/*
 * Maps one STOREDQUERYUSER row, which links a stored query to a user by their int ids; unlike the
 * metadata entities, it has no Guid or deployment state.
 */
using System.Data.Linq.Mapping;
using System.Data.Linq;

namespace Prirenor.BusinessEntities.Forms
{
    [TableAttribute(Name = "STOREDQUERYUSER")]
    public class StoredQueryUser
    {
        [ColumnAttribute(Name = "idStoredQueryUser", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get;
            set;
        }

        [ColumnAttribute(Name = "idStoredQuery", CanBeNull = false)]
        public int IdStoredQuery
        {
            get;
            set;
        }

        [ColumnAttribute(Name = "idUser", CanBeNull = false)]
        public int IdUser
        {
            get;
            set;
        }

        /// <summary>
        /// Reached by joining IdStoredQuery to StoredQuery.Id; both key columns are declared
        /// non-nullable.
        /// </summary>
        [AssociationAttribute(ThisKey = "IdStoredQuery", OtherKey = "Id")]
        public StoredQuery StoredQuery
        {
            get;
            set;
        }
    }
}
