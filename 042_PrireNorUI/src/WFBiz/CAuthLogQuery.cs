/*
 * Lets a user filter the authentication log by domain, user name, event type, event subtype and a
 * date range, and shows the matches in a DataGrid. On the first load the domain and event combos
 * are filled. DrawCalendars and WriteValidation emit the date pickers and a client-side check,
 * both keyed on the authLogFromDate and authLogToDate names that GetAuthQueryResult reads back. A
 * search runs QueryAuthLog, which fetches every match in one call and binds a DataTable. A page
 * change asks AuthenticationService for just the requested page, and GetEventTypeName and
 * GetEventSubtypeName turn stored numeric event values into localized text.
 */
using PrireNor.Defs.Organization;
using PrireNor.UI.WFBase;
using Prirenor.Interfaces.AuthLog;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.UI.WebControls;

namespace PrireNor.UI.WFBiz
{
    /// <summary>
    /// Summary description for CAuthLogQuery.
    /// </summary>
    public class CAuthLogQuery : CSite
    {
        protected System.Web.UI.WebControls.DataGrid dgAuthLogQueryResult;
        protected System.Web.UI.WebControls.Label lblNotFound;
        /// <summary>
        /// FillDomainsCombo puts an empty-valued placeholder first, so the default choice reaches
        /// the query as an empty Domain.
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList cbDomain;
        protected System.Web.UI.WebControls.TextBox txtUserName;
        protected System.Web.UI.WebControls.DropDownList cbAuthEventType;
        protected System.Web.UI.WebControls.DropDownList cbAuthEventSubType;
        protected System.Web.UI.WebControls.Button btnSearch;

        #region Methods

        #region Query Auth Log

        private void QueryAuthLog()
        {            
            // Page 0 with a page size of int.MaxValue asks the service for all matching rows, so
            // the whole result arrives in one call.
            PaginationInfo paginationInfo = new PaginationInfo()
            {
                CurrentPage = 0,
                PageSize = int.MaxValue
            };

            var authLngInfo = GetAuthQueryResult(paginationInfo);

            // dt.Rows.Add below fills values by position, so the order of these columns must match
            // the order of its arguments.
            DataTable dt = new DataTable();
            dt.Columns.Add("Domain", typeof(string));
            dt.Columns.Add("Username", typeof(string));
            dt.Columns.Add("Ip Address", typeof(string));
            dt.Columns.Add("Event Type", typeof(string));
            dt.Columns.Add("Event SubType", typeof(string));

            authLngInfo.ForEach(info =>
            {
                dt.Rows.Add(info.Domain, info.UserName, info.IpAddress, info.AuthLogEventType, info.AuthLogEventSubType);
            });

            if (dt.Rows.Count > 0)
            {
                // A new search goes back to the first page, so it never opens on a page index left
                // over from an earlier, possibly longer, result.
                dgAuthLogQueryResult.CurrentPageIndex = 0;
                dgAuthLogQueryResult.DataSource = dt;
                dgAuthLogQueryResult.DataBind();
                dgAuthLogQueryResult.Visible= true;
                lblNotFound.Visible = false;
            }
            else
            {
                // With no rows, the grid is hidden and the not-found label is shown instead;
                // Page_Load has already set that label's text.
                dgAuthLogQueryResult.Visible = false;
                lblNotFound.Visible = true;
            }
        }

        /// <summary>
        /// Gets the query result.
        /// </summary>
        /// <param name="paginationInfo">The pagination info.</param>
        private List<AuthLogInfo> GetAuthQueryResult(PaginationInfo paginationInfo)
        {
            //Get parameters
            string domain = cbDomain.SelectedValue;
            string userName = txtUserName.Text;
            // The date strings are read under the same field names that DrawCalendars gives the
            // two calendars.
            string dtFrom = A.ReadQFString("authLogFromDate");
            string dtTo = A.ReadQFString("authLogToDate");

            // SelectedValue holds the member's numeric value as text, because the combos are
            // filled that way, and Enum.Parse accepts numeric strings: "2" maps to the member
            // whose value is 2.
            AuthenticationLogEventType eventType = (AuthenticationLogEventType)Enum.Parse(typeof(AuthenticationLogEventType), cbAuthEventType.SelectedValue);
            AuthenticationLogEventSubType eventSubType = (AuthenticationLogEventSubType)Enum.Parse(typeof(AuthenticationLogEventSubType), cbAuthEventSubType.SelectedValue);

            // An empty date falls back to DateTime.Now. The text is parsed with CurrentUICulture,
            // so it must follow that culture's date format, and with NoCurrentDateDefault a
            // time-only entry gets the date 1 January of year 1 rather than today.
            DateTime initialDate = (dtFrom.Length > 0) ? DateTime.Parse(dtFrom, CurrentUICulture, DateTimeStyles.NoCurrentDateDefault) : DateTime.Now;
            DateTime finalDate = (dtTo.Length > 0) ? DateTime.Parse(dtTo, CurrentUICulture, DateTimeStyles.NoCurrentDateDefault) : DateTime.Now;

            var paremeters = new AuthLogParameters()
            {
                Domain = domain,
                UserName = userName,
                DtTo = finalDate,
                DtFrom = initialDate,
                EventType = eventType,
                EventSubType = eventSubType
            };

            return AuthenticationService.GetAuthLogQueryResult(paremeters, paginationInfo);
        }

