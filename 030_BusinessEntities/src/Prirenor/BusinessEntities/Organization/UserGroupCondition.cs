/*
 * Maps one row of BAUSERGROUPCONDITION to an object for LINQ to SQL. Each Column property reads
 * and writes its own field with no checks, and four Association properties hold the related
 * UserGroup, Rule, RuleValue and UserGroupFilter objects next to their ids. Most ids are nullable,
 * so a condition can leave any reference empty, with null rather than zero marking the missing
 * link. DeploymentState stores MetadataDeploymentState flags in the dply column.
 */
using System;
using System.Data.Linq.Mapping;
using PrireNor.BusinessEntities.Rules;

namespace PrireNor.BusinessEntities.Organization
{
    [Table(Name = "BAUSERGROUPCONDITION")]
    public class UserGroupCondition
    {
        #region Attributes
        /// <summary>
        /// The database fills this on insert because Id is marked IsDbGenerated. LINQ to SQL reads
        /// the generated key back after SubmitChanges, so a new object reads zero until then.
        /// </summary>
        private int _id;
        /// <summary>
        /// Every link id except the primary key is nullable. An unset reference is null, never
        /// zero, and callers must check HasValue before using it.
        /// </summary>
        private int? _idUserProperty;
        private int? _idRule;
        private int? _idUserPropertyKeyValue;
        private string _expression;
        private int? _idRuleValue;
        private int? _idUserGroupFilter;
        private int? _idUserGroup;
        private Guid _guid;
        private MetadataDeploymentState _deploymentState;
        private bool _enabled;
        /// <summary>
        /// The navigation objects sit in plain fields beside the ids. Setting one does not change
        /// the matching id property, and setting an id does not change the object, so callers keep
        /// each pair in step.
        /// </summary>
        private UserGroup _userGroup;
        private Rule _rule;
        private Rule _ruleValue;
        private UserGroupFilter _userGroupFilter;
        #endregion

        #region Properties
        [Column(Name = "idBAUserGroupCondition", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [Column(Name = "idUserProperty")]
        public int? IdUserProperty
        {
            get { return _idUserProperty; }
            set { _idUserProperty = value; }
        }

        [Column(Name = "idRule")]
        public int? IdRule
        {
            get { return _idRule; }
            set { _idRule = value; }
        }

        [Column(Name = "idUserPropKeyValue")]
        public int? IdUserPropertyKeyValue
        {
            get { return _idUserPropertyKeyValue; }
            set { _idUserPropertyKeyValue = value; }
        }

        [Column(Name = "ugConditionExpression")]
        public string Expression
        {
            get { return _expression; }
            set { _expression = value; }
        }

        [Column(Name = "ugConditionIdRuleValue")]
        public int? IdRuleValue
        {
            get { return _idRuleValue; }
            set { _idRuleValue = value; }
        }

        [Column(Name = "idBAUserGroupFilter")]
        public int? IdUserGroupFilter
        {
            get { return _idUserGroupFilter; }
            set { _idUserGroupFilter = value; }
        }

        [Column(Name = "idBAUserGroup")]
        public int? IdUserGroup
        {
            get { return _idUserGroup; }
            set { _idUserGroup = value; }
        }

        [Column(Name = "guidBAUserGroupCondition")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// These flags combine. A condition that exists in both development and production reads
        /// ExistsInDev | ExistsInProd, stored as 1 + 2 = 3.
        /// </summary>
        [Column(Name = "dplyBAUserGroupCondition")]
        public MetadataDeploymentState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }

        /// <summary>
        /// Enabled is a non-nullable bool, so a new object starts as false until it is set.
        /// </summary>
        [Column(Name = "ugConditionEnabled")]
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        [Association(ThisKey = "idUserGroup", OtherKey = "Id")]
        public UserGroup UserGroup
        {
            get { return _userGroup; }
            set { _userGroup = value; }
        }

        [Association(ThisKey = "idRule", OtherKey = "Id")]
        public Rule Rule
        {
            get { return _rule; }
            set { _rule = value; }
        }

        /// <summary>
        /// RuleValue is a second Rule link, separate from Rule, so one condition can point at two
        /// different rules at the same time.
        /// </summary>
        [Association(ThisKey = "idRuleValue", OtherKey = "Id")]
        public Rule RuleValue
        {
            get { return _ruleValue; }
            set { _ruleValue = value; }
        }

        [Association(ThisKey = "idUserGroupFilter", OtherKey = "Id")]
        public UserGroupFilter UserGroupFilter
        {
            get { return _userGroupFilter; }
            set { _userGroupFilter = value; }
        }

        #endregion Properties

    }
}
