/*
 * Maps one multi-instance property row: a sequential flag, a loop cardinality held as an XPath, an
 * integer or a type, ordering values, a required target XPath, and the group entries LINQ to SQL
 * loads from rows whose IdMultiInstanceProperty matches Id. GroupByAttributesList is the only
 * source for two unmapped views: GroupByAttributesXPath joins the group XPaths in GroupOrder, and
 * GroupByAttributes indexes the groups by XPath. Both views are rebuilt on every read, so they
 * follow the current list.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.Data.Linq;
using Prirenor.Persistence.Mapping;

namespace Prirenor.BusinessEntities.Processes
{
    [Table(Name = "BAMULTIINSTANCEPROPERTY")]
    public class MultiInstanceProperty
    {
        #region private variables

        int _id;
        bool? _sequential;
        string _loopCardinalityXPath;
        int? _loopCardinalityInt;
        MultInstanceCardinalityType? _loopCardinalityType;
        Nullable<int> _orderByAttrib;
        Nullable<int> _orderDirection;
        Nullable<bool> _canClearPrevious;
        string _targetXPath;
        Guid _guidMultiInstanceProperty;
        int _dplyMultiInstanceProperty;
        /// <summary>
        /// Overwritten on each read of GroupByAttributesXPath, so a value set through that property
        /// is not the one returned later.
        /// </summary>
        string _groupByAttributesXPathString;
        /// <summary>
        /// Replaced with a new dictionary on each read of GroupByAttributes; this initial instance
        /// is never returned.
        /// </summary>
        Dictionary<String, MultiInstanceGroup> _groupByAttributesDictionary = new Dictionary<String, MultiInstanceGroup>();
        /// <summary>
        /// Starts empty, so both derived views give empty results on a new object until the list is
        /// filled or replaced.
        /// </summary>
        List<MultiInstanceGroup> _groupByAttributesList = new List<MultiInstanceGroup>();


        #endregion

        #region properties

        [Column(Name = "idMultiInstanceProperty", IsDbGenerated = true, IsPrimaryKey=true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [Column(Name = "sequential")]
        public bool? IsSequential
        {
            get { return _sequential; }
            set { _sequential = value; }
        }

        [Column(Name = "loopCardinalityXPath")]
        public string LoopCardinalityXPath
        {
            get { return _loopCardinalityXPath; }
            set { _loopCardinalityXPath = value; }

        }

        [Column(Name = "loopCardinalityInt")]
        public int? LoopCardinalityInt
        {
            get { return _loopCardinalityInt; }
            set { _loopCardinalityInt = value; }

        }

        [Column(Name = "loopCardinalityType")]
        public MultInstanceCardinalityType? LoopCardinalityType
        {
            get { return _loopCardinalityType; }
            set { _loopCardinalityType = value; }

        }

        [Column(Name = "orderByAttrib")]
        public Nullable<int> OrderByAttrib
        {
            get { return _orderByAttrib; }
            set { _orderByAttrib = value; }

        }

        [Column(Name = "orderDirection")]
        public Nullable<int> OrderDirection
        {
            get { return _orderDirection; }
            set { _orderDirection = value; }

        }

        [Column(Name = "canClearPrevious")]
        public Nullable<bool> CanClearPrevious
        {
            get { return _canClearPrevious; }
            set { _canClearPrevious = value; }
        }

        [Column(Name = "targetXPath", CanBeNull = false)]
        public string TargetXPath
        {
            get { return _targetXPath; }
            set { _targetXPath = value; }
        }

        /// <summary>
        /// Gets or sets the Guid of the MultiInstanceProperty
        /// </summary>
        [Column(Name = "guidMultiInstanceProperty")]
        public Guid Guid
        {
            get { return _guidMultiInstanceProperty; }
            set { _guidMultiInstanceProperty = value; }
        }

        /// <summary>
        /// Has no Column attribute, so it is not persisted; its value comes from
        /// GroupByAttributesList.
        /// </summary>
        public String GroupByAttributesXPath
        {
            get
            {
                //sort the multiInstance group values before returning the XPath string
                SortedList<int, MultiInstanceGroup> mGroupByAttributesList = new SortedList<int, MultiInstanceGroup>();
                _groupByAttributesXPathString = "";

                foreach (var mig in _groupByAttributesList)
                { 
                    mGroupByAttributesList.Add(mig.GroupOrder, mig);
                }

                // Appends each XPath plus a comma in ascending GroupOrder; for example, groups
                // with order 2 "@b" and order 1 "@a" give "@a,@b," at this point.
                foreach(var mig in mGroupByAttributesList.Values)
                {
                    _groupByAttributesXPathString = _groupByAttributesXPathString + mig.Xpath + ",";
                }

                // Drops the last comma, giving "@a,@b"; with no groups the string stays empty, and
                // the guard keeps Remove from being called with index -1.
                if (_groupByAttributesXPathString.Length > 0)
                    _groupByAttributesXPathString = _groupByAttributesXPathString.Remove(_groupByAttributesXPathString.Length - 1, 1);

                return _groupByAttributesXPathString;
            }

            // Stores the value, but the getter rebuilds the string from the list before returning
            // it.
            set { _groupByAttributesXPathString = value; }

        }

        [Column(Name = "dplyMultiInstanceProperty")]
        public int DplyMIP
        {
            get { return _dplyMultiInstanceProperty; }
            set { _dplyMultiInstanceProperty = value; }
        }

        /// <summary>
        /// Builds a fresh index of the groups by XPath from GroupByAttributesList on each read;
        /// changes to the returned dictionary do not change the list.
        /// </summary>
        public Dictionary<String, MultiInstanceGroup> GroupByAttributes
        {
            get {

                _groupByAttributesDictionary = new Dictionary<String, MultiInstanceGroup>();

                foreach (var mig in _groupByAttributesList)
                { 
                    // Dictionary.Add throws ArgumentException when two groups have the same Xpath
                    // and ArgumentNullException when an Xpath is null.
                    _groupByAttributesDictionary.Add(mig.Xpath, mig);
                }

                return _groupByAttributesDictionary; 
            }
        }

        /// <summary>
        /// Holds the MultiInstanceGroup rows whose IdMultiInstanceProperty equals this Id. If it is
        /// set to null, both derived properties throw when read, because they loop over this list
        /// without a check.
        /// </summary>
        [Association(OtherKey = "IdMultiInstanceProperty")]
        public List<MultiInstanceGroup> GroupByAttributesList
        {
            get
            {
                return _groupByAttributesList;
            }
            set
            {
                _groupByAttributesList = value;
            }

        }

        #endregion


    }
}
