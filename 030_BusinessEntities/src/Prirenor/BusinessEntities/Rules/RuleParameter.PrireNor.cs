/*
 * Maps one RULEPARAM row: a named, typed parameter that belongs to a rule through IdRule, with its
 * description, position, Guid and deployment state. Rule.Parameters gathers these rows by IdRule,
 * and the Rule property here is the reference back to the owner.
 */
using System;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Rules
{
    [Table(Name="RULEPARAM")]
    public class RuleParameter
    {
        private Int32 _id;
        private Int32 _idRule;
        private String _name;
        private String _description;
        private RuleDataType _parameterType;
        private Guid _guid;
        private MetadataDeploymentState _deploymentState;
        private Int32 _ordinal;
        private Rule _rule;

        public RuleParameter()
        {
        }

        #region DataMapping

        /// <summary>
        /// Generated by the database on insert.
        /// </summary>
        [Column(Name = "idRuleParam", IsPrimaryKey = true, IsDbGenerated = true)]
        public Int32 Id
        {
            get { return this._id; }
            set { this._id = value; }
        }

        /// <summary>
        /// Key of the owning rule; Rule.Parameters selects parameters by this value.
        /// </summary>
        [Column(Name = "idRule")]
        public Int32 IdRule
        {
            get {return this._idRule;}
            set {this._idRule = value;}
        }


        /// <summary>
        /// Declared not nullable, as on the other rule tables.
        /// </summary>
        [Column(Name = "rpName", CanBeNull = false)]
        public String Name
        {
            get { return this._name; }
            set { this._name = value; }
        }


        [Column(Name = "rpDescription")]
        public String Description
        {
            get { return this._description; }
            set { this._description = value; }
        }

        /// <summary>
        /// Not nullable, so every parameter has a type, while Rule.ReturnType may be null.
        /// </summary>
        [Column(Name = "idParamType")]
        public RuleDataType ParameterType
        {
            get { return this._parameterType; }
            set { this._parameterType = value; }
        }

        [Column(Name = "guidRuleParam")]
        public Guid Guid
        {
            get { return this._guid; }
            set { this._guid = value; }
        }

        [Column(Name = "dplyRuleParam")]
        public MetadataDeploymentState DeploymentState
        {
            get { return this._deploymentState; }
            set { this._deploymentState = value; }
        }

        /// <summary>
        /// Stored position of the parameter. Nothing in these classes sorts Rule.Parameters by it,
        /// so order by Ordinal explicitly when position matters.
        /// </summary>
        [Column(Name = "rpOrdinal")]
        public Int32 Ordinal
        {
            get { return this._ordinal; }
            set { this._ordinal = value; }
        }

        [Association(ThisKey="IdRule", OtherKey="Id")]
        public Rule Rule
        {
            get { return this._rule; }
            set { this._rule = value; }
        }

        #endregion
    }
}
