/*
 * Provides the query-filter page that edits values for one business attribute taken from the work
 * portal data dictionary. LoadDictionaryData fills the Attributes list with entries for the
 * current application and workflow class. The selected entry, loaded lazily as dataEntry, decides
 * the data type used by the base class for parsing and for choosing controls. CreateControl builds
 * a checkbox for booleans, a date box with a calendar button for dates, or a drop-down when the
 * attribute leads to a parameter or catalog entity of at most MAXCOMBOSIZE rows. Any other type
 * gets a masked text box. GetDisplayValue turns stored values back into display text for the base
 * class's returned script.
 */
#region Imports

using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Prirenor.DA.Defs;

using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.UI.WFBase;
using PrireNor.Render.Util;
using PrireNor.WFES;
using PrireNor.WorkPortal.ValueObject;

#endregion

namespace PrireNor.UI.WFBiz.WorkPortal
{
    public class CWPQueryBusinessFilter : CWPQueryFilter
    {
        #region Constants

        /// <summary>
        /// When the related entity list has more than this many rows, CreateControl uses a plain
        /// input instead of a drop-down.
        /// </summary>
        private const int MAXCOMBOSIZE = 1000;

        #endregion

        #region Class variables

        /// <summary>
        /// Cache behind dataEntry; it stays null until a valid attribute is selected and read.
        /// </summary>
        protected WPQueryDataDictionary m_dataEntry = null;

        #endregion

        #region Properties

        /// <summary>
        /// Read from the query string or form, with -1 when absent; LoadDictionaryData compares it
        /// with each entry's workflow class.
        /// </summary>
        protected int idWfClass
        {
            get{ return this.A.ReadQFInt("idWfClass", -1); }
        }

        public WPQueryDataDictionary dataEntry
        {
            // Loads once per request and caches the entry. A later change to the selection within
            // the same request is not picked up. The selected value must parse as a Guid, or the
            // Guid constructor throws FormatException; "-1" and empty values leave the result
            // null.
            get
            {
                if(m_dataEntry == null && this.AttributesControl.SelectedValue != "-1" && this.AttributesControl.SelectedValue != string.Empty)
                {
                    m_dataEntry = (WPQueryDataDictionary)this.oBLWorkPortal.GetWPDataDictionary(new Guid(this.AttributesControl.SelectedValue));
                }
                return m_dataEntry;
            }
        }
        #endregion
        #region Constructors
        public CWPQueryBusinessFilter()
        {
        }
        #endregion
        #region Protected Methods
        /// <summary>
        /// Scans the entity list for the row whose surrogate key text equals sValue and returns its
        /// display attribute. For example, "5" matched to a row displaying "Open" gives "Open". A
        /// DBNull display value, or any exception, yields the value in brackets, e.g. "[5]", and no
        /// matching row yields an empty string.
        /// </summary>
        protected static string GetDisplayValue(string sValue, CEntity paramEntity)
        {
            string result = string.Empty;
            try
            {
                CEntity[] entityCol = paramEntity.GetEntityList();
                foreach (CEntity entity in entityCol)
                {
                    if (entity.SurrogateKeyValue.ToString().Equals(sValue))
                    {
                        object value = entity.Attributes[paramEntity.DisplayAttrib].Value;
                        if (value != System.DBNull.Value)
                        {
                            result = value.ToString();
                        }
                        else
                        {
                            result = "[" + sValue + "]";
                        }
                        break;
                    }
                }
            }
            catch
            {
                result = "[" + sValue + "]";
            }
            return result;
        }
        /// <summary>
        /// Formats by the entry's expression type: dates use the UI culture's short date pattern,
        /// money uses the currency format, and numeric types use the numeric format. Other types
        /// come back as sValue unchanged. Nothing is caught here, so a parse failure in FormatValue
        /// or Convert.ToDateTime reaches the caller.
        /// </summary>
        public static string GetDisplayValue(string sValue, WPQueryDataDictionary dataEntry, CFormatUtil formatUtil)
        {
            string result = sValue;
            EDataType dataType = dataEntry.getExpressionDataType();
            object fValue = null;
            switch (dataType)
            {
                case Prirenor.DA.Defs.EDataType.DateTimeWithOutTime:
                    fValue = formatUtil.FormatValue(sValue, dataType);
                    result = Convert.ToDateTime(fValue).ToString(formatUtil.getCurrentUICulture().DateTimeFormat.ShortDatePattern);
                    break;
                case Prirenor.DA.Defs.EDataType.Money:
                    fValue = formatUtil.FormatValue(sValue, dataType);
                    result = formatUtil.GetFormattedCurrencyValue(fValue, true);
                    break;
                case Prirenor.DA.Defs.EDataType.Int:
                case Prirenor.DA.Defs.EDataType.Float:
                case Prirenor.DA.Defs.EDataType.Numeric:
                case Prirenor.DA.Defs.EDataType.Real:
                case Prirenor.DA.Defs.EDataType.Decimal:
                    CEntity comboEntity = null;
                        // Only Int values are looked up in a related entity; the other numeric
                        // types are always formatted as numbers.
                        if (dataType == Prirenor.DA.Defs.EDataType.Int)
                        comboEntity = GetComboEntity(dataEntry);

                    if (comboEntity == null)
                    {
                        fValue = formatUtil.FormatValue(sValue, dataType);
                        result = formatUtil.GetFormattedNumericValue(fValue);
                    }
                    else
                    {
                        result = GetDisplayValue(sValue, comboEntity);
                    }
                    break;
            }
            return result;
        }
        protected override string GetDisplayValue(string sValue)
        {
            // Uses the page's currently selected entry and lazily created format helper.
            return CWPQueryBusinessFilter.GetDisplayValue(sValue, this.dataEntry, this.formatUtil);
        }
        protected void LoadDictionaryData()
        {
            // Keeps entries of the current application that are either global to it (workflow
            // class -1) or tied to the current idWfClass.
            ArrayList dictionaryAll = this.oBLWorkPortal.GetWPDataDictionary();
            bool bFound = false;
            foreach (WPQueryDataDictionary o in dictionaryAll)
            {
                if (this.idApplication == o.getIdApplication())
                {
                    if (o.getIdWfClass() == -1 || this.idWfClass == o.getIdWfClass())
                    {
                        ListItem item = new ListItem(o.getDisplayName(), o.getId().ToString());
                        this.AttributesControl.Items.Add(item);
                        bFound = true;
                    }
                }
            }
            // When nothing matches, a single placeholder item with an empty value is added; an
            // empty selection makes OnPreRender in the base class render no value controls.
            if (!bFound)
                this.AttributesControl.Items.Add(new ListItem(PrireNor.UI.WFBase.CResourceManager.RM.GetString("WPEmptyDictionary"), string.Empty));

        }
        protected override EDataType GetCurrentDataType()
        {
            // None is returned while no entry is selected, which CreateInputControl treats as
            // plain text.
            EDataType eDataType = Prirenor.DA.Defs.EDataType.None;
            if (this.dataEntry != null)
                eDataType = this.dataEntry.getExpressionDataType();
            return eDataType;
        }
        
