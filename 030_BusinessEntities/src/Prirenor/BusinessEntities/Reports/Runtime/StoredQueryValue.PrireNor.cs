/*
 * Maps one row of the STOREDQUERYVALUE table to an object through LINQ to SQL attributes, tying a
 * stored query id and a render id to a value string, an optional rule id, two ordering integers
 * and an include flag. Every property only reads or writes its backing field, with no checks. No
 * association attributes are declared, so the related query and render rows are not loaded through
 * this class; they are reached only by their integer ids.
 */
#region "Imports"

using System.Data.Linq.Mapping;
using PrireNor.BusinessEntities.Forms;

#endregion "Imports"

namespace PrireNor.BusinessEntities.Reports.Runtime
{
    /// <summary>
    /// Saved query value
    /// </summary>
    [Table(Name = "STOREDQUERYVALUE")]
    public class StoredQueryValue
    {
        #region "Private fields"

        private int _idStoredQueryValue;
        private int _idStoredQuery;
        /// <summary>
        /// Read from the column named idRender, the same column name that Render uses for its
        /// primary key.
        /// </summary>
        private int _idRender;
        private string _value;
        /// <summary>
        /// Nullable, so a row without a rule keeps null here rather than 0.
        /// </summary>
        private int? _idRuleforValue;
        /// <summary>
        /// A plain int, so an object that never had this set holds 0.
        /// </summary>
        private int _outputOrder;
        private int _sortOrder;
        /// <summary>
        /// A plain bool, so an object that never had this set holds false.
        /// </summary>
        private bool _include;

        #endregion "Private fields"

        #region "Properties"

        /// <summary>
        /// Id
        /// </summary>
        [Column(Name = "idStoredQueryValue", IsDbGenerated = true, IsPrimaryKey = true)]
        public int IdStoredQueryValue
        {
            get
            {
                return this._idStoredQueryValue;
            }

            set
            {
                // The column is marked IsDbGenerated, so LINQ to SQL leaves this value out of the
                // insert and writes the database-generated key back here after the changes are
                // submitted.
                this._idStoredQueryValue = value;
            }
        }

        /// <summary>
        /// Value id
        /// </summary>
        [Column(Name = "idStoredQuery")]
        public int IdStoredQuery
        {
            get
            {
                return this._idStoredQuery;
            }

            set
            {
                this._idStoredQuery = value;
            }
        }

        /// <summary>
        /// Render id
        /// </summary>
        [Column(Name = "idRender")]
        public int IdRender
        {
            get
            {
                return this._idRender;
            }

            set
            {
                this._idRender = value;
            }
        }

        /// <summary>
        /// Value
        /// </summary>
        [Column(Name = "sqvValue")]
        public string Value
        {
            get
            {
                return this._value;
            }

            set
            {
                this._value = value;
            }
        }

        /// <summary>
        /// Rule id
        /// </summary>
        [Column(Name = "idRuleforValue")]
        public int? IdRuleforValue
        {
            get
            {
                return this._idRuleforValue;
            }

            set
            {
                this._idRuleforValue = value;
            }
        }

        /// <summary>
        /// Output order
        /// </summary>
        [Column(Name = "sqvOutputOrder")]
        public int OutputOrder
        {
            get
            {
                return this._outputOrder;
            }

            set
            {
                this._outputOrder = value;
            }
        }

        /// <summary>
        /// Sort order
        /// </summary>
        [Column(Name = "sqvSortOrder")]
        public int SortOrder
        {
            get
            {
                return this._sortOrder;
            }

            set
            {
                this._sortOrder = value;
            }
        }

        /// <summary>
        /// Include in report
        /// </summary>
        [Column(Name = "sqvInclude")]
        public bool Include
        {
            get
            {
                return this._include;
            }

            set
            {
                this._include = value;
            }
        }

        #endregion "Properties"
    }
}
