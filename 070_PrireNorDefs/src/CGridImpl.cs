/*
 * Defines serializable data carriers for a data grid, with no logic beyond storage. CGridColumn
 * ties a column ID, internal name and display name to a DataColumn, along with alignment, type,
 * checkbox and ordering settings. CFieldRenderHookArgs and CFilterHookArgs derive from EventArgs
 * and bundle a CGridColumn with its DataColumn, a row and a free user parameter. The render
 * arguments add a settable bFieldRendered flag and a row class name. The filter arguments add a
 * value, an operation, a data type and a related attribute. CPercentageColumnArgs and
 * CStringDataColumnArgs are small pairs of public fields.
 */
using System;
using System.Collections;
using PrireNor.Commons;
using Prirenor.DA.Defs;
using System.Data;
using Prirenor.MD.Services;
using Prirenor.BusinessEntities;
using Prirenor.Settings;
using System.Web;
using Prirenor.Metadata;
using Prirenor.Trace;

namespace PrireNor.Defs
{
    /// <summary>
    /// The ID, both names, the DataColumn, UserData and vertical alignment are fixed once the
    /// constructor runs; only ColumnAlign, ShowCheckBox, AllowOrdering, GridColumnType and DataType
    /// can change later.
    /// </summary>
    [Serializable]
    public class CGridColumn
    {
        private int m_ID;
        private string m_sColumnName;
        private string m_sColumnDisplayName;
        private DataColumn m_dcData;
        private object m_oUserData;
        private bool m_bShowCheckBox;
        /// <summary>
        /// Both alignments stay Default unless an overload that takes them is used.
        /// </summary>
        private EGridColumnAlign m_gridColumnAlign = EGridColumnAlign.Default;
        private EGridColumnVAlign m_gridColumnVAlign = EGridColumnVAlign.Default;
        /// <summary>
        /// No constructor sets this, so it holds the enum's zero value until GridColumnType is
        /// assigned.
        /// </summary>
        private EGridColumnType m_oGridColumnType;
        /// <summary>
        /// Ordering is on by default and no constructor takes it; turning it off needs the
        /// AllowOrdering setter.
        /// </summary>
        private bool m_bAllowOrdering = true;
        /// <summary>
        /// Only the eight-argument overload or the DataType setter fills this; otherwise it keeps
        /// the enum's zero value.
        /// </summary>
        private EDataType m_DataType;

        /// <summary>
        /// Each overload adds one argument to the previous one and assigns every field itself
        /// instead of chaining, so a field added to the class has to be set in each overload that
        /// should accept it.
        /// </summary>
        public CGridColumn(int ID, string sColumnName, string sColumnDisplayName, DataColumn GridDataColumn)
        {
            m_ID = ID;
            m_sColumnName = sColumnName;
            m_sColumnDisplayName = sColumnDisplayName;
            m_dcData = GridDataColumn;
        }
        /// <summary>
        /// Passing UserData is the only difference from the four-argument form, which leaves it
        /// null.
        /// </summary>
        public CGridColumn(int ID, string sColumnName, string sColumnDisplayName, DataColumn GridDataColumn, object oUserData)
        {
            m_ID = ID;
            m_sColumnName = sColumnName;
            m_sColumnDisplayName = sColumnDisplayName;
            m_dcData = GridDataColumn;
            m_oUserData = oUserData;
        }
        public CGridColumn(int ID, string sColumnName, string sColumnDisplayName, DataColumn GridDataColumn, object oUserData, EGridColumnAlign gridColumnAlign)
        {
            m_ID = ID;
            m_sColumnName = sColumnName;
            m_sColumnDisplayName = sColumnDisplayName;
            m_dcData = GridDataColumn;
            m_oUserData = oUserData;
            m_gridColumnAlign = gridColumnAlign;
        }
        public CGridColumn(int ID, string sColumnName, string sColumnDisplayName, DataColumn GridDataColumn, object oUserData, EGridColumnAlign gridColumnAlign, EGridColumnVAlign gridColumnVAlign)
        {
            m_ID = ID;
            m_sColumnName = sColumnName;
            m_sColumnDisplayName = sColumnDisplayName;
            m_dcData = GridDataColumn;
            m_oUserData = oUserData;
            m_gridColumnAlign = gridColumnAlign;
            m_gridColumnVAlign = gridColumnVAlign;
        }
        public CGridColumn(int ID, string sColumnName, string sColumnDisplayName, DataColumn GridDataColumn, object oUserData, EGridColumnAlign gridColumnAlign, EGridColumnVAlign gridColumnVAlign, EDataType gridColumnDataType)
        {
            m_ID = ID;
            m_sColumnName = sColumnName;
            m_sColumnDisplayName = sColumnDisplayName;
            m_dcData = GridDataColumn;
            m_oUserData = oUserData;
            m_gridColumnAlign = gridColumnAlign;
            m_gridColumnVAlign = gridColumnVAlign;
            this.m_DataType = gridColumnDataType;
        }
        public int ID
        {
            get { return m_ID; }
        }
        public string ColumnName
        {
            get { return m_sColumnName; }
        }
        public string ColumnDisplayName
        {
            get { return m_sColumnDisplayName; }
        }
        public DataColumn GridDataColumn
        {
            get { return m_dcData; }
        }
        /// <summary>
        /// Typed as object, so readers must cast it to the type the creator stored; it can be null.
        /// </summary>
        public object UserData
        {
            get { return m_oUserData; }
        }
        public EGridColumnAlign ColumnAlign
        {
            get { return m_gridColumnAlign; }
            set { m_gridColumnAlign = value; }
        }
        public EGridColumnVAlign ColumnVAlign
        {
            get { return m_gridColumnVAlign; }
        }
        public bool ShowCheckBox
        {
            get { return m_bShowCheckBox; }
            set { m_bShowCheckBox = value; }
        }
        public bool AllowOrdering
        {
            get { return m_bAllowOrdering; }
            set { m_bAllowOrdering = value; }
        }
        public EGridColumnType GridColumnType
        {
            get { return m_oGridColumnType; }
            set { m_oGridColumnType = value; }
        }
        public EDataType DataType
        {
            get { return m_DataType; }
            set { m_DataType = value; }
        }
    }

