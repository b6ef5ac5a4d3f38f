/*
 * Defines seven task subtypes as fixed instances, each with a numeric Id, a name and a
 * TaskSubTypeDefinition value, mapped to the TaskSubType metadata table. The private constructor
 * limits the set to these seven fields. Constants builds a dictionary keyed by Id on its first
 * read and reuses it afterward, so an id read from storage maps back to the shared instance.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Constant
{
    using System;
    using PrireNor.PL.PersistenceEngine.Attributes;
    using PrireNor.Commons.Collections;

    [Table("TaskSubType", TableContentType.Metadata)]
    public class TaskSubType
    {
        public static readonly TaskSubType User = new TaskSubType(1, "User", TaskSubTypeDefinition.User);
        public static readonly TaskSubType Service = new TaskSubType(2, "Service", TaskSubTypeDefinition.Service);
        public static readonly TaskSubType Send = new TaskSubType(3, "Send", TaskSubTypeDefinition.Send);
        public static readonly TaskSubType Receive = new TaskSubType(4, "Receive", TaskSubTypeDefinition.Receive);
        public static readonly TaskSubType Script = new TaskSubType(5, "Script", TaskSubTypeDefinition.Script);
        public static readonly TaskSubType Reference = new TaskSubType(6, "Reference", TaskSubTypeDefinition.Reference);
        public static readonly TaskSubType Manual = new TaskSubType(7, "Manual", TaskSubTypeDefinition.Manual);

        /// <summary>
        /// Null until Constants first runs, then holds the seven entries.
        /// </summary>
        private static CDictionary<int, TaskSubType> _constants;

        public static CDictionary<int, TaskSubType> Constants
        {
            get
            {
                // The keys run 1 to 7. For example, key 6 yields Reference and key 2 yields
                // Service.
                if (_constants == null)
                {
                    _constants = new CDictionary<int, TaskSubType>();
                    _constants.Add(User.Id, User);
                    _constants.Add(Service.Id, Service);
                    _constants.Add(Send.Id, Send);
                    _constants.Add(Receive.Id, Receive);
                    _constants.Add(Script.Id, Script);
                    _constants.Add(Reference.Id, Reference);
                    _constants.Add(Manual.Id, Manual);
                }
                return _constants;
            }
        }
        private TaskSubType(int idTaskSubType, string tstName, TaskSubTypeDefinition type)
        {
            this._id = idTaskSubType;
            this._tstName = tstName;
            this._type = type;
        }

        int _id;
        [Column("idTaskSubType", CanBeNull = false)]
        public int Id
        {
            get { return _id; }
        }

        string _tstName;
        [Column("tstName", CanBeNull = false)]
        public string TstName
        {
            get { return _tstName; }
        }

        /// <summary>
        /// Type has no Column attribute, unlike Id and TstName.
        /// </summary>
        TaskSubTypeDefinition _type;
        public TaskSubTypeDefinition Type
        {
            get { return _type; }
        }
    }
}