        #endregion

        #region Events

        private void Page_Load(object sender, System.EventArgs e)
        {
            lblNotFound.Text = HttpUtility.HtmlEncode(CResourceManager.RM.GetString("CAuthLogQuery_RecordsNotFound"));
            lblNotFound.Visible = false;

            // Columns 0 to 5 must exist in the page markup, or these indexers throw.
            if (dgAuthLogQueryResult != null)
            {
                dgAuthLogQueryResult.Columns[0].HeaderText = HttpUtility.HtmlEncode(CResourceManager.RM.GetString("AuthLogQuery_LogDate"));
                dgAuthLogQueryResult.Columns[1].HeaderText = HttpUtility.HtmlEncode(CResourceManager.RM.GetString("AuthLogQuery_Domain"));
                dgAuthLogQueryResult.Columns[2].HeaderText = HttpUtility.HtmlEncode(CResourceManager.RM.GetString("AuthLogQuery_Username"));
                dgAuthLogQueryResult.Columns[3].HeaderText = HttpUtility.HtmlEncode(CResourceManager.RM.GetString("AuthLogQuery_Ip"));
                dgAuthLogQueryResult.Columns[4].HeaderText = HttpUtility.HtmlEncode(CResourceManager.RM.GetString("AuthLogQuery_EventType"));
                dgAuthLogQueryResult.Columns[5].HeaderText = HttpUtility.HtmlEncode(CResourceManager.RM.GetString("AuthLogQuery_EventSubType"));
                //set no autogenerate columns, because we specify how to generate the columns in aspx page
                dgAuthLogQueryResult.AutoGenerateColumns = false;
                // The handler is attached here on every request; page changes are raised after
                // Load, so it is in place before the grid fires them.
                dgAuthLogQueryResult.PageIndexChanged += new DataGridPageChangedEventHandler(this.dgAuthLogQueryResult_PageIndexChanged);
            }

            btnSearch.Text = CResourceManager.RM.GetString("AuthLogQuery_Search");

            // The combos are filled only on the first request and are carried across post backs by
            // view state. Filling them on a post back would append every item again and reset the
            // chosen event types to index 0.
            if (!IsPostBack)
            {
                FillDomainsCombo();
                FillEventTypesCombo();
                FillEventSubtypesCombo();
            }
        }

        /// <summary>
        /// Only the new page is requested, sized by the grid's PageSize, and the returned list is
        /// bound directly. For example, PageSize 10 and NewPageIndex 2 ask the service for
        /// CurrentPage 2 with 10 rows.
        /// </summary>
        private void dgAuthLogQueryResult_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            //Set current page
            dgAuthLogQueryResult.CurrentPageIndex = e.NewPageIndex;

            PaginationInfo paginationInfo = new PaginationInfo()
            {
                CurrentPage = e.NewPageIndex,
                PageSize = dgAuthLogQueryResult.PageSize
            };

            dgAuthLogQueryResult.DataSource = GetAuthQueryResult(paginationInfo);
            dgAuthLogQueryResult.DataBind();
        }

        private void btnSearch_Click(object sender, System.EventArgs e)
        {
            QueryAuthLog();
        }

        #endregion

        #region Query Params Methods

        public void FillDomainsCombo()
        {
            // The user manager is disposed as soon as the domain list has been read.
            ArrayList domains = ((IBasicUserManager)oUserManager).getAvailableDomains();
            ((IDisposable)oUserManager).Dispose();

            // This placeholder's empty value is what the client script tests against '' to decide
            // that no domain was chosen.
            this.cbDomain.Items.Add(new ListItem("---------------------", string.Empty));

            int iCount = domains.Count;
            for (int i = 0; i < iCount; i++)
            {
                this.cbDomain.Items.Add(new ListItem(domains[i].ToString(), domains[i].ToString()));
            }
        }

