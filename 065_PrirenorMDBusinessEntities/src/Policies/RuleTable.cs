/*
 * Policy item that models a rule table as a list of RuleCode entries, plus Item settings,
 * referenced Contexts, GenericColumn layout entries, and a Width and Height. Each list is created
 * empty on first read, so callers can add to it without a null check. Setting a list to null makes
 * the next read create a fresh list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Prirenor.Catalog;

namespace Prirenor.MD.BusinessEntities.Policies
{
    /// <summary>
    /// Represents the metadata of the rule table
    /// </summary>
    public class RuleTable : PolicyItem
    {
        #region Constructors

        public RuleTable() : base(Guid.Empty, string.Empty)
        {
            // Repeats the true value that the PolicyItem constructor has already set.
            DeployOnParent = true;
        }

        public RuleTable(Guid id, string name) : base(id, name)
        {
            DeployOnParent = true;
        }

        #endregion Constructors

        #region Properties

        public Item Item { get; set; }

        private List<RuleCode> _ruleCodes;
        public List<RuleCode> RuleCodes
        {
            get
            {
                if (_ruleCodes == null)
                {
                    _ruleCodes = new List<RuleCode>();
                }
                return _ruleCodes;
            }
            set { _ruleCodes = value; }
        }

        private List<Context> _contexts;
        public List<Context> Contexts
        {
            get
            {
                if (_contexts == null)
                {
                    _contexts = new List<Context>();
                }
                return _contexts;
            }
            set { _contexts = value; }
        }

        private List<GenericColumn> _columns;
        /// <summary>
        /// Uses GenericColumn rather than Column, so these columns carry only an index and a width,
        /// with no Definition or Function as in DecisionTable.
        /// </summary>
        public List<GenericColumn> Columns
        {
            get
            {
                if (_columns == null)
                {
                    _columns = new List<GenericColumn>();
                }
                return _columns;
            }
            set { _columns = value; }
        }

        /// <summary>
        /// These are stored values and are not computed from the column or rule counts.
        /// </summary>
        public int Width { get; set; }
        public int Height { get; set; }

        #endregion Properties

        /// <summary>
        /// <see cref="MetadataObject"/>
        /// </summary>
        public override Objects Type
        {
            get { return Objects.RuleTable; }
        }
    }
}
