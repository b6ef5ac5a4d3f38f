/*
 * Defines the eight case states as fixed instances, each pairing a numeric Id with a name and a
 * CaseStateDefinition value, mapped to the CaseState metadata table. The fields are created in
 * declaration order when the type initializes, before Constants can be read. Constants builds a
 * dictionary keyed by Id on first access and returns that same dictionary afterward. This lets a
 * stored id such as 2 be turned back into the shared Running instance rather than a new object.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Constant
{
    using System;
    using PrireNor.PL.PersistenceEngine.Attributes;
    using PrireNor.Commons.Collections;

    [Table("CaseState", TableContentType.Metadata)]
    public class CaseState
    {
        public static readonly CaseState Initiated = new CaseState(1, "Initiated", CaseStateDefinition.Initiated);
        public static readonly CaseState Running = new CaseState(2, "Running", CaseStateDefinition.Running);
        public static readonly CaseState Suspended = new CaseState(3, "Suspended", CaseStateDefinition.Suspended);
        public static readonly CaseState Aborted = new CaseState(4, "Aborted", CaseStateDefinition.Aborted);
        public static readonly CaseState Completed = new CaseState(5, "Completed", CaseStateDefinition.Completed);
        public static readonly CaseState NotInitiated = new CaseState(6, "NotInitiated", CaseStateDefinition.NotInitiated);
        public static readonly CaseState CancelledByCompensation = new CaseState(7, "CancelledByCompensation", CaseStateDefinition.CancelledByCompensation);
        public static readonly CaseState CancelledByException = new CaseState(8, "CancelledByException", CaseStateDefinition.CancelledByException);

        /// <summary>
        /// Null until the first read of Constants, after which it keeps the filled dictionary.
        /// </summary>
        private static CDictionary<int, CaseState> _constants;

        public static CDictionary<int, CaseState> Constants
        {
            get
            {
                // Ids 1 to 8 are added with no gaps. For example, key 5 yields Completed and key 8
                // yields CancelledByException.
                if (_constants == null)
                {
                    _constants = new CDictionary<int, CaseState>();
                    _constants.Add(Initiated.Id, Initiated);
                    _constants.Add(Running.Id, Running);
                    _constants.Add(Suspended.Id, Suspended);
                    _constants.Add(Aborted.Id, Aborted);
                    _constants.Add(Completed.Id, Completed);
                    _constants.Add(NotInitiated.Id, NotInitiated);
                    _constants.Add(CancelledByCompensation.Id, CancelledByCompensation);
                    _constants.Add(CancelledByException.Id, CancelledByException);
                }
                return _constants;
            }
        }
        /// <summary>
        /// The constructor is private, so the eight fields above are the only CaseState instances.
        /// Each CsName repeats the name of the field it belongs to.
        /// </summary>
        private CaseState(int idCaseState, string csName, CaseStateDefinition type)
        {
            this._id = idCaseState;
            this._csName = csName;
            this._type = type;
        }

        int _id;
        [Column("idCaseState", CanBeNull = false)]
        public int Id
        {
            get { return _id; }
        }

        string _csName;
        [Column("csName", CanBeNull = false)]
        public string CsName
        {
            get { return _csName; }
        }

        CaseStateDefinition _type;
        public CaseStateDefinition Type
        {
            get { return _type; }
        }
    }
}
