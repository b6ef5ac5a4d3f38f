/*
 * Maps one RULEFAMILY row: a named family with a Guid, deployment state and the rules whose
 * IdRuleFamily points to it. Rules is the reverse of Rule.RuleFamily and is not created on read,
 * so it stays null until assigned or loaded.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Rules
{
    [Table(Name="RULEFAMILY")]
    public class RuleFamily
    {
        private Int32 _id;
        private String _name;
        private Guid _guid;
        private MetadataDeploymentState _deploymentState;
        private List<Rule> _rules;

        public RuleFamily()
        {
        }

        #region DataMapping

        /// <summary>
        /// Database-generated key; each member rule holds this value in Rule.IdRuleFamily.
        /// </summary>
        [Column(Name = "idRuleFamily", IsPrimaryKey = true, IsDbGenerated = true)]
        public Int32 Id
        {
            get { return this._id; }
            set { this._id = value; }
        }

        [Column(Name = "ruleFamName", CanBeNull = false)]
        public String Name
        {
            get { return this._name; }
            set { this._name = value; }
        }

        [Column(Name = "guidRuleFamily")]
        public Guid Guid
        {
            get { return this._guid; }
            set { this._guid = value; }
        }

        [Column(Name = "dplyRuleFamily")]
        public MetadataDeploymentState DeploymentState
        {
            get { return this._deploymentState; }
            set { this._deploymentState = value; }
        }

        /// <summary>
        /// Matches this family's primary key against Rule.IdRuleFamily.
        /// </summary>
        [Association(OtherKey="IdRuleFamily")]
        public List<Rule> Rules
        {
            get { return this._rules; }
            set { this._rules = value; }
        }

        #endregion

    }
}
