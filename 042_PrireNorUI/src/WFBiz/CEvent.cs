/*
 * Renders the user's workflow events as links grouped by application, workflow class and task.
 * When the request names a task, it hands that task's listing to CEventMagicForm instead. The
 * grouped list walks a sorted view of getEvents and writes a header whenever the application or
 * class changes. Each task link carries the task id, the URL-encoded task name, a return URL and a
 * row count, and points to Event.aspx.
 */
using System.Data;
using PrireNor.UI.WFBase;
using System;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.Defs.AppDomains.Interfaces;

namespace PrireNor.UI.WFBiz
{
    /// <summary>
    /// Events Web UI
    /// </summary>
    public class CEvent : CSite
    {
        #region Constructors
        public CEvent ()
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// Renders the task event.
        /// </summary>
        /// <param name="idTask">The id task.</param>
        /// <param name="sTaskName">Name of the task.</param>
        /// <param name="sTaskDisplayName">Display name of the task.</param>
        /// <param name="iCount">The count.</param>
        public virtual void RenderTaskEvent (int idTask, string sTaskName, string sTaskDisplayName, int iCount)
        {
            // A zero or negative id writes nothing, which silently drops the first call
            // ListUserEvents makes while idTask is still 0.
            if (idTask <= 0)
                return;

            H.W("");

            // Only the task name is URL-encoded for the query string; the display name is written
            // as it comes.
            H.W ("<a href=\"Event.aspx?idTask="+ idTask + "&tskName=" + Server.UrlEncode(sTaskName) + "&ReturnURL="+ URLEncoded + "\">" + sTaskDisplayName + " (" + iCount + ")</a>");

            H.W("");

        }
        #endregion

        /// <summary>
        /// Renders the event.
        /// </summary>
		public void RenderEvent ()
		{

			// The single-task view needs both a positive idTask and a non-empty tskName; anything
			// else shows the full list.
			if (A.ReadQFInt("idTask") > 0 && A.ReadQFString("tskName").Length > 0)
			{
				ListUserEvents (A.ReadQFInt("idTask"));
			}
			else
				ListUserEvents ();

		}
        #region Fill Grids
        /// <summary>
        /// Lists the user events.
        /// </summary>
        /// <param name="idTask">The id task.</param>
        public void ListUserEvents (int idTask)
        {
            CEventMagicForm oV = new CEventMagicForm(this);
            oV.RenderUserEvents (idTask);
        }

        /// <summary>
        /// Lists the user events.
        /// </summary>
        public void ListUserEvents ()
        {
            Ballon (CResourceManager.RM.GetString("Events"), "", "merlin1.gif", 2);

            DataTable dt = PrireNor.WFES.CWorkflowManager.WfManager.getEvents(this.oUser.Credential);
            int idApp=0, idWFClass=0, idTask=0, iCount=0;
            string tskName="";
            string tskDisplayName="";

            DataView dv = dt.DefaultView;
            // The sort places rows of the same application, class and task next to each other. The
            // checks below compare only with the previous row, so unsorted rows would repeat
            // headers and split one task's count.
            dv.Sort = "idApplication, idWfClass, idTask";
            foreach (DataRowView dr in dv)
            {
                if (idApp != int.Parse(dr["idApplication"].ToString()))
                {
                    // The application's display name is localized through IResourceCatalog before
                    // the header row is written.
                    string appDisplayName= ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(PrireNor.Defs.eMetadataType.APPLICATION, "appDisplayName", (long) Convert.ToInt32(dr["idApplication"]), dr["appDisplayName"].ToString());
                    H.W("<tr><td class=\"header\">" + CResourceManager.RM.GetString("Events") + " " + appDisplayName + "</td></tr>");
                    idApp = int.Parse(dr["idApplication"].ToString());
                }

                if (idWFClass != int.Parse(dr["idWfClass"].ToString()))
                {
                    H.W("<tr><td><b>" + dr["wfClsDisplayName"] + "</b></td></tr>");
                    idWFClass = int.Parse(dr["idWfClass"].ToString());
                }

                // On a new task, the previous task's link is written with its count before the
                // fields are replaced. The counter then restarts at 0, and each further row of the
                // same task adds one.
                if (idTask != int.Parse(dr["idTask"].ToString()))
                {
                    RenderTaskEvent(idTask, tskName, tskDisplayName, iCount);
                    idTask = int.Parse(dr["idTask"].ToString());
                    tskName = dr["tskName"].ToString();
                    tskDisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(PrireNor.Defs.eMetadataType.TASK, "tskDisplayName", (long) idTask, dr["tskDisplayName"].ToString());
                    iCount = 0;
                }
                else
                {
                    iCount++;
                }
            }
            // The loop never sees a change after the last task, so it is written here; with no
            // rows, idTask is still 0 and nothing is written.
            RenderTaskEvent(idTask, tskName, tskDisplayName, ++iCount);
        }
        #endregion
    }
}
