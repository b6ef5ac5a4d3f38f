/*
 * Describes one repository parameter as a LINQ to SQL entity: each property maps to a column of
 * BAECMREPPARAMETER, so a DataContext can read and write rows as instances.
 */
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.ECM
{    
    [Table(Name = "BAECMREPPARAMETER")]
    public class ECMRepositoryParameter
    {	
		
        #region Fields ...

        private int _id;
        private string _paramName;
        private string _defaultValue;
        private bool _paramRequired;

        #endregion

        #region Properties ...

        /// <summary>
        /// As the primary key, Id is what LINQ to SQL uses to identify and track each row.
        /// </summary>
        [Column(Name = "idBARepParameter", IsPrimaryKey = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }
		
        /// <summary>
        /// CanBeNull = false marks the column as non-nullable for LINQ to SQL; the setter itself
        /// does not check for null.
        /// </summary>
        [Column(Name = "paramName", CanBeNull = false)]
        public string ParamName
        {
            get { return _paramName; }
            set { _paramName = value; }
        }

        [Column(Name = "defaultValue")]
        public string DefaultValue
        {
            get { return _defaultValue; }
            set { _defaultValue = value; }
        }

        [Column(Name = "paramRequired")]
        public bool ParamRequired
        {
            get { return _paramRequired; }
            set { _paramRequired = value; }
        }		

        #endregion

        #region Constructors ...

        public ECMRepositoryParameter()
        {}

        #endregion

    }
}
