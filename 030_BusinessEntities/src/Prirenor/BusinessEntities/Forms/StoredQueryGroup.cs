/*
 * Maps one STOREDQUERYGROUP row, which links a stored query, by its int key, to a user group
 * identified by a Guid.
 */
using System;
using System.Data.Linq.Mapping;
using System.Data.Linq;

namespace Prirenor.BusinessEntities.Forms
{
    [TableAttribute(Name = "STOREDQUERYGROUP")]
    public class StoredQueryGroup
    {
        [ColumnAttribute(Name = "idStoredQueryGroup", IsPrimaryKey = true, IsDbGenerated = true)]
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

        /// <summary>
        /// The property is named idGroup in lower case, yet it is typed as Guid and mapped to
        /// guidUserGroup.
        /// </summary>
        [ColumnAttribute(Name = "guidUserGroup", CanBeNull = false)]
        public Guid idGroup
        {
            get;
            set;
        }

        /// <summary>
        /// Resolved by joining IdStoredQuery to StoredQuery.Id.
        /// </summary>
        [AssociationAttribute(ThisKey = "IdStoredQuery", OtherKey = "Id")]
        public StoredQuery StoredQuery
        {
            get;
            set;
        }

    }
}
