/*
 * Serves an admin page for the alarms of one workflow task. It shows the task's path, a grid of
 * its alarms, an editor for one alarm and a grid of that alarm's recipients. Page_Load works out
 * the mode from the query string and the hidden action field. BindData then fills the option
 * lists, applies add, edit or delete mode, and redraws the task header and the alarm grid. Button
 * and radio-list handlers run after Load, so each one repeats the refresh its change needs. The
 * hidden action and alarm-id fields carry the mode and the edited alarm between postbacks, and
 * every data call goes through oBLAlarm, with failures shown in one of three spans and written to
 * the event log.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PrireNor.UI.WFBase;

namespace PrireNor.UI.WFBiz{
	/// <summary>
	///	Page for managing the alarms of a task
	/// </summary>
	public class CAlarmTaskAdmin : CSite {

		/// <summary>
		///	Linked generic spans
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlGenericControl SpanEditorMessages;
		protected System.Web.UI.HtmlControls.HtmlGenericControl SpanListMessages;
		protected System.Web.UI.HtmlControls.HtmlGenericControl SpanRecipientMessages;
		protected System.Web.UI.HtmlControls.HtmlGenericControl SpanTaskDisplayName;

		/// <summary>
		///	Linked hidden fields
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputHidden HtmlInputHiddenAction;
		/// <summary>
		/// With HtmlInputHiddenAction above, this keeps page state across postbacks: the action is
		/// "add" or "edit", and this field holds the id of the alarm being edited. When the id is
		/// empty, EditionMode loads the form fields from the database.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputHidden HtmlInputHiddenIdAlarm;

		/// <summary>
		///	Linked tables
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlTable TableAlarmsForTask;
		protected System.Web.UI.HtmlControls.HtmlTable TableRecipients;

		/// <summary>
		///	Linked HTML Buttons
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputButton HtmlInputButtonNewAlarm;

		/// <summary>
		///	Linked buttons
		/// </summary>
		protected System.Web.UI.WebControls.Button BtnAddRecipient;
		protected System.Web.UI.WebControls.Button BtnDeleteRecipients;
		protected System.Web.UI.WebControls.Button BtnEditAlarms;
		protected System.Web.UI.WebControls.Button BtnEnableDisableAlarms;
		protected System.Web.UI.HtmlControls.HtmlInputButton HtmlInputButtonBackToBrowser;

		/// <summary>
		///	Linked input controls
		/// </summary>
		protected System.Web.UI.WebControls.CheckBox CheckBoxToCurrentAssignee;
		protected System.Web.UI.WebControls.DropDownList DropDownListRecipients;
		protected System.Web.UI.WebControls.DropDownList DropDownListRecurTime;
		protected System.Web.UI.WebControls.RadioButtonList RadioButtonListLapseMode;
		protected System.Web.UI.WebControls.RadioButtonList RadioButtonListRecurMode;
		protected System.Web.UI.WebControls.RadioButtonList RadioButtonListAlarmType;
		protected System.Web.UI.WebControls.TextBox TextBoxAlarmTime;
		protected System.Web.UI.WebControls.TextBox TextBoxRecurTime;

		/// <summary>
		///	Task data
		/// </summary>
		private string	sTaskId;
		private string	sTaskDisplayName;

		/// <summary>
		///	Alarm Data
		/// </summary>
		private string	sAlarmId;
		/// <summary>
		/// The mode for this request is "edit", "delete", or any other value, which means add.
		/// Page_Load decides it and BindData acts on it.
		/// </summary>
		private string	sAction;

		/// <summary>
		///	Constructor for class CAlarmTaskAdmin
		/// </summary>
		public CAlarmTaskAdmin() : base()
		{
			m_bIsAdminPage = true;
		}

		/// <summary>
		///	Page load event
		/// </summary>
		protected virtual void Page_Load(object sender, System.EventArgs e)
		{
			// Inits data
			this.sTaskId = A.ReadQFString("pIdTask");
			this.sAlarmId = A.ReadQFString("pIdAlarm");
			// The hidden field wins when the query string has no action, or when a postback
			// carries a non-empty hidden value; otherwise the query value is used. Example: a GET
			// with action=edit yields "edit", while a later postback whose hidden field holds
			// "add" yields "add" even though the posted URL still says edit.
			this.sAction = (A.ReadQFString("action")==string.Empty || (Page.IsPostBack && HtmlInputHiddenAction.Value != string.Empty))? HtmlInputHiddenAction.Value: A.ReadQFString("action");

			//Initialize controls text, depending upon de usage context, this page should show
			//different elements on screen.
			if(!Page.IsPostBack)
			{
				//Localize the controls ToSendToCurrentAssignee
				this.CheckBoxToCurrentAssignee.Text = HttpUtility.HtmlEncode(CResourceManager.RM.GetString("SendToCurrentAssignee"));
				// Both recipient buttons start disabled. EditionMode later enables the add button,
				// and UpdateRecipientsList enables delete only when the alarm has recipients.
				this.BtnAddRecipient.Enabled = false;
				this.BtnDeleteRecipients.Enabled = false;
			}
			
			TableAlarmsForTask.CellPadding = 2;
			TableAlarmsForTask.CellSpacing = 2;
			TableRecipients.CellPadding = 2;
			TableRecipients.CellSpacing = 2;
			
			// Updates data
			BindData();
		}

		/// <summary>
		///	Binds data in the grids
		/// </summary>
		protected virtual void BindData()
		{
			// Messages are cleared at the start of every bind, since a span's InnerHtml is kept in
			// view state and would otherwise show the previous request's text again.
			WriteMessage(SpanListMessages, "");
			WriteMessage(SpanEditorMessages, "");
			
			// Bind static tables data, but only once
			if (RadioButtonListLapseMode.SelectedIndex == -1)
			{
				// A radio list reports -1 until the user picks an item, so its items are rebuilt,
				// after clearing, on each request until then. A DropDownList reports -1 only while
				// it has no items, so the two dropdowns are filled once and then kept in view
				// state.
				CreateLapseModeList();
			}
			if (RadioButtonListRecurMode.SelectedIndex == -1)
			{
				CreateRecurModeList();
			}
			if (DropDownListRecurTime.SelectedIndex == -1)
			{
				CreateTimeIntervalLists();
			}
			if (DropDownListRecipients.SelectedIndex == -1)
			{
				CreateBossLevelList();
			}
			
			// Read actual mode
			if (sAction==null)
			{
				sAction = HtmlInputHiddenAction.Value;
			}
			
			// Does magical things according to edition mode
			if (sAction != null)
			{
				// Edit loads or keeps the editor and recipients. Delete removes the alarm and
				// leaves the form in add state. Any other value, including empty, means add.
				if (sAction.Equals("edit"))
				{
					EditionMode();
				}
				else if (sAction.Equals("delete"))
				{
					DeleteAlarm();
					// This is set after DeleteAlarm so the next postback from this page is treated
					// as add instead of repeating the delete named in the URL.
					this.HtmlInputHiddenAction.Value = "add";
				}
				else
				{
					AdditionMode();
				}
			}
			
			// Updates the data
			UpdateTaskData();
			UpdateTaskAlarmsList();
			
			// When alarms are enabled the label offers DisableAlarms, otherwise EnableAlarms.
			// AlarmsEnabled rethrows its errors, so a failure here is not caught by this page.
			this.BtnEnableDisableAlarms.Text = AlarmsEnabled()? CResourceManager.RM.GetString("DisableAlarms"): CResourceManager.RM.GetString("EnableAlarms");
		}
	
		/// <summary>
		///	Init page controls
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			// Handlers, including the Load handler, are attached before base.OnInit so they are in
			// place before the page raises Load and the postback control events.
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///	Initializes the component
		/// </summary>
		protected virtual void InitializeComponent()
		{
			this.BtnAddRecipient.Click += new System.EventHandler(this.BtnAddRecipient_Click);
			this.BtnDeleteRecipients.Click += new System.EventHandler(this.BtnDeleteRecipients_Click);
			this.BtnEditAlarms.Click += new System.EventHandler(this.BtnEditAlarms_Click);
			this.BtnEnableDisableAlarms.Click += new System.EventHandler(this.BtnEnableDisableAlarms_Click);
			
			// Special radiobuttons events
			this.RadioButtonListLapseMode.SelectedIndexChanged += new System.EventHandler(this.RadioButtonListLapseMode_SelectedIndexChanged);
			this.RadioButtonListRecurMode.SelectedIndexChanged += new System.EventHandler(this.RadioButtonListRecurMode_SelectedIndexChanged);
			
			this.Load += new System.EventHandler(this.Page_Load);
		}
		
		/// <summary>
		///	Updates the task data fields
		/// </summary>
		protected virtual void UpdateTaskData()
		{
			try
			{
				// Read task Id
				this.sTaskId = A.ReadQFString("pIdTask");
				// The id is read again from the request, so the header uses pIdTask even when edit
				// mode has replaced sTaskId from the alarm row. An empty or non-numeric id throws
				// and ends in the catch.
				int iTaskId = Convert.ToInt32(this.sTaskId);
				
				// Call task data
				DataTable tableTasks = this.oBLAlarm.UpdateTaskData(iTaskId);
				// No row means no such task; throwing sends it to the catch below, which shows the
				// NoTaskFoundForId message.
				if (tableTasks.Rows.Count <= 0)
				{
					throw new ApplicationException(string.Format(CResourceManager.RM.GetString("NoTaskFoundForId"),this.sTaskId));
				}

				// Build Task Information String using Resouces
				string localTskDisplayName = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<global::PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(Defs.eMetadataType.TASK,"tskDisplayName", iTaskId, tableTasks.Rows[0]["tskDisplayName"].ToString());
				string localAppDisplayName =      Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<global::PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(Defs.eMetadataType.APPLICATION,"appDisplayName",Convert.ToInt32(tableTasks.Rows[0]["idApplication"]), tableTasks.Rows[0]["appDisplayName"].ToString());
				string localWfClsDisplayName =    Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<global::PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(Defs.eMetadataType.WFCLASS,"wfClsDisplayName", Convert.ToInt32(tableTasks.Rows[0]["idWfClass"]),tableTasks.Rows[0]["wfClsDisplayName"].ToString());

				// Example: application "Sales", class "Orders", version 3 and task "Approve" give
				// "Sales > Orders > 3 > Approve", which is HTML-encoded before it goes into the
				// span.
				this.sTaskDisplayName = localAppDisplayName + " > " + localWfClsDisplayName + " > " + tableTasks.Rows[0]["wfVersion"] + " > " + localTskDisplayName;
                
				//Assign information to its container
				SpanTaskDisplayName.InnerHtml = HttpUtility.HtmlEncode(this.sTaskDisplayName);
			}
			catch (Exception err)
			{
				// The id is encoded here because WriteErrorMessage puts the message into InnerHtml
				// without encoding it.
				WriteErrorMessage(SpanListMessages, string.Format(CResourceManager.RM.GetString("NoTaskFoundForId"), HttpUtility.HtmlEncode(this.sTaskId)), err.Source);
				Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<global::Prirenor.UtilCommon.Logger.EventLogCore.IEventLogService>.Service.WriteErrorInEventLog(err.Message);
			}
		}
		
		/// <summary>
		///	Updates the task alarms list
		/// </summary>
		protected virtual void UpdateTaskAlarmsList()
		{
			try
			{
				// ClearTable keeps the header row, so the table must already contain one.
				ClearTable(TableAlarmsForTask);
				
				//Get Task alarms
				DataTable tableAlarms=this.oBLAlarm.UpdateTaskAlarmsList(Convert.ToInt32(this.sTaskId));
				bool bIsOdd=true;

				if (tableAlarms.Rows.Count <= 0)
				{
					// With no alarms the whole table, header included, is hidden.
					TableAlarmsForTask.Visible=false;
				}
				else
				{

				
					TableAlarmsForTask.Visible=true;
					foreach (DataRow row in tableAlarms.Rows)
					{
						// Createa a new row
						System.Web.UI.HtmlControls.HtmlTableRow tableRow=new System.Web.UI.HtmlControls.HtmlTableRow();
						// The alarm open in the editor gets the gridfooter class. Other rows
						// alternate gridline1 and gridline2 by bIsOdd, which still flips for the
						// highlighted row.
						if (this.HtmlInputHiddenAction.Value.Equals("edit") && this.HtmlInputHiddenIdAlarm.Value.Equals(row["idAlarm"].ToString()))
						{
							tableRow.Attributes.Add("class", "gridfooter");
						}
						else
						{
							tableRow.Attributes.Add("class", bIsOdd? "gridline1":"gridline2");
						}

						System.Web.UI.HtmlControls.HtmlTableCell tableCell;
						// The loop starts at column 1 because column 0 holds the alarm id, which
						// is not shown as a cell but is used for the edit and delete links below.
						for (int i=1; i< tableAlarms.Columns.Count ; i++)
						{
							// Create a new cell
							tableCell=new System.Web.UI.HtmlControls.HtmlTableCell();
							
							// Make special formating for checkbox columns
							object value = row[i];
							// Boolean columns become the localized AlarmYes or AlarmNo text,
							// whatever their index.
							if (value.GetType().Equals(System.Type.GetType("System.Boolean")))
							{
								tableCell.InnerHtml = Convert.ToBoolean(value)
									? HttpUtility.HtmlEncode(CResourceManager.RM.GetString("AlarmYes"))
									: HttpUtility.HtmlEncode(CResourceManager.RM.GetString("AlarmNo"));
							}
							else if (i == 1 || i == 3)
							{
								// Columns 1 and 3 hold text that becomes a resource key once
								// spaces are removed, so "A B" looks up "AB".
								tableCell.InnerHtml = HttpUtility.HtmlEncode(CResourceManager.RM.GetString(row[i].ToString().Replace(" ", "")));
							}
							else if (i == 5)
							{
								// Column 5 holds a schedule type id, shown by its localized name.
								// An id with no case in GetScheduleTypeName shows as empty.
								tableCell.InnerHtml = HttpUtility.HtmlEncode(this.GetScheduleTypeName(row[i]));
							}
							else
							{
								// No specific formatting
								tableCell.InnerHtml = HttpUtility.HtmlEncode(value.ToString());
							}
							// Add the cell
							tableRow.Cells.Add(tableCell);
						}
						
						// Add the edit button
						tableCell=new System.Web.UI.HtmlControls.HtmlTableCell();
						// The edit button reloads this page with action=edit and the row's alarm
						// id, which BindData sends to EditionMode. The task id is URL-escaped for
						// the query string.
						tableCell.InnerHtml = H.WPButtonCode("button","btnEditAlarm",HttpUtility.HtmlEncode(CResourceManager.RM.GetString("BtnEditAlarm")),HttpUtility.HtmlEncode(CResourceManager.RM.GetString("BtnEditAlarm")),"sbbtn","onclick=\"location.href='AlarmsTaskEditor.aspx?action=edit&pIdTask=" + Uri.EscapeDataString(sTaskId) + "&pIdAlarm=" + HttpUtility.HtmlEncode(row[0].ToString()) + "'\"");
						tableRow.Cells.Add(tableCell);

						// Add delete button
						tableCell=new System.Web.UI.HtmlControls.HtmlTableCell();
						// This is the same link with action=delete, which BindData sends to
						// DeleteAlarm on that GET request.
						tableCell.InnerHtml = H.WPButtonCode("button","btnDel",HttpUtility.HtmlEncode(CResourceManager.RM.GetString("BtnDeleteAlarm")),HttpUtility.HtmlEncode(CResourceManager.RM.GetString("BtnDeleteAlarm")),"sbbtn","onclick=\"location.href='AlarmsTaskEditor.aspx?action=delete&pIdTask=" + Uri.EscapeDataString(sTaskId) + "&pIdAlarm=" + HttpUtility.HtmlEncode(row[0].ToString()) + "'\"");
						tableRow.Cells.Add(tableCell);

						// Add row to the grid
						this.TableAlarmsForTask.Rows.Add(tableRow);
						
						// Switch row format
						bIsOdd=!bIsOdd;
					}
				}
			}
			catch (Exception err)
			{
				WriteErrorMessage(this.SpanListMessages, CResourceManager.RM.GetString("CantLoadAlarmInfo"), err.Source);
				Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<global::Prirenor.UtilCommon.Logger.EventLogCore.IEventLogService>.Service.WriteErrorInEventLog(err.Message);
			}
		}
		
		/// <summary>
		///	Creates the Lapse Mode List  <see cref="RadioButtonList"/>
		/// </summary>
		protected virtual void CreateLapseModeList()
		{
			// The rows returned depend on CWorkflowManager.ExtendedDurationEnabled. The list is
			// cleared before filling, so rebuilding it on a later request does not duplicate
			// items.
			try
			{
				// Call lists data
				DataTable tableLapseMode = this.oBLAlarm.CreateLapseModeList(PrireNor.WFES.CWorkflowManager.ExtendedDurationEnabled);
				
				// Init radio
				RadioButtonListLapseMode.Items.Clear();
				foreach (DataRow row in tableLapseMode.Rows)
				{
					// The item text is the localized lmName, with spaces removed to form the key.
					// The value is idLapseMode, which EnableTextBoxAlarmTime and the save calls
					// read back as an integer.
					RadioButtonListLapseMode.Items.Add(new ListItem(CResourceManager.RM.GetString(row["lmName"].ToString().Replace(" ", "")), row["idLapseMode"].ToString()));
				}
			}
			catch (Exception err)
			{
				WriteErrorMessage(SpanEditorMessages, CResourceManager.RM.GetString("CantLoadAlarmInfo"), err.Source);
				Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<global::Prirenor.UtilCommon.Logger.EventLogCore.IEventLogService>.Service.WriteErrorInEventLog(err.Message);
			}
		}
		
		/// <summary>
		///	Creates the Recur Mode List  <see cref="RadioButtonList"/>
		/// </summary>
		protected virtual void CreateRecurModeList()
		{
			try
			{
				DataTable tableRecurModes=this.oBLAlarm.CreateRecurModeList();
				// The list is cleared first for the same reason as the lapse list: BindData
				// rebuilds it on each request until a mode is chosen.
				RadioButtonListRecurMode.Items.Clear();
				foreach (DataRow row in tableRecurModes.Rows)
				{
					// The values are idAlarmRecurMode. EnableTextBoxRecurTime treats value 1 as
					// the mode that takes a recurrence, and AddAlarm and EditAlarm treat value "2"
					// specially.
					this.RadioButtonListRecurMode.Items.Add(new ListItem(CResourceManager.RM.GetString(row["armName"].ToString().Replace(" ", "")),row["idAlarmRecurMode"].ToString()));
				}
			}
			catch (Exception err)
			{
				WriteErrorMessage(SpanEditorMessages, CResourceManager.RM.GetString("CantLoadAlarmInfo"), err.Source);
				Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<global::Prirenor.UtilCommon.Logger.EventLogCore.IEventLogService>.Service.WriteErrorInEventLog(err.Message);
			}
		}
		/// <summary>
		///	Creates the time interval list and adds it to the <see cref="DropDownList"/>
		/// </summary>
		protected virtual void CreateTimeIntervalLists()
		{
			try
			{
				// Call list data
				DataTable tableTimeIntervals = this.oBLAlarm.CreateTimeIntervalLists();

				// Insert in the list
				foreach (DataRow row in tableTimeIntervals.Rows)
				{
					// There is no Clear here, so this relies on BindData calling it only while the
					// dropdown is empty. Each item shows the schedule type's localized name, with
					// idSchType as its value.
					this.DropDownListRecurTime.Items.Add(new ListItem(GetScheduleTypeName(row["idSchType"]), row["idSchType"].ToString()));
				}
			}
			catch (Exception err)
			{
				WriteErrorMessage(SpanEditorMessages, CResourceManager.RM.GetString("CantLoadAlarmInfo"), err.Source);
				Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<global::Prirenor.UtilCommon.Logger.EventLogCore.IEventLogService>.Service.WriteErrorInEventLog(err.Message);
			}
		}
		
		/// <summary>
		///	Updates the alarm edition form <see cref="HtmlForm"/>
		/// </summary>
		protected virtual void UpdateAlarmFormFields()
		{
			try
			{
				// The alarm is loaded by sAlarmId, which EditionMode has just read; a missing or
				// non-numeric id throws and ends in the catch.
				DataTable tableAlarmData = this.oBLAlarm.UpdateAlarmFormFields(Convert.ToInt32(sAlarmId));
				if (tableAlarmData.Rows.Count <= 0)
				{
					throw new ApplicationException(CResourceManager.RM.GetString("CantLoadAlarmInfo"));
				}
				
				// Set hidden data
				HtmlInputHiddenIdAlarm.Value = tableAlarmData.Rows[0]["idAlarm"].ToString();
				// The task id is taken from the alarm row. EditionMode uses it for the new-alarm
				// link before UpdateTaskData re-reads pIdTask.
				sTaskId = tableAlarmData.Rows[0]["idTask"].ToString();
				
				//Common form fields
				RadioButtonListRecurMode.SelectedIndex	= RadioButtonListRecurMode.Items.IndexOf(RadioButtonListRecurMode.Items.FindByValue(tableAlarmData.Rows[0]["idAlarmRecurMode"].ToString()));
				RadioButtonListLapseMode.SelectedIndex = RadioButtonListLapseMode.Items.IndexOf(RadioButtonListLapseMode.Items.FindByValue(tableAlarmData.Rows[0]["idLapseMode"].ToString()));
				// The time is written before EnableTextBoxAlarmTime because that call blanks it
				// when the lapse mode value is 2. With no lapse mode selected, that call throws
				// and lands in the catch.
				TextBoxAlarmTime.Text = tableAlarmData.Rows[0]["alarmTime"].ToString();
				EnableTextBoxAlarmTime();
				// The recurrence count and unit are likewise set first, and EnableTextBoxRecurTime
				// then clears both unless the recur mode value is 1.
				TextBoxRecurTime.Text = tableAlarmData.Rows[0]["recurrTime"].ToString();
				DropDownListRecurTime.SelectedIndex = DropDownListRecurTime.Items.IndexOf(DropDownListRecurTime.Items.FindByValue(tableAlarmData.Rows[0]["idRecurrSchType"].ToString()));
				EnableTextBoxRecurTime();
				CheckBoxToCurrentAssignee.Checked = Convert.ToBoolean(tableAlarmData.Rows[0]["sendToCurrAssignee"]);
			}
			catch (Exception err)
			{
				WriteErrorMessage(SpanEditorMessages, CResourceManager.RM.GetString("CantLoadAlarmInfo"), err.Source);
				Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<global::Prirenor.UtilCommon.Logger.EventLogCore.IEventLogService>.Service.WriteErrorInEventLog(err.Message);
			}
		}
		
		/// <summary>
		///	Enables or disables the TextBoxAlarmTime control
		/// </summary>
		protected virtual void EnableTextBoxAlarmTime()
		{
			// SelectedItem must not be null here. Value 2 disables and empties the time box; any
			// other value enables it again without touching its text.
			if(Convert.ToInt32(RadioButtonListLapseMode.SelectedItem.Value) == 2)
			{
				TextBoxAlarmTime.Enabled = false;
				TextBoxAlarmTime.Text = "";
			}
			else
			{
				TextBoxAlarmTime.Enabled = true;
			}
		}
		
		/// <summary>
		///	Enables or disables the TextBoxRecurTime control
		/// </summary>
		protected virtual void EnableTextBoxRecurTime()
		{
			// Only recur mode value 1 keeps the recurrence count and unit editable. Any other mode
			// empties the count and resets the unit dropdown, which as a DropDownList then reads
			// back its first item.
			if (Convert.ToInt32(this.RadioButtonListRecurMode.SelectedItem.Value)==1)
			{
				this.TextBoxRecurTime.Enabled = true;
				this.DropDownListRecurTime.Enabled = true;
			}
			else
			{
				this.TextBoxRecurTime.Enabled = false;
				this.TextBoxRecurTime.Text = "";
				this.DropDownListRecurTime.Enabled = false;
				this.DropDownListRecurTime.SelectedIndex = -1;
			}
		}
		
		/// <summary>
		///	Clears the alarm editor controls for a new alarm edition
		/// </summary>
		protected virtual void ClearAlarmFormFields()
		{
			// Resets everything the editor shows, including the hidden alarm id, so the next save
			// is not tied to the previous alarm. The recipient controls are disabled because
			// AddRecipient needs a numeric alarm id.
			sAlarmId = "";
			HtmlInputHiddenIdAlarm.Value = "";
			RadioButtonListLapseMode.ClearSelection();
			RadioButtonListRecurMode.ClearSelection();
			TextBoxAlarmTime.Text = "";
			TextBoxRecurTime.Text = "";
			CheckBoxToCurrentAssignee.Checked = false;
			DropDownListRecipients.ClearSelection();
			DropDownListRecipients.Enabled = false;
			this.BtnAddRecipient.Enabled = false;
			this.BtnDeleteRecipients.Enabled = false;
			ClearTable(TableRecipients);
		}
		
		/// <summary>
		///	Creates the Bosses Level List list  and bind it to the <see cref="DropDownList"/>
		/// </summary>
		protected virtual void CreateBossLevelList()
		{
			try
			{
				// Recupera la lista y convertiro a una lista generica
				System.Collections.Generic.List<Prirenor.Metadata.BusinessRules.Rules.SystemRule> listSystemRule = 
					new System.Collections.Generic.List<Prirenor.Metadata.BusinessRules.Rules.SystemRule>(this.oBLAlarm.CreateBossLevelListAsList());

				// Insert in the list 
				this.DropDownListRecipients.DataSource = listSystemRule;
				// Each SystemRule is bound with its Name as text and its RuleGuid as value;
				// AddRecipient parses that value back into a Guid.
				this.DropDownListRecipients.DataTextField = "Name";
				this.DropDownListRecipients.DataValueField = "RuleGuid";
				this.DropDownListRecipients.DataBind();
			}
			catch (Exception err)
			{
				WriteErrorMessage(SpanEditorMessages, CResourceManager.RM.GetString("CantLoadAlarmInfo"), err.Source);
				Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<global::Prirenor.UtilCommon.Logger.EventLogCore.IEventLogService>.Service.WriteErrorInEventLog(err.Message);
			}
		}

		/// <summary>
		///	Updates the recipients list
		/// </summary>
		protected virtual void UpdateRecipientsList()
		{
			try
			{
				int i;
				
				ClearTable(TableRecipients);
				// The alarm id comes from the hidden field, so this must run after EditionMode or
				// AddAlarm has set it. An empty value makes Convert.ToInt32 throw, and the catch
				// shows CantLoadAlarmInfo.
				this.sAlarmId = this.HtmlInputHiddenIdAlarm.Value.ToString();

				// Call the Recipients of this alarm
				DataTable tableRecipients = oBLAlarm.UpdateRecipientsList(Convert.ToInt32(this.sAlarmId));
				bool bIsOdd=true;
				
				if (tableRecipients.Rows.Count <= 0)
				{
					this.TableRecipients.Visible=false;
				}
				else
				{
					this.TableRecipients.Visible=true;
					foreach (DataRow tableRow in tableRecipients.Rows)
					{
						System.Web.UI.HtmlControls.HtmlTableRow row = new System.Web.UI.HtmlControls.HtmlTableRow();
							
						//Configure style
						row.Attributes.Add("class", bIsOdd? "gridline1":"gridline2");

						// Add the cells
						System.Web.UI.HtmlControls.HtmlTableCell cell;
                        // Every column is emitted, but column 0 becomes a checkbox instead of
                        // text.
                        for (i=0; i < (tableRecipients.Columns.Count) ; i++)
                        {
                            // Add the ceck box
							cell = new System.Web.UI.HtmlControls.HtmlTableCell();
							
							if (i==0)
							{
								// Every checkbox shares the name pIdAlarmRecipients and carries
								// its idAlarmRecipient as value. The checked ones post together,
								// and DeleteRecipients splits them on commas.
								cell.InnerHtml = "<input type=\"checkbox\" name=\"pIdAlarmRecipients\" value=\"" + tableRow["idAlarmRecipient"] + "\">";
							}
							else
							{
								cell.InnerHtml = HttpUtility.HtmlEncode(tableRow[i].ToString());
							}
							// Add the cell
							row.Cells.Add(cell);
						}
						this.TableRecipients.Rows.Add(row);
						
						// Switch row format
						bIsOdd=!bIsOdd;
					}
					// Delete is enabled only when there is something to delete; with no rows the
					// button keeps its previous state.
					BtnDeleteRecipients.Enabled = true;
				}
			}
			catch (Exception err)
			{
				WriteErrorMessage(SpanRecipientMessages, CResourceManager.RM.GetString("CantLoadAlarmInfo"), err.Source);
				Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<global::Prirenor.UtilCommon.Logger.EventLogCore.IEventLogService>.Service.WriteErrorInEventLog(err.Message);
			}
		}
		
		/// <summary>
		///	Activates the recipients section
		/// </summary>
		protected virtual void ActivateRecipientsSection(bool doit)
		{
			// The recipient dropdown and both recipient buttons are set to the same state.
			DropDownListRecipients.Enabled=doit;
			BtnAddRecipient.Enabled=doit;
			BtnDeleteRecipients.Enabled=doit;
		}

		/// <summary>
		///	Adds a recipient to the list
		/// </summary>
		protected virtual void AddRecipient()
		{
			try
			{
				// The dropdown value is the rule's Guid. A count is asked for first, so the same
				// recipient is not added twice to one alarm.
				object recipientCount = this.oBLAlarm.GetRecipientCount(Convert.ToInt32(this.HtmlInputHiddenIdAlarm.Value), new Guid(this.DropDownListRecipients.SelectedItem.Value));
				int iRecipientCount = 0;
				// A null count is treated as zero, which allows the insert.
				if (!IsNull(recipientCount))
				{
					iRecipientCount = Convert.ToInt32(recipientCount);
				}
				if (iRecipientCount <= 0)
				{
					this.oBLAlarm.AddRecipient(Convert.ToInt32(this.HtmlInputHiddenIdAlarm.Value), new Guid(this.DropDownListRecipients.SelectedItem.Value));
				}
			}
			catch (Exception err)
			{
				WriteErrorMessage(this.SpanRecipientMessages, CResourceManager.RM.GetString("CantAddRecipientToAlarm"), err.Source);
				Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<global::Prirenor.UtilCommon.Logger.EventLogCore.IEventLogService>.Service.WriteErrorInEventLog(err.Message);
			}
		}

		/// <summary>
		///	Deletes a recipient from the list
		/// </summary>
		protected virtual void DeleteRecipients()
		{
			try
			{
				// Clear message
				WriteMessage(SpanRecipientMessages, "");

                // Nothing is deleted when the posted value is empty, which is the case when no
                // checkbox was checked.
                if (A.ReadQFString("pIdAlarmRecipients") != System.String.Empty)
                {
                    // Example: a posted value of "4,9" gives two DeleteRecipients calls. A
                    // non-numeric part throws mid-loop, which keeps the earlier deletions and
                    // shows CantDeleteAlarmRecipient.
                    string[] idsList = A.ReadQFString("pIdAlarmRecipients").Split(',');
                	
                    for (int i = 0; i < idsList.Length; i++)
                    {
                        this.oBLAlarm.DeleteRecipients(Convert.ToInt32(idsList[i]));
                    }
                }
			}
			catch (Exception err)
			{
				WriteErrorMessage(SpanRecipientMessages, CResourceManager.RM.GetString("CantDeleteAlarmRecipient"), err.Source);
				Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<global::Prirenor.UtilCommon.Logger.EventLogCore.IEventLogService>.Service.WriteErrorInEventLog(err.Message);
			}
		}
		
		/// <summary>
		///	Puts the page in "add" mode
		/// </summary>
		protected virtual void AdditionMode()
		{
			// The new-alarm button only leads back to add mode, so it is hidden while the page is
			// already adding.
			HtmlInputButtonNewAlarm.Visible = false;
			// An alarm for the task is created, add a new one
			this.HtmlInputHiddenAction.Value = "add";
			this.BtnEditAlarms.Text = CResourceManager.RM.GetString("AddAlarm");
		}

		/// <summary>
		///	Puts the page in edition mode
		/// </summary>
		protected virtual void EditionMode()
		{
			//Read alarm id if it was sent
			this.sAlarmId = A.ReadQFString("pIdAlarm",HtmlInputHiddenIdAlarm.Value);
			// The form is filled from the database only while the hidden alarm id is empty, that
			// is, on first entering edit mode. Later postbacks keep what the user typed, and after
			// AddAlarm the fields already hold the saved values.
			if (HtmlInputHiddenIdAlarm.Value.Equals(""))
			{
				UpdateAlarmFormFields();
			}

			// Define buttons behavior
			HtmlInputButtonNewAlarm.Visible = true;
			// The new-alarm link reloads the page with only the task id, which BindData treats as
			// add mode. A null sTaskId becomes an empty parameter.
			HtmlInputButtonNewAlarm.Attributes["onclick"] = "location.href='AlarmsTaskEditor.aspx?pIdTask=" + Uri.EscapeDataString(this.sTaskId ?? string.Empty) + "'";
			HtmlInputHiddenAction.Value = "edit";
			BtnEditAlarms.Text = CResourceManager.RM.GetString("SaveChanges");
			// Recipients can be added only here, once an alarm exists; UpdateRecipientsList
			// decides whether delete is enabled.
			DropDownListRecipients.Enabled = true;
			this.BtnAddRecipient.Enabled = true;
			
			// Update the list
			UpdateRecipientsList();
		}
		
		/// <summary>
		///	Proves that the form is valid
		/// </summary>
		protected virtual bool IsFormOK()
		{
			try
			{
				// Blank times become "0" in the text boxes themselves, so the later
				// Convert.ToInt32 calls in AddAlarm and EditAlarm read zero.
				TextBoxAlarmTime.Text = TextBoxAlarmTime.Text.Equals("")? "0": TextBoxAlarmTime.Text;
				TextBoxRecurTime.Text = TextBoxRecurTime.Text.Equals("")? "0": TextBoxRecurTime.Text;
				if(RadioButtonListLapseMode.SelectedIndex == -1)
				{
					WriteErrorMessage(SpanEditorMessages, CResourceManager.RM.GetString("MustSelectLapseMode"), this.RadioButtonListLapseMode.ToString());
					return false;
				}
				if(RadioButtonListRecurMode.SelectedIndex == -1)
				{
					WriteErrorMessage(SpanEditorMessages, CResourceManager.RM.GetString("MustSelectRecurMode"), this.RadioButtonListRecurMode.ToString());
					return false;
				}
				// A zero alarm time is accepted only when the second lapse-mode item (index 1) is
				// selected. Example: an empty time with index 0 becomes "0" and fails with
				// LapseModeValidation.
				if(TextBoxAlarmTime.Text.Equals("0") && RadioButtonListLapseMode.SelectedIndex != 1)
				{
					WriteErrorMessage(SpanEditorMessages, CResourceManager.RM.GetString("LapseModeValidation"), this.TextBoxAlarmTime.ToString());
					return false;
				}
				// A zero recurrence count is rejected only for the first recur-mode item (index
				// 0).
				if(TextBoxRecurTime.Text.Equals("0") && this.RadioButtonListRecurMode.SelectedIndex==0)
				{
					WriteErrorMessage(SpanEditorMessages, CResourceManager.RM.GetString("RecurModeValidation"), this.TextBoxRecurTime.ToString());
					return false;
				}
				// int.Parse throws FormatException for text such as "abc" and OverflowException
				// outside the int range; each is caught below with its own message.
				if(int.Parse(TextBoxAlarmTime.Text)<0 || int.Parse(TextBoxRecurTime.Text)<0)
				{
					WriteErrorMessage(SpanEditorMessages, CResourceManager.RM.GetString("TimeValueCantBeNegative"), this.ToString());
					return false;
				}
			}
			catch (FormatException err)
			{
				WriteErrorMessage(SpanEditorMessages, CResourceManager.RM.GetString("InvalidTimeFormat"), err.Source);
				return false;
			}
			catch (OverflowException err)
			{
				WriteErrorMessage(SpanEditorMessages, CResourceManager.RM.GetString("TimeValueTooLarge"), err.Source);
				return false;
			}
			return true;
		}
		
		/// <summary>
		///	Adds a new alarm to the database
		/// </summary>
		protected virtual void AddAlarm()
		{
			try
			{
				int iLapseTime = Convert.ToInt32(TextBoxAlarmTime.Text); 
				int iRecurTime = Convert.ToInt32(TextBoxRecurTime.Text);
				// Unless the recur mode value is "2", the unit comes from the dropdown; with "2"
				// the constant "5" is sent instead. An empty dropdown makes SelectedItem null, and
				// the catch shows CantCreateAlarm.
				string sRecurType = RadioButtonListRecurMode.SelectedItem.Value!="2"? DropDownListRecurTime.SelectedItem.Value:"5";

				// Calls the data manager and inserts and updates data
				this.sAlarmId = this.oBLAlarm.AddAlarm(Convert.ToInt32(sTaskId),
					Convert.ToInt32(RadioButtonListRecurMode.SelectedItem.Value),
					Convert.ToInt32(RadioButtonListLapseMode.SelectedItem.Value),
					iLapseTime, iRecurTime,
					CheckBoxToCurrentAssignee.Checked,
					Convert.ToInt32(sRecurType)).ToString();

				// Alarm completed... switch to edit mode
				this.HtmlInputHiddenIdAlarm.Value = this.sAlarmId;
				// The new id and the edit action go into the hidden fields, so later postbacks
				// update this alarm instead of adding another, and EditionMode skips reloading the
				// form.
				this.HtmlInputHiddenAction.Value = "edit";

				WriteMessage(SpanEditorMessages,CResourceManager.RM.GetString("AlarmCreatedSuccesfully"));
			}
			catch (Exception err)
			{
				WriteErrorMessage(SpanEditorMessages, CResourceManager.RM.GetString("CantCreateAlarm"), err.Source);
				Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<global::Prirenor.UtilCommon.Logger.EventLogCore.IEventLogService>.Service.WriteErrorInEventLog(err.Message);
			}
		}
		
		/// <summary>
		///	Deletes the current alarm
		/// </summary>
		protected virtual void DeleteAlarm()
		{
			try
			{
				this.SpanEditorMessages.InnerHtml="";
				// This acts only when the request names an alarm. The delete itself uses sAlarmId,
				// read from pIdAlarm in Page_Load, and is skipped when that id equals the hidden
				// field's value.
				if (A.ReadQFString("pIdAlarm") != System.String.Empty)
				{
					if(!A.ReadQFString("pIdAlarm").Equals(this.HtmlInputHiddenIdAlarm.Value))
					{
						// Call the Data Manager and deletes the alarm
						this.oBLAlarm.DeleteAlarm(Convert.ToInt32(this.sAlarmId));
					}
					// After the delete the editor is back in add state, matching the add value
					// BindData then stores in the hidden action.
					this.BtnEditAlarms.Text = CResourceManager.RM.GetString("AddAlarm");
					HtmlInputButtonNewAlarm.Visible = false;
				}
			}
			catch (Exception err)
			{
				WriteErrorMessage(SpanEditorMessages, CResourceManager.RM.GetString("CouldntDeleteAlarmRecipients"), err.Source);
				Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<global::Prirenor.UtilCommon.Logger.EventLogCore.IEventLogService>.Service.WriteErrorInEventLog(err.Message);
			}
		}
		
		/// <summary>
		///	Updates this alarm data in the database
		/// </summary>
		protected virtual void EditAlarm()
		{
			try
			{
				int iLapseTime	= Convert.ToInt32(TextBoxAlarmTime.Text);
				int iRecurTime	= Convert.ToInt32(TextBoxRecurTime.Text);
				// The unit rule is the same as in AddAlarm. The alarm to update is identified by
				// the hidden field, not by sAlarmId.
				string sRecurType = RadioButtonListRecurMode.SelectedItem.Value != "2" ? DropDownListRecurTime.SelectedItem.Value:"5";
				
				// Call data manager and updates task
				this.oBLAlarm.EditAlarm(Convert.ToInt32(sTaskId),
					Convert.ToInt32(RadioButtonListRecurMode.SelectedItem.Value),
					Convert.ToInt32(RadioButtonListLapseMode.SelectedItem.Value),
					iLapseTime, iRecurTime,
					CheckBoxToCurrentAssignee.Checked,
					Convert.ToInt32(sRecurType),
					Convert.ToInt32(HtmlInputHiddenIdAlarm.Value));
			}
			catch (Exception err)
			{
				WriteErrorMessage(SpanEditorMessages, CResourceManager.RM.GetString("CouldntSaveAlarmInfo"), err.Source);
				Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<global::Prirenor.UtilCommon.Logger.EventLogCore.IEventLogService>.Service.WriteErrorInEventLog(err.Message);
			}
		}
		
		/// <summary>
		///	Enables or disables all the alarms for the task
		/// </summary>
		protected virtual void EnableAlarms()
		{
			try
			{
				// The task's TSK cache entry is removed only after the data call returns, since an
				// exception skips straight to the catch.
				this.oBLAlarm.EnableAlarms(Convert.ToInt32(this.sTaskId));
				((PrireNor.Cache.CCacheManagerBase)PrireNor.Cache.CCacheManager.GlobalCache).Remove("TSK", this.sTaskId);
			}
			catch(Exception err)
			{
				WriteErrorMessage(SpanListMessages, CResourceManager.RM.GetString("CouldntEnableDisableAlarms"), err.Source);
				Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<global::Prirenor.UtilCommon.Logger.EventLogCore.IEventLogService>.Service.WriteErrorInEventLog(err.Message);
			}
			finally
			{
				// This runs even after a failure, so the label follows whatever AlarmsEnabled now
				// reports.
				BtnEnableDisableAlarms.Text = AlarmsEnabled()? CResourceManager.RM.GetString("DisableAlarms"): CResourceManager.RM.GetString("EnableAlarms");
			}
		}
		
		/// <summary>
		///	Handler for the BtnAddRecipient's click event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected virtual void BtnAddRecipient_Click(object sender, System.EventArgs e)
		{
			// The list is redrawn after the insert so the new recipient appears in this response.
			AddRecipient();
			UpdateRecipientsList();
		}

		/// <summary>
		///	Handler for the BtnDeleteRecipients's click event <see cref="Button.Click"/>
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected virtual void BtnDeleteRecipients_Click(object sender, System.EventArgs e)
		{
			this.DeleteRecipients();
			this.UpdateRecipientsList();
		}

		/// <summary>
		///	Handler for the BtnEditAlarms's click event <see cref="Button.Click"/>
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected virtual void BtnEditAlarms_Click(object sender, System.EventArgs e)
		{
			// The mode comes from the hidden field, which BindData has already set during Load
			// before this handler runs.
			if (this.HtmlInputHiddenAction.Value.Equals("add"))
			{
				if(IsFormOK())
				{
					AddAlarm();
					// After a valid add, EditionMode switches the page to edit and enables
					// recipients for the new alarm.
					EditionMode();
				}
			}
			else if (this.HtmlInputHiddenAction.Value.Equals("edit"))
			{
				if(IsFormOK())
				{
					EditAlarm();
				}
			}
			else
			{
				// The unknown value is encoded because the message goes into InnerHtml unencoded;
				// the editor is then reset.
				WriteErrorMessage(SpanEditorMessages, CResourceManager.RM.GetString("UnknownAction") + ": \"" + HttpUtility.HtmlEncode(this.HtmlInputHiddenAction.Value) + "\".", this.Server.ToString());
				this.ClearAlarmFormFields();
			}
			// The grid is redrawn here because BindData drew it during Load, before this add or
			// edit changed it.
			this.UpdateTaskAlarmsList();
		}

		/// <summary>
		///	Handler for the BtnEnableDisableAlarms's click event <see cref="Button.Click"/>
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected virtual void BtnEnableDisableAlarms_Click(object sender, System.EventArgs e)
		{
			this.EnableAlarms();
			// The grid is redrawn because it was built during Load, before the enable or disable
			// change.
			this.UpdateTaskAlarmsList();
		}
		
		/// <summary>
		/// Handle the Lapse Mode radio button list
		/// </summary>
		protected virtual void RadioButtonListLapseMode_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The time box state follows the new lapse selection whenever that selection changes.
			this.EnableTextBoxAlarmTime();
		}
		
		/// <summary>
		/// Handle the Recur Mode radio button list
		/// </summary>
		protected virtual void RadioButtonListRecurMode_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.EnableTextBoxRecurTime();
		}
		
		/// <summary>
		/// Get the name of a schedule type based on
		/// the type on
		/// </summary>
		/// <param name="idSchType">Schedule Type Id</param>
		/// <returns>Schedule type name</returns>
		public string GetScheduleTypeName(int idSchType)
		{
			// The cast to object is needed: passing the int would pick this overload again and
			// recurse forever.
			return this.GetScheduleTypeName((object)idSchType);
		}
		
		/// <summary>
		/// Get the name of a schedule type based on
		/// the type on
		/// </summary>
		/// <param name="oIdSchType">Schedule Type Id</param>
		/// <returns>Schedule type name</returns>
		protected virtual string GetScheduleTypeName(object oIdSchType)
		{
			string sceName=String.Empty;
			// The id is converted and cast to SchType; a value with no matching case leaves the
			// name empty.
			Prirenor.UtilCommon.Scheduler.Enum.SchType schType = (Prirenor.UtilCommon.Scheduler.Enum.SchType) Convert.ToInt32(oIdSchType);
			switch(schType)
			{
				case(Prirenor.UtilCommon.Scheduler.Enum.SchType.None):
					sceName = CResourceManager.RM.GetString("AlarmNone");
					break;
				case(Prirenor.UtilCommon.Scheduler.Enum.SchType.Daily):
					sceName = CResourceManager.RM.GetString("AlarmDays");
					break;
				case(Prirenor.UtilCommon.Scheduler.Enum.SchType.Weekly):
					sceName = CResourceManager.RM.GetString("AlarmWeek");
					break;
				case(Prirenor.UtilCommon.Scheduler.Enum.SchType.Monthly):
					sceName = CResourceManager.RM.GetString("AlarmMonths");
					break;
				case(Prirenor.UtilCommon.Scheduler.Enum.SchType.Hourly):
					sceName = CResourceManager.RM.GetString("AlarmHours");
					break;
				case(Prirenor.UtilCommon.Scheduler.Enum.SchType.Minutely):
					sceName = CResourceManager.RM.GetString("AlarmMinutes");
					break;
			}
			return sceName;
		}
		
		/// <summary>
		///	Converts a timestamp with its corresponding schedule type into
		///	the equivalent in minutes
		/// </summary>
		/// <param name="iTimeStamp"></param>
		/// <param name="schType"></param>
		protected virtual int ConvertToMinutes(int iTimeStamp, Prirenor.UtilCommon.Scheduler.Enum.SchType schType) 
		{
			int iMinutes = 0;
			// Example traces: Daily 3 gives 4320, Weekly 2 gives FromDays(14) = 20160, Monthly 1
			// counts 30 days = 43200, Hourly 5 gives 300, and None always gives 0.
			switch (schType)
			{
				case Prirenor.UtilCommon.Scheduler.Enum.SchType.None:
					iMinutes = System.TimeSpan.FromMinutes(0).Minutes;
					break;
				case Prirenor.UtilCommon.Scheduler.Enum.SchType.Daily:
					iMinutes = (int)System.TimeSpan.FromDays(iTimeStamp).TotalMinutes;
					break;
				case Prirenor.UtilCommon.Scheduler.Enum.SchType.Weekly:
					iMinutes = (int)System.TimeSpan.FromDays(iTimeStamp * 7).TotalMinutes;
					break;
				case Prirenor.UtilCommon.Scheduler.Enum.SchType.Monthly:
					iMinutes = (int)System.TimeSpan.FromDays(iTimeStamp * 30).TotalMinutes;
					break;
				case Prirenor.UtilCommon.Scheduler.Enum.SchType.Hourly:
					iMinutes = (int)System.TimeSpan.FromHours(iTimeStamp).TotalMinutes;
					break;
				case Prirenor.UtilCommon.Scheduler.Enum.SchType.Minutely:
					iMinutes = (int)System.TimeSpan.FromMinutes(iTimeStamp).TotalMinutes;
					break;
				default:
					throw new System.ApplicationException(string.Format(CResourceManager.RM.GetString("AlarmWeek"), schType));
			}
			return iMinutes;
		}
		
		/// <summary>
		///	Returns whether the alarms for the actual task have been enabled
		/// </summary>
		protected virtual bool AlarmsEnabled()
		{
			try
			{
				object alarmsEnabled = this.oBLAlarm.AlarmsEnabled(Convert.ToInt32(this.sTaskId));
				// A null result counts as disabled.
				if (IsNull(alarmsEnabled))
				{
					alarmsEnabled = false;
				}
				return Convert.ToBoolean(alarmsEnabled);
			}
			catch 
			{
				// Errors are rethrown unchanged, so callers such as BindData get the exception
				// with no message written to a span.
				throw;
			}
		}

		/// <summary>
		/// Deletes the rows from a table
		/// </summary>
		/// <param name="table"></param>
		protected virtual void ClearTable(System.Web.UI.HtmlControls.HtmlTable table)
		{
			// Clear the content of a table, save the header and leave it visible
			// Remove all
			System.Web.UI.HtmlControls.HtmlTableRow row = new System.Web.UI.HtmlControls.HtmlTableRow();
			// Row 0 is the header, which is kept and added back after clearing, so the table must
			// have at least one row or this throws.
			row = table.Rows[0];
			table.Rows.Clear();
			table.Rows.Add(row);
		}

		/// <summary>
		///	Formats and writes an error message
		/// </summary>
		protected virtual void WriteErrorMessage(System.Web.UI.HtmlControls.HtmlGenericControl span, string message, string source)
		{
			// The label is encoded but the message is inserted as given, so callers encode any
			// request text they put into it.
			span.InnerHtml = "<p><b>" + HttpUtility.HtmlEncode(CResourceManager.RM.GetString("AlarmException")) + "</b>: " + message + "</p>";
		}

		/// <summary>
		///	Writes a message inside a span
		/// </summary>
		protected virtual void WriteMessage(HtmlGenericControl span, string msg)
		{
			// Unlike WriteErrorMessage, this encodes the text, and an empty string still writes an
			// empty paragraph.
			span.InnerHtml = "<p>" + HttpUtility.HtmlEncode(msg) + "</p>";
		}
	}
}