        #endregion
        #region Private/Internals
        /// <summary>
        /// Walks the entry's dot-separated path from the application entity, and each segment must
        /// be an attribute with a related entity. For example, "Customer.Country" steps from the
        /// application entity to the entity related through Customer, then to the one related
        /// through Country. The end entity is returned only if it is a Parameter or CATALOG type
        /// not sourced from static SQL. Otherwise, or on any exception, the result is null.
        /// </summary>
        protected static CEntity GetComboEntity(WPQueryDataDictionary dataEntry)
        {
            CEntity result = null;
            try
            {
                if (dataEntry != null)
                {
                    CEntity entity = CApplicationUtils.GetApplicationEntity(dataEntry.getIdApplication());
                    string[] paths = dataEntry.getPath().Split(new char[] { '.' }); 
                    for (int i = 0; i < paths.Length; i++)
                    {
                        if (entity.Attributes.ContainsKey(paths[i]) && entity.Attributes[paths[i]].IdRelatedEntity != -1)
                        {
                            entity = entity.Attributes[paths[i]].RelatedEntity;
                        }
                        else
                        {
                            entity = null;
                            break;
                        }
                    }
                    if (entity != null)
                    {
                        if (entity.Type == Prirenor.Interfaces.Entities.EntityType.Parameter || entity.Type == Prirenor.Interfaces.Entities.EntityType.CATALOG)
                        {
                            if (entity.SourceType != PrireNor.Defs.EntitySourceType.staticSql)
                            {
                                result = entity;
                            }
                        }
                    }
                }
            }
            catch
            {
                result = null;
            }
            return result;
        }
        /// <summary>
        /// Each option's text is the display attribute and its value the surrogate key. Rows whose
        /// display value is null are skipped, and the row whose key text equals sValue is
        /// preselected.
        /// </summary>
        protected HtmlControl CreateComboControl(int iControlIndex, CEntity paramEntity, CEntity[] entityList, string sValue)
        {
            HtmlSelect result = new HtmlSelect();
            // The id follows the ControlIdN scheme, so LoadData in the base class can read the
            // posted selection by index.
            result.ID = this.GetControlName(iControlIndex);
            foreach (CEntity entity in entityList)
            {
                object o = entity.Attributes[paramEntity.DisplayAttrib].Value;
                if (o != null)
                {
                    ListItem item = new ListItem(o.ToString(), entity.SurrogateKeyValue.ToString());
                    if (sValue == entity.SurrogateKeyValue.ToString())
                        item.Selected = true;
                    result.Items.Add(item);
                }
            }
            return result;
        }
        #endregion
        #region Abstract Class Contract
        /// <summary>
        /// Controls are picked by the current type: Boolean gives a checkbox and a date gives a
        /// date box without time. Any other type gets a drop-down when GetComboEntity finds an
        /// entity with at most 1000 rows, and otherwise a masked text input.
        /// </summary>
        protected override Control CreateControl(int iControlIndex, string sValue)
        {
            EDataType dataType = this.GetCurrentDataType();
            switch (dataType)
            {
                case Prirenor.DA.Defs.EDataType.Boolean:
                    return CreateYesNoControl(iControlIndex, sValue);
                case Prirenor.DA.Defs.EDataType.DateTimeWithOutTime:
                    return CreateDateTimeControl(iControlIndex, sValue, false);

                default:
                    CEntity paramEntity = GetComboEntity(this.dataEntry);
                    CEntity[] entityList = null;
                    if (paramEntity != null)
                    {
                        entityList = paramEntity.GetEntityList();
                        // Clearing paramEntity too is what sends large lists to the text-input
                        // branch below.
                        if (entityList.Length > MAXCOMBOSIZE)
                        {
                            entityList = null;
                            paramEntity = null;
                        }
                    }

                    if (paramEntity == null)
                        return CreateInputControl(iControlIndex, sValue, dataType);
                    else
                        return CreateComboControl(iControlIndex, paramEntity, entityList, sValue);
            }
        }
        protected HtmlControl CreateYesNoControl(int iControlIndex, string sValue)
        {
            HtmlInputCheckBox chbox = new HtmlInputCheckBox();
            chbox.ID = this.GetControlName(iControlIndex);
            // Checked only for exactly "True", the text a bool true gives when the base class
            // turns stored values back into strings.
            chbox.Checked = (sValue == "True") ? true : false;
            return chbox;
        }
        protected Control CreateDateTimeControl(int iControlIndex, string sValue, bool bHour)
        {
            // A non-empty value is parsed with Convert.ToDateTime under the thread culture and
            // redisplayed in the UI culture's short date pattern; a value that cannot be parsed
            // throws here.
            string sDate = !CFormatUtil.IsEmpty(sValue) ? Convert.ToDateTime(sValue).ToString(this.formatUtil.getCurrentUICulture().DateTimeFormat.ShortDatePattern) : "";
            
            string sControlName = GetControlName(iControlIndex);
            PlaceHolder ph = new PlaceHolder();
            HtmlInputText textBox = new HtmlInputText();
            textBox.Attributes.Add("CLASS", "mask");
            textBox.Attributes.Add("preset", "shortdate");
            textBox.Value = sDate;
            textBox.Attributes.Add("name", sControlName);
            textBox.ID = sControlName;
            ph.Controls.Add(textBox);

            HtmlAnchor ha = new HtmlAnchor();
            ha.Attributes.Add("class", "so-BtnLink");
            // For index 2 the button calls showCalendar('Form1','ControlId2','BTN_date2',false,
            // event). The hour flag is written as lowercase "true" or "false" so it reads as a
            // JavaScript boolean.
            ha.Attributes.Add("onclick", "showCalendar('Form1','" + sControlName + "','BTN_date" + iControlIndex.ToString() + "'," + bHour.ToString().ToLower() + ", event);return false;");
            ha.HRef = "javascript:void(0);";
            HtmlImage hi = new HtmlImage();
            hi.Height = 16;
            hi.Src = "../../img/tools/cal.gif";
            hi.Width = 16;
            hi.Align = "absMiddle";
            hi.Border = 0;
            hi.ID = "BTN_date" + iControlIndex.ToString();
            hi.Attributes.Add("name", "BTN_date" + iControlIndex.ToString());
            ha.Controls.Add(hi);			
            ph.Controls.Add(ha);
            return ph;
        }
        protected override bool IsMultiValue(string sVariable)
        {
            // An empty selection or a Boolean attribute allows a single value only, which hides
            // the add-value button in LoadData.
            if (sVariable == string.Empty || this.GetCurrentDataType() == EDataType.Boolean)
                return false;
            return true;
        }
        #endregion
    }
}