    /// <summary>
    /// Every property is settable and starts null or false, except sGridRowClassName, which starts
    /// empty so it can be read or appended to without a null check.
    /// </summary>
    [Serializable]
    public class CFieldRenderHookArgs : EventArgs
    {
        private DataSet m_dsData;
        private DataColumn m_dcData;
        /// <summary>
        /// The row is held both as a DataRowView here and as a DataRow in drowData; these are
        /// separate fields and nothing here keeps them pointing at the same row.
        /// </summary>
        private DataRowView m_drData;
        private CGridColumn m_GridColumn;
        private bool m_bFieldRendered;
        private object m_oUserParam;
        private string m_sGridRowClassName = "";
        private DataRow m_drowData;

        public CFieldRenderHookArgs()
        {

        }
        public DataSet dsData
        {
            get { return m_dsData; }
            set { m_dsData = value; }
        }
        public DataColumn dcData
        {
            get { return m_dcData; }
            set { m_dcData = value; }
        }
        public DataRowView drData
        {
            get { return m_drData; }
            set { m_drData = value; }
        }
        public CGridColumn GridColumn
        {
            get { return m_GridColumn; }
            set { m_GridColumn = value; }
        }
        public bool bFieldRendered
        {
            get { return m_bFieldRendered; }
            set { m_bFieldRendered = value; }
        }
        public object oUserParam
        {
            get { return m_oUserParam; }
            set { m_oUserParam = value; }
        }
        public string sGridRowClassName
        {
            get { return m_sGridRowClassName; }
            set { m_sGridRowClassName = value; }
        }
        public DataRow drowData
        {
            get { return m_drowData; }
            set { m_drowData = value; }
        }
    }

    /// <summary>
    /// Public fields with no checks: iTopValue can be any int, including zero or negative, and
    /// sColumnName may be null.
    /// </summary>
    [Serializable]
    public class CPercentageColumnArgs
    {
        public int iTopValue;
        public string sColumnName;

        public CPercentageColumnArgs(int iTopValue, string sColumnName)
        {
            this.iTopValue = iTopValue;
            this.sColumnName = sColumnName;
        }
    }

    /// <summary>
    /// Keeps the ArrayList reference it is given, so later changes to that list show through
    /// oColumnsData; the list is untyped, so items need casting.
    /// </summary>
    [Serializable]
    public class CStringDataColumnArgs
    {
        public string sStringData;
        public ArrayList oColumnsData;

        public CStringDataColumnArgs(string sStringData, ArrayList oColumnsData)
        {
            this.sStringData = sStringData;
            this.oColumnsData = oColumnsData;
        }
    }
    /// <summary>
    /// The value, operation, data type and related attribute are all typed as object and start
    /// null, so a consumer must cast each one and handle the unset case.
    /// </summary>
    [Serializable]
    public class CFilterHookArgs : EventArgs
    {
        private DataColumn m_dcData;
        private DataRowView m_drData;
        private CGridColumn m_GridColumn;
        private object m_oUserParam;
        private object m_oValue;
        private object m_oFilterOperation;
        private object m_oDataType;
        private object m_oRelatedAttrib;

        public CFilterHookArgs()
        {
        }
        public DataColumn dcData
        {
            get { return m_dcData; }
            set { m_dcData = value; }
        }
        public DataRowView drData
        {
            get { return m_drData; }
            set { m_drData = value; }
        }
        public CGridColumn GridColumn
        {
            get { return m_GridColumn; }
            set { m_GridColumn = value; }
        }
        public object oUserParam
        {
            get { return m_oUserParam; }
            set { m_oUserParam = value; }
        }
        public object oValue
        {
            get { return m_oValue; }
            set { m_oValue = value; }
        }
        public object oFilterOperation
        {
            get { return m_oFilterOperation; }
            set { m_oFilterOperation = value; }
        }
        public object oDataType
        {
            get { return m_oDataType; }
            set { m_oDataType = value; }
        }
        public object oRelatedAttrib
        {
            get { return m_oRelatedAttrib; }
            set { m_oRelatedAttrib = value; }
        }
    }
}
