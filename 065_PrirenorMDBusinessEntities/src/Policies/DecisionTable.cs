/*
 * Policy item that models a decision table as Columns and Rows of Cells, plus Item settings,
 * documentation and the Contexts it uses. Each list is created on first read, so callers can add
 * to it without a null check, and setting null makes the next read create a fresh list. Width and
 * Height are stored ints and are not derived from the column or row counts.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Prirenor.Catalog;

namespace Prirenor.MD.BusinessEntities.Policies
{
    /// <summary>
    /// Represents the metadata of the decision table
    /// </summary>
    public class DecisionTable : PolicyItem
    {
        #region Constructors

        /// <summary>
        /// Neither constructor sets DeployOnParent here, but the PolicyItem constructor has already
        /// set it to true.
        /// </summary>
        public DecisionTable() : base(Guid.Empty, string.Empty)
        {
        }

        public DecisionTable(Guid id, string name) : base(id, name)
        {
        }

        #endregion Constructors

        #region Properties

        public Item Item { get; set; }

        /// <summary>
        /// This is not marked XmlIgnore, unlike in PolicyRule and Precondition, so the
        /// documentation is serialized with the table.
        /// </summary>
        public PolicyDocumentation PolicyDocumentation { get; set; }

        private List<Column> _columns;
        public List<Column> Columns
        {
            get
            {
                if (_columns == null)
                {
                    _columns = new List<Column>();
                }
                return _columns;
            }
            set { _columns = value; }
        }

        private List<Row> _rows;
        public List<Row> Rows
        {
            get
            {
                if (_rows == null)
                {
                    _rows = new List<Row>();
                }
                return _rows;
            }
            set { _rows = value; }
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

        /// <summary>
        /// These are set independently, so they can differ from Columns.Count and Rows.Count.
        /// </summary>
        public int Width { get; set; }
        public int Height { get; set; }

        #endregion Properties

        // <summary>
        /// <see cref="MetadataObject"/>
        /// </summary>
        public override Objects Type
        {
            get { return Objects.DecisionTable; }
        }
    }
}
