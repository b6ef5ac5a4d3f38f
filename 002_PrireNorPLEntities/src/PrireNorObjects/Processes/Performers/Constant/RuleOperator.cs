/*
 * Defines a fixed set of nine comparison operators as static instances, each holding an id, a name
 * and a RuleOperatorDefinition value. AssigneeRule refers to one of these objects for its
 * operator. The private constructor means these nine are the only instances, and Constants turns a
 * stored id back into the matching shared operator. Only Id and RuleOperatorName are mapped to
 * columns.
 */
using System;
using PrireNor.Commons.Collections;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Constant
{
    /// <summary>
    /// Class that represents a RuleOperator 
    /// </summary>
    /// <remarks>
    /// The RuleOperator objects are read only instances
    /// </remarks>
    [TableAttribute("RuleOperator",TableContentType.Metadata)]
    public class RuleOperator
    {
        #region Constants
        /// <summary>
        /// Static readonly fields are created in the order written, before any static member is
        /// first used, so Constants always finds all nine set.
        /// </summary>
        public static readonly RuleOperator EQ = 
            new RuleOperator(1, "EQ", RuleOperatorDefinition.EQ);
        public static readonly RuleOperator LT =
        new RuleOperator(2, "LT", RuleOperatorDefinition.LT);
        public static readonly RuleOperator GT =
        new RuleOperator(3, "GT", RuleOperatorDefinition.GT);
        public static readonly RuleOperator LTEQ =
        new RuleOperator(4, "LTEQ", RuleOperatorDefinition.LTEQ);
        /// <summary>
        /// The field is named GTEQ_ but is given the name string "GTEQ", so RuleOperatorName of
        /// this instance differs from its field name.
        /// </summary>
        public static readonly RuleOperator GTEQ_ =
        new RuleOperator(5, "GTEQ", RuleOperatorDefinition.GTEQ);
        public static readonly RuleOperator DIFF =
        new RuleOperator(6, "DIFF", RuleOperatorDefinition.DIFF);
        public static readonly RuleOperator LIKE =
        new RuleOperator(7, "LIKE", RuleOperatorDefinition.LIKE);
        public static readonly RuleOperator IS =
        new RuleOperator(8, "IS", RuleOperatorDefinition.IS);
        public static readonly RuleOperator Is_Null =
        new RuleOperator(9, "Is_Null", RuleOperatorDefinition.Is_Null);
        #endregion

        #region Properties

        ///<summary>
        /// Gets all rule operator instances
        /// </summary>
        public static CDictionary<int, RuleOperator> Constants
        {
            get{
                // The dictionary is built once on first access and then reused, so every caller
                // receives the same dictionary object.
                if (_constants == null)
                {
                    _constants = new CDictionary<int, RuleOperator>();
                    // Each key is the instance's Id, from 1 to 9 with no repeats, so looking up 9
                    // returns Is_Null and looking up 5 returns GTEQ_.
                    _constants.Add(EQ.Id, EQ);
                    _constants.Add(LT.Id, LT);
                    _constants.Add(GT.Id, GT);
                    _constants.Add(LTEQ.Id, LTEQ);
                    _constants.Add(GTEQ_.Id, GTEQ_);
                    _constants.Add(DIFF.Id, DIFF);
                    _constants.Add(LIKE.Id, LIKE);
                    _constants.Add(IS.Id, IS);
                    _constants.Add(Is_Null.Id, Is_Null);
                }

                return _constants;
            }
        }

        #endregion

        #region Private variables

        /// <summary>
        /// Has no initializer and stays null until Constants runs for the first time.
        /// </summary>
        private static CDictionary<Int32, RuleOperator> _constants;
        private Int32 _id;
        private String _ruleOperatorName;
        private RuleOperatorDefinition _type;

        #endregion

        #region Constructors

        /// <summary>
        /// The fields set here have no setters, so an operator's id, name and definition cannot be
        /// changed after the static instances are created.
        /// </summary>
        private RuleOperator(Int32 idRuleOperator, String ruleOperatorName, RuleOperatorDefinition type)
        {
            _id = idRuleOperator;
            _ruleOperatorName = ruleOperatorName;
            _type = type;
        }

        #endregion

        #region Instance Properties
        
        /// <summary>
        /// Identifies the structure as an Identity
        /// </summary>
		[Column("idRuleOperator", CanBeNull = false)]
        public Int32 Id { get { return _id; } }

        /// <summary>
        /// The description of the RuleOperator
        /// </summary>
		[Column("ruleOperatorName", CanBeNull = false)]
        public String RuleOperatorName { get { return _ruleOperatorName; } }

        /// <summary>
        /// Gets a constant that identifies the rule operator 
        /// </summary>
        public RuleOperatorDefinition Type { get { return _type; } }

        #endregion

        
    }
}
