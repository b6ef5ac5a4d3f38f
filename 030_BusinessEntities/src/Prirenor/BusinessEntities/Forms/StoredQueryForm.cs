using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.Data.Linq;

namespace Prirenor.BusinessEntities.Forms
{
    /// <summary>
    /// Represents an Stored Query Form instance
    /// </summary>
    [TableAttribute(Name = "STOREDQUERYFORM")]
    public class StoredQueryForm
    {
        /// <summary>
        /// Database-generated key; the share lists below are joined to it through
        /// IdStoredQueryForm.
        /// </summary>
        [ColumnAttribute(Name = "idStoredQueryForm", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get;
            set;
        }

        /// <summary>
        /// Column queryFormGuid, non-null, so each stored query form must carry a Guid.
        /// </summary>
        [ColumnAttribute(Name = "queryFormGuid", CanBeNull = false)]
        public Guid Guid
        {
            get;
            set;
        }

        /// <summary>
        /// Non-null owner user id.
        /// </summary>
        [ColumnAttribute(Name = "idUser", CanBeNull = false)]
        public int IdUser
        {
            get;
            set;
        }

        /// <summary>
        /// Non-null definition text; an empty string is allowed, null is not.
        /// </summary>
        [ColumnAttribute(Name = "definitionQueryForm", CanBeNull = false)]
        public string Definition
        {
            get;
            set;
        }

        /// <summary>
        /// To check if the defintion of this query form can be edited or not
        /// </summary>
        public bool Editable { get; set; }

        /// <summary>
        /// Persistess data for query forms that have problems with old definitions
        /// </summary>
        public object DataForNoMigrated { get; set; }

        /// <summary>
        /// The old query form id. For back compatibility purpose
        /// </summary>
        public int OldStoredQueryId { get; set; }

        /// <summary>
        /// Users and groups this stored query form is shared with, matched on IdStoredQueryForm in
        /// their tables.
        /// </summary>
        [AssociationAttribute(ThisKey = "Id", OtherKey = "IdStoredQueryForm")]
        public List<StoredQueryFormUser> UsersToShareWith { get; set; }

        [AssociationAttribute(ThisKey = "Id", OtherKey = "IdStoredQueryForm")]
        public List<StoredQueryFormGroup> GroupsToShareWith { get; set; }
    }
}
