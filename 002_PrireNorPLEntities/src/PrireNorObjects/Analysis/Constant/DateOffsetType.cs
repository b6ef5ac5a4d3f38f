/*
 * Defines two closed sets of fixed values, DateOffsetType and ReportSet. In each, a class with a
 * private constructor is instantiated only by its own static readonly fields. Every instance pairs
 * an integer Id, a name string spelled like its field and a value from a matching definition type.
 * Attributes tag each class as constant table content, and its Id and name properties with column
 * names. A value can be reached through its static field, or by Id through a Constants dictionary
 * that is built on first read and lists each instance by hand.
 */
using System;


using PrireNor.Commons;
using PrireNor.Commons.Collections;
using PrireNor.Commons.Exceptions;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Analysis.Constant
{
    /// <summary>
    /// Because the constructor is private, the eleven static fields below are the only instances
    /// outside code can obtain. Each passes its Id, a name spelled like the field, and the
    /// DateOffsetTypeDefinition member of the same name.
    /// </summary>
    [Table("GrDate_Offset_Type"
        , TableContentType.Constant)]
    public class DateOffsetType
    {
        //Predefined date offset type constants
        public static readonly DateOffsetType Days = new DateOffsetType(1, "Days"
                , DateOffsetTypeDefinition.Days);
        /// <summary>
        /// Ids run from 1 for Days to 11 for NONE in declaration order, with no gaps or repeats, so
        /// every key added in Constants is distinct.
        /// </summary>
        public static readonly DateOffsetType Weeks = new DateOffsetType(2, "Weeks"
                , DateOffsetTypeDefinition.Weeks);
        public static readonly DateOffsetType Months = new DateOffsetType(3, "Months"
                , DateOffsetTypeDefinition.Months);
        public static readonly DateOffsetType Quarters = new DateOffsetType(4, "Quarters"
                , DateOffsetTypeDefinition.Quarters);
        public static readonly DateOffsetType Years = new DateOffsetType(5, "Years"
                , DateOffsetTypeDefinition.Years);
        public static readonly DateOffsetType Rounded_Weeks = new DateOffsetType(6, "Rounded_Weeks"
                , DateOffsetTypeDefinition.Rounded_Weeks);
        public static readonly DateOffsetType Rounded_Months = new DateOffsetType(7, "Rounded_Months"
                , DateOffsetTypeDefinition.Rounded_Months);
        public static readonly DateOffsetType Rounded_Quarters = new DateOffsetType(8, "Rounded_Quarters"
                , DateOffsetTypeDefinition.Rounded_Quarters);
        public static readonly DateOffsetType Rounded_Years = new DateOffsetType(9, "Rounded_Years"
                , DateOffsetTypeDefinition.Rounded_Years);
        /// <summary>
        /// ALL and NONE sit in the same set with Ids 10 and 11; nothing in this class handles them
        /// differently from the offset units.
        /// </summary>
        public static readonly DateOffsetType ALL = new DateOffsetType(10, "ALL"
                , DateOffsetTypeDefinition.ALL);
        public static readonly DateOffsetType NONE = new DateOffsetType(11, "NONE"
                , DateOffsetTypeDefinition.NONE);

        //Collection of predefined constants
        private static CDictionary<int, DateOffsetType> _constants;
        /// <summary>
        /// Built once and cached in _constants, so every later read returns the same dictionary. It
        /// is keyed by Id, so the entry under key 3 is Months and the entry under key 11 is NONE.
        /// </summary>
        public static CDictionary<int, DateOffsetType> Constants
        {
            get
            {
                // This read of a static field triggers the static field initializers, so all
                // eleven instances already exist and none of the Add calls below passes null.
                if (_constants == null)
                {
                    _constants = new CDictionary<int, DateOffsetType>();

                    // A constant declared above but left out of this list still works through its
                    // field but cannot be found by Id.
                    _constants.Add(DateOffsetType.Days.Id, DateOffsetType.Days);
                    _constants.Add(DateOffsetType.Weeks.Id, DateOffsetType.Weeks);
                    _constants.Add(DateOffsetType.Months.Id, DateOffsetType.Months);
                    _constants.Add(DateOffsetType.Quarters.Id, DateOffsetType.Quarters);
                    _constants.Add(DateOffsetType.Years.Id, DateOffsetType.Years);
                    _constants.Add(DateOffsetType.Rounded_Weeks.Id, DateOffsetType.Rounded_Weeks);
                    _constants.Add(DateOffsetType.Rounded_Months.Id, DateOffsetType.Rounded_Months);
                    _constants.Add(DateOffsetType.Rounded_Quarters.Id, DateOffsetType.Rounded_Quarters);
                    _constants.Add(DateOffsetType.Rounded_Years.Id, DateOffsetType.Rounded_Years);
                    _constants.Add(DateOffsetType.ALL.Id, DateOffsetType.ALL);
                    _constants.Add(DateOffsetType.NONE.Id, DateOffsetType.NONE);
                }

                return _constants;
            }
        }


        /// <summary>
        /// Written only by the constructor and exposed through a getter with no setter, so an
        /// instance's Id never changes; the same holds for _rtName and _type.
        /// </summary>
        private int _id;
        #region Column: idDateOffsetType
        [Column("idDateOffsetType", CanBeNull = false)]
        public int Id
        {
            get
            {
                return _id;
            }
        }
        #endregion
        
        //------------------------------------
        #region Column: rtName
        private string _rtName;
        [Column("rtName", CanBeNull = false)]
        public string RtName
        {
            get
            {
                return _rtName;
            }
        }
        #endregion
        
        //------------------------------------
        #region Column: type
        private DateOffsetTypeDefinition _type;
        /// <summary>
        /// Carries no Column attribute, unlike Id and RtName; it returns the
        /// DateOffsetTypeDefinition passed to the constructor.
        /// </summary>
        public DateOffsetTypeDefinition Type
        {
            get
            {
                return _type;
            }
        }
        #endregion
       
        //Private constructor
        private DateOffsetType(int idDateOffsetType, string rtName
                            , DateOffsetTypeDefinition type)
        {
            // Stores the arguments unchanged, e.g. Months receives 3, "Months" and
            // DateOffsetTypeDefinition.Months.
            this._id = idDateOffsetType;
            this._rtName = rtName;
            this._type = type;
        }

    }//end DateOffsetType


    /// <summary>
    /// Follows the same pattern as DateOffsetType: a private constructor, five static instances
    /// with Ids 1 to 5, a Constants dictionary keyed by Id, and a constant-table tag.
    /// </summary>
    [Table("GrReportSet"
        , TableContentType.Constant)]
    public class ReportSet
    {
        //Predefined report set constants
        public static readonly ReportSet Process_BAM = new ReportSet(1, "Process_BAM"
                , ReportSetDefinition.Process_BAM);
        public static readonly ReportSet Task_BAM = new ReportSet(2, "Task_BAM"
                , ReportSetDefinition.Task_BAM);
        public static readonly ReportSet Process_Analytics = new ReportSet(3, "Process_Analytics"
                , ReportSetDefinition.Process_Analytics);
        public static readonly ReportSet Task_Analytics = new ReportSet(4, "Task_Analytics"
                , ReportSetDefinition.Task_Analytics);
        public static readonly ReportSet Phase_Analytics = new ReportSet(5, "Phase_Analytics"
                , ReportSetDefinition.Phase_Analytics);

        //Collection of predefined constants
        private static CDictionary<int, ReportSet> _constants;
        /// <summary>
        /// Filled on first read and then reused; its five Add calls must match the static fields
        /// above, e.g. key 5 maps to Phase_Analytics.
        /// </summary>
        public static CDictionary<int, ReportSet> Constants
        {
            get
            {
                if (_constants == null)
                {
                    _constants = new CDictionary<int, ReportSet>();

                    _constants.Add(ReportSet.Process_BAM.Id, ReportSet.Process_BAM);
                    _constants.Add(ReportSet.Task_BAM.Id, ReportSet.Task_BAM);
                    _constants.Add(ReportSet.Process_Analytics.Id, ReportSet.Process_Analytics);
                    _constants.Add(ReportSet.Task_Analytics.Id, ReportSet.Task_Analytics);
                    _constants.Add(ReportSet.Phase_Analytics.Id, ReportSet.Phase_Analytics);
                }

                return _constants;
            }
        }


        private int _id;
        #region Column: idReportSet
        [Column("idReportSet", CanBeNull = false)]
        public int Id
        {
            get
            {
                return _id;
            }
        }
        #endregion

        //------------------------------------
        #region Column: rsName
        private string _rsName;
        /// <summary>
        /// RsName holds the same text as the field name, e.g. "Task_BAM" for Id 2.
        /// </summary>
        [Column("rsName", CanBeNull = false)]
        public string RsName
        {
            get
            {
                return _rsName;
            }
        }
        #endregion

        //------------------------------------
        #region Column: type
        private ReportSetDefinition _type;
        /// <summary>
        /// Not tagged as a column; returns the ReportSetDefinition given to the constructor, which
        /// nothing else in the class changes.
        /// </summary>
        public ReportSetDefinition Type
        {
            get
            {
                return _type;
            }
        }
        #endregion

        //Private constructor
        private ReportSet(int idReportSet, string rsName
                            , ReportSetDefinition type)
        {
            this._id = idReportSet;
            this._rsName = rsName;
            this._type = type;
        }
    }//end ReportSet
}
