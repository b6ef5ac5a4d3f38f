using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Processes 
{
    /// <summary>
    /// Represents the sequential assignation state of a task
    /// </summary>
    [Table(Name = "SECUENTIALASSIG")]
    public class SecuentialAssig
    {
        /// <summary>
        /// The key is not database-generated, so the caller must choose a unique id before
        /// inserting.
        /// </summary>
        private int _id;
        private int _idTask;
        /// <summary>
        /// This stores which user received the task last, so the next assignment can continue from
        /// there. Zero means it is unset.
        /// </summary>
        private int _idLastUser;

        public SecuentialAssig()
        {
        
        }

        /// <summary>
        /// Gets or sets the unique id
        /// </summary>
        [Column(Name = "idSecuentialAssig", IsPrimaryKey = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Gets or sets de Id of the task
        /// </summary>
        [Column(Name = "idTask")]
        public int IdTask
        {
            get { return _idTask; }
            set { _idTask = value; }
        }

        /// <summary>
        /// Gets or sets the id of the last assigned user
        /// </summary>
        [Column(Name = "idLastUser")]
        public int IdLastUser
        {
            get { return _idLastUser; }
            set { _idLastUser = value; }
        }

    }
}
