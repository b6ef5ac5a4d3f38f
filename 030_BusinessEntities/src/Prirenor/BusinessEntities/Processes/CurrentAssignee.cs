/*
 * Maps the CURRENTASSIGNEE table, where each row pairs a work item with a user and carries a
 * nullable Deleted marker.
 */
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Processes
{
    /// <summary>
    /// This class represent the current assignee, this will be save in the current assignee reference table
    /// </summary>
    [Table(Name = "CURRENTASSIGNEE")]
    public class CurrentAssignee
    {
        #region Variables
        private long _idWorkItem;
        private int _idUser;
        private int? _deleted;
        #endregion

        #region Properties
        /// <summary>
        /// IdWorkItem and IdUser together form the primary key, so a user can appear once per work
        /// item but on many work items.
        /// </summary>
        [Column(Name = "idWorkItem", IsPrimaryKey = true)]
        public long IdWorkItem
        {
            get { return _idWorkItem; }
            set { _idWorkItem = value; }
        }

        [Column(Name = "idUser", IsPrimaryKey = true)]
        public int IdUser
        {
            get { return _idUser; }
            set { _idUser = value; }
        }

        [Column(Name = "Deleted")]
        public int? Deleted
        {
            get { return _deleted; }
            set { _deleted = value; }
        }
        #endregion
    }
}
