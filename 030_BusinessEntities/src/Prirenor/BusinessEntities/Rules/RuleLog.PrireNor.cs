/*
 * Maps one RULELOG row: a dated record that names a rule by id, name and version. It has no
 * association to Rule, so the name and version are stored in the row itself rather than reached
 * through a link.
 */
namespace PrireNor.BusinessEntities.Rules
{
    using System;
    using System.Data.Linq.Mapping;

    [Table(Name = "RULELOG")]
    public class RuleLog
    {
        private Int32 _id;
        private Int32 _idRule;
        private String _ruleName;
        private String _ruleVersion;
        private DateTime _date;

        public RuleLog()
        {
        }

        #region DataMapping

        /// <summary>
        /// Generated by the database on insert.
        /// </summary>
        [Column(Name = "idRuleLog", IsPrimaryKey = true, IsDbGenerated = true)]
        public Int32 Id
        {
            get { return this._id; }
            set { this._id = value; }
        }

        [Column(Name = "idRule")]
        public Int32 IdRule
        {
            get { return this._idRule; }
            set { this._idRule = value; }
        }

        /// <summary>
        /// Name and version are both declared not nullable; the version is text, matching
        /// Rule.Version.
        /// </summary>
        [Column(Name = "ruleName", CanBeNull = false)]
        public String RuleName
        {
            get { return this._ruleName; }
            set { this._ruleName = value; }
        }

        [Column(Name = "ruleVersion", CanBeNull = false)]
        public String RuleVersion
        {
            get { return this._ruleVersion; }
            set { this._ruleVersion = value; }
        }

        /// <summary>
        /// A non-nullable DateTime, so an unset value is DateTime.MinValue.
        /// </summary>
        [Column(Name = "ruleDate")]
        public DateTime Date
        {
            get { return this._date; }
            set { this._date = value; }
        }

        #endregion
    }
}