        public void FillEventTypesCombo()
        {
            // Each item shows the resource text AuthEventType_ plus the member name, and its value
            // is the member's numeric value as text, the form GetAuthQueryResult parses back.
            Array arrNames = Enum.GetNames(typeof(AuthenticationLogEventType));

            int iCount = arrNames.Length;

            for(int i = 0; i < iCount; i++)
            {
                int eventTypeId = (int)Enum.Parse(typeof(AuthenticationLogEventType), arrNames.GetValue(i).ToString());
                string eventTypeName = CResourceManager.RM.GetString("AuthEventType_" + arrNames.GetValue(i).ToString());
                
                cbAuthEventType.Items.Add(new ListItem(eventTypeName, eventTypeId.ToString()));
            }

            // The first member is preselected; the client script treats the value '0' as no
            // choice.
            this.cbAuthEventType.SelectedIndex = 0;
        }

        public void FillEventSubtypesCombo()
        {
            // This works like the event type combo, but uses the resource prefix
            // AuthEventSubtype_.
            Array arrNames = Enum.GetNames(typeof(AuthenticationLogEventSubType));

            int iCount = arrNames.Length;

            for (int i = 0; i < iCount; i++)
            {
                int eventTypeId = (int)Enum.Parse(typeof(AuthenticationLogEventSubType), arrNames.GetValue(i).ToString());
                string eventTypeName = CResourceManager.RM.GetString("AuthEventSubtype_" + arrNames.GetValue(i).ToString());

                cbAuthEventSubType.Items.Add(new ListItem(eventTypeName, eventTypeId.ToString()));
            }

            this.cbAuthEventSubType.SelectedIndex = 0;
        }
                
        /// <summary>
        /// Empty input gives an empty string. Otherwise the number indexes the name array directly,
        /// so 2 picks the third name; this matches the member only where values run 0, 1, 2 in
        /// order, and a value past the end throws.
        /// </summary>
        public string GetEventTypeName(Object oValue)
        {
            if (!IsEmpty(oValue))
            {
                int intValue = Convert.ToInt32(oValue);
                Array arrNames = Enum.GetNames(typeof(AuthenticationLogEventType));

                return CResourceManager.RM.GetString("AuthEventType_" + arrNames.GetValue(intValue).ToString());
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// This uses the same index lookup as GetEventTypeName, over the subtype names with the
        /// AuthEventSubtype_ prefix.
        /// </summary>
        public string GetEventSubtypeName(Object oValue)
        {
            if (!IsEmpty(oValue))
            {
                int intValue = Convert.ToInt32(oValue);
                Array arrNames = Enum.GetNames(typeof(AuthenticationLogEventSubType));

                return CResourceManager.RM.GetString("AuthEventSubtype_" + arrNames.GetValue(intValue).ToString());
            }
            else
            {
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Each calendar is named authLogFromDate or authLogToDate and starts with the value
        /// A.ReadQFString returns for that name.
        /// </summary>
        public void DrawCalendars()
        {
            H.W("<tr>");
            PrireNor.Render.Util.CCalendar.dCal(CResourceManager.RM.GetString("AuthLogQuery_FromDate"), "authLogFromDate", A.ReadQFString("authLogFromDate", ""), true, this);
            H.W("");

            H.W("<tr>");
            PrireNor.Render.Util.CCalendar.dCal(CResourceManager.RM.GetString("AuthLogQuery_ToDate"), "authLogToDate", A.ReadQFString("authLogToDate", ""), true, this);
            H.W("");
        }

        /// <summary>
        /// The script replaces btnSearch's click handler and cancels the click with a localized
        /// alert unless at least one filter is set; the two event combos count as set only when
        /// their value is not '0'.
        /// </summary>
        public void WriteValidation()
        {
            string msg = @"
			<script language='javascript'>
				function onSearch()	{
					var bFilled = false;
					if (document.all.cbDomain.value != '') {
						bFilled = true;
					} else 	if (document.all.txtUserName.value != '') {
						bFilled = true;
					} else if (document.all.cbAuthEventType.value != '0') {
						bFilled = true;
					} else if (document.all.cbAuthEventSubType.value != '0') {
						bFilled = true;
					} else if (document.all.authLogFromDate.value != '') {
						bFilled = true;
					} else if (document.all.authLogToDate.value != '') {
						bFilled = true;
					}

					if (!bFilled) {
						alert('<AuthLogQuery_ValidationMessage>');
						return false;
					}
				}
				document.all.btnSearch.onclick=onSearch;
			</script>
			";

            // The placeholder token is swapped for the localized validation text before the script
            // is written.
            msg = msg.Replace("<AuthLogQuery_ValidationMessage>", CResourceManager.RM.GetString("AuthLogQuery_ValidationMessage"));

            H.W(msg);
        }

        #endregion

        #endregion

        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent runs first, so the click and load handlers are attached before
            // base initialization.
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        virtual protected void InitializeComponent()
        {
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
