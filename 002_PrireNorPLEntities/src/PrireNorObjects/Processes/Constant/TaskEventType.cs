/*
 * Defines ten task event types as fixed instances, each with a numeric Id, a name and a
 * TaskEventTypeDefinition value, mapped to the TaskEventType metadata table. The fields are
 * created in declaration order when the type initializes. The private constructor keeps any other
 * instance from being made outside the class. Constants gathers all ten into a dictionary keyed by
 * Id on first read and returns that same dictionary afterward, so a stored id resolves to the
 * shared instance.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Constant
{
    using System;
    using PrireNor.PL.PersistenceEngine.Attributes;
    using PrireNor.Commons.Collections;

    [Table("TaskEventType", TableContentType.Metadata)]
    public class TaskEventType
    {
        public static readonly TaskEventType OnEnter = new TaskEventType(1, "OnEnter", TaskEventTypeDefinition.OnEnter);
        public static readonly TaskEventType OnSave = new TaskEventType(2, "OnSave", TaskEventTypeDefinition.OnSave);
        public static readonly TaskEventType OnExit = new TaskEventType(3, "OnExit", TaskEventTypeDefinition.OnExit);
        public static readonly TaskEventType OnTimer = new TaskEventType(4, "OnTimer", TaskEventTypeDefinition.OnTimer);
        public static readonly TaskEventType OnBackExit = new TaskEventType(5, "OnBackExit", TaskEventTypeDefinition.OnBackExit);
        public static readonly TaskEventType OnBackEnter = new TaskEventType(6, "OnBackEnter", TaskEventTypeDefinition.OnBackEnter);
        public static readonly TaskEventType OnTerminate = new TaskEventType(7, "OnTerminate", TaskEventTypeDefinition.OnTerminate);
        public static readonly TaskEventType OnExpire = new TaskEventType(8, "OnExpire", TaskEventTypeDefinition.OnExpire);
        public static readonly TaskEventType OnCommit = new TaskEventType(9, "OnCommit", TaskEventTypeDefinition.OnCommit);
        public static readonly TaskEventType OnRollback = new TaskEventType(10, "OnRollback", TaskEventTypeDefinition.OnRollback);

        /// <summary>
        /// Stays null until Constants is first read, then keeps the ten-entry dictionary.
        /// </summary>
        private static CDictionary<int, TaskEventType> _constants;

        public static CDictionary<int, TaskEventType> Constants
        {
            get
            {
                // Keys 1 to 10 are added in order with no gaps. For example, key 9 returns
                // OnCommit and key 10 returns OnRollback.
                if (_constants == null)
                {
                    _constants = new CDictionary<int, TaskEventType>();
                    _constants.Add(OnEnter.Id, OnEnter);
                    _constants.Add(OnSave.Id, OnSave);
                    _constants.Add(OnExit.Id, OnExit);
                    _constants.Add(OnTimer.Id, OnTimer);
                    _constants.Add(OnBackExit.Id, OnBackExit);
                    _constants.Add(OnBackEnter.Id, OnBackEnter);
                    _constants.Add(OnTerminate.Id, OnTerminate);
                    _constants.Add(OnExpire.Id, OnExpire);
                    _constants.Add(OnCommit.Id, OnCommit);
                    _constants.Add(OnRollback.Id, OnRollback);
                }
                return _constants;
            }
        }
        /// <summary>
        /// Each instance stores the id, the name string that TskEvType returns and the definition
        /// value. Only the fields above call this constructor.
        /// </summary>
        private TaskEventType(int idTaskEventType, string tskEvType, TaskEventTypeDefinition type)
        {
            this._id = idTaskEventType;
            this._tskEvType = tskEvType;
            this._type = type;
        }

        int _id;
        [Column("idTaskEventType", CanBeNull = false)]
        public int Id
        {
            get { return _id; }
        }

        string _tskEvType;
        [Column("tskEvType", CanBeNull = false)]
        public string TskEvType
        {
            get { return _tskEvType; }
        }

        /// <summary>
        /// Type is the only property without a Column attribute, so it is not tied to a table
        /// column the way Id and TskEvType are.
        /// </summary>
        TaskEventTypeDefinition _type;
        public TaskEventTypeDefinition Type
        {
            get { return _type; }
        }
    }
}
