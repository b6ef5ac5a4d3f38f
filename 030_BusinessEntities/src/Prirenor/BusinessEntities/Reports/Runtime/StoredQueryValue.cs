/*
 * Maps one row of STOREDQUERYVALUE for LINQ to SQL: each property wraps a private field and
 * carries a Column attribute naming its database column, so queries fill the fields and submitted
 * changes write them back.
 */
using System;
using System.Xml.Serialization;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Reports.Runtime
{
    [Table(Name = "STOREDQUERYVALUE")] 
    public class StoredQueryValue
    {
        private int _idStoredQueryValue;

        private int _idStoredQuery;

        private int _idRender;

        private string _value;

        private Nullable<int> _idRuleforValue;

        private int _outputOrder;

        private int _sortOrder;

        private bool _include;
        
        /// <summary>
        /// The database generates this key, so LINQ to SQL leaves it out of the insert and writes
        /// the new value back here afterwards; a value set before the insert is not stored.
        /// </summary>
        [Column(Name = "idStoredQueryValue", IsDbGenerated = true, IsPrimaryKey = true)]
        public int IdStoredQueryValue
        {
            get
            {
                return _idStoredQueryValue;
            }
            set
            {
                _idStoredQueryValue = value;
            }
        }

        /// <summary>
        /// IsDbGenerated = false, here and on the columns below, means the value the caller sets is
        /// the one inserted.
        /// </summary>
        [Column(Name = "idStoredQuery", IsDbGenerated = false)]
        public int IdStoredQuery
        {
            get
            {
                return _idStoredQuery;
            }
            set
            {
                _idStoredQuery = value;
            }
        }

        [Column(Name = "idRender", IsDbGenerated = false)]
        public int IdRender
        {
            get
            {
                return _idRender;
            }
            set
            {
                _idRender = value;
            }
        }


        /// <summary>
        /// Maps to sqvValue; a null string is stored as a database NULL.
        /// </summary>
        [Column(Name = "sqvValue", IsDbGenerated = false)]
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }


        /// <summary>
        /// Nullable, so a row with no rule keeps IdRuleforValue as null rather than 0.
        /// </summary>
        [Column(Name = "idRuleforValue", IsDbGenerated = false)]
        public Nullable<int> IdRuleforValue
        {
            get
            {
                return _idRuleforValue;
            }
            set
            {
                _idRuleforValue = value;
            }
        }


        /// <summary>
        /// OutputOrder and SortOrder are separate int columns, and both stay 0 on a new object
        /// until they are set.
        /// </summary>
        [Column(Name = "sqvOutputOrder", IsDbGenerated = false)]
        public int OutputOrder
        {
            get
            {
                return _outputOrder;
            }
            set
            {
                _outputOrder = value;
            }
        }

        
        [Column(Name = "sqvSortOrder", IsDbGenerated = false)]
        public int SortOrder
        {
            get
            {
                return _sortOrder;
            }
            set
            {
                _sortOrder = value;
            }
        }
        
        /// <summary>
        /// Defaults to false on a new object, so a row inserted without setting it stores false.
        /// </summary>
        [Column(Name = "sqvInclude", IsDbGenerated = false)]
        public bool Include
        {
            get
            {
                return _include;
            }
            set
            {
                _include = value;
            }
        }
    }
}
