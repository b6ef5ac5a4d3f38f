/*
 * Maps one RULECLASS row through LINQ to SQL attributes: a named class with a Guid and deployment
 * state, which rules point to through Rule.IdRuleClass and Rule.RuleClass.
 */
namespace PrireNor.BusinessEntities.Rules
{
    using System;
    using System.Collections.Generic;
    using System.Data.Linq.Mapping;

    [Table(Name = "RULECLASS")]
    public class RuleClass
    {
        private Int32 _id;
        private String _name;
        private Guid _guid;
        private MetadataDeploymentState _deploymentState;
        private List<Rule> _rules;

        public RuleClass()
        {
            throw new Exception("Please refactor this class before use it!");
        }

        #region DataMapping

        /// <summary>
        /// Database-generated key, the value that Rule.IdRuleClass holds.
        /// </summary>
        [Column(Name = "idRuleClass", IsPrimaryKey = true, IsDbGenerated = true)]
        public Int32 Id
        {
            get { return this._id; }
            set { this._id = value; }
        }

        /// <summary>
        /// Declared not nullable.
        /// </summary>
        [Column(Name = "ruleClsName", CanBeNull = false)]
        public String Name
        {
            get { return this._name; }
            set { this._name = value; }
        }

        /// <summary>
        /// Named GuidRuleClass, where the sibling classes use Guid.
        /// </summary>
        [Column(Name = "guidRuleClass")]
        public Guid GuidRuleClass
        {
            get { return this._guid; }
            set { this._guid = value; }
        }

        [Column(Name = "dplyRuleClass")]
        public MetadataDeploymentState DeploymentState
        {
            get { return this._deploymentState; }
            set { this._deploymentState = value; }
        }

        [Association(OtherKey="RuleClass")]
        public List<Rule> Rules
        {
            get { return this._rules; }
            set { this._rules = value; }
        }

        #endregion
    }
}
