/*
 * Defines a fixed set of three log-type values as static instances, each pairing a numeric id, a
 * name string and an AssignationLogTypeDefinition value. Because the constructor is private, code
 * outside the class cannot create further instances. Constants gathers the three into a dictionary
 * keyed by id, so an id read from storage can be turned back into the shared instance.
 */
using System;
using PrireNor.Commons.Collections;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Constant
{
    /// <summary>
    /// Class that represents a AssignationLogType 
    /// </summary>
    /// <remarks>
    /// The AssignationLogType objects are read only instances
    /// </remarks>
    [TableAttribute("BAAssignationLogType", TableContentType.Metadata)]
    public class AssignationLogType
    {
        #region Constants

        /// <summary>
        /// Static readonly fields are initialized in textual order before any static member is
        /// first used, so all three instances exist by the time Constants reads them.
        /// </summary>
        public static readonly AssignationLogType Assignee = 
            new AssignationLogType(1, "Assignee", AssignationLogTypeDefinition.Assignee);
        public static readonly AssignationLogType Candidate =
        new AssignationLogType(2, "Candidate", AssignationLogTypeDefinition.Candidate);
        public static readonly AssignationLogType BestCandidate =
        new AssignationLogType(3, "BestCandidate", AssignationLogTypeDefinition.BestCandidate);

        #endregion

        #region Properties

        ///<summary>
        /// Gets all assignation log types instances
        /// </summary>
        public static CDictionary<int, AssignationLogType> Constants
        {
            get{
                // The dictionary is built on the first read, and the same object is handed to
                // every later caller.
                if (_constants == null)
                {
                    _constants = new CDictionary<int, AssignationLogType>();
                    // Each key is taken from the instance's own Id, so looking up 2 returns
                    // Candidate; the ids 1, 2 and 3 are distinct, so no key is added twice.
                    _constants.Add(Assignee.Id, Assignee);
                    _constants.Add(Candidate.Id, Candidate);
                    _constants.Add(BestCandidate.Id, BestCandidate);
                }

                return _constants;
            }
        }

        #endregion

        #region Private variables

        /// <summary>
        /// Has no initializer and stays null until Constants first runs.
        /// </summary>
        private static CDictionary<Int32, AssignationLogType> _constants;
        private Int32 _id;
        private String _assigLogType;
        private AssignationLogTypeDefinition _type;

        #endregion

        #region Constructors

        /// <summary>
        /// Only Id and AssigLogType carry Column attributes, so the definition value passed here is
        /// kept in memory only.
        /// </summary>
        private AssignationLogType(Int32 idAssignationLogType, String assigLogType, AssignationLogTypeDefinition type)
        {
            _id = idAssignationLogType;
            _assigLogType = assigLogType;
            _type = type;
        }

        #endregion

        #region Instance Properties
        
        /// <summary>
        /// Identifies the structure as an Identity
        /// </summary>
		[Column("idAssignationLogType", CanBeNull = false)]
        public Int32 Id { get { return _id; } }

        /// <summary>
        /// The description of the AssignationLogType
        /// </summary>
		[Column("assigLogType", CanBeNull = false)]
        public String AssigLogType { get { return _assigLogType; } }

        /// <summary>
        /// Gets a constant that identifies the assignation log type
        /// </summary>
        public AssignationLogTypeDefinition Type { get { return _type; } }

        #endregion

        
    }
}
