using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
#pragma warning disable 1591

using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;
namespace PrireNor.PM.UI.Controls.Common.Wizard
{
	/// <summary>
	/// ContextMenu to manage an popup menu
	/// </summary>
	public class CContextMenu : IDisposable
	{
		//Variable declaration
		private UltraToolbarsManager m_oTBManager = null;
		/// <summary>
		/// The single popup tool that every command is added to; it is registered in the manager
		/// under the key "ContextMenu", which ShowPopup and SetContextMenuToControl look up by that
		/// same string.
		/// </summary>
		private PopupMenuTool m_oMenu = null;
		/// <summary>
		/// Set by AddSeparator and consumed by the next added command, so a separator only shows
		/// once a command follows it; calling AddSeparator twice still yields one group break.
		/// </summary>
		private bool m_bNextIsSeparator = false;
		private ImageList m_oImageList = null;
		private System.Collections.Hashtable m_htImages = null;
		#region events handler
        /// <summary>
        /// Maps a tool key to the EventHandler run when that tool is clicked; keys must be unique,
        /// since Hashtable.Add throws on a duplicate key.
        /// </summary>
        private Hashtable m_htPopupHandlers = new Hashtable();
		#endregion events handler

        public CContextMenu()
        {
            InitPopupMenu();
        }

		public CContextMenu(System.Collections.Hashtable htImages)
        {
			 InitPopupMenu();
			m_htImages = htImages;
		}
        public CContextMenu(ImageList oImageList)
        {
            InitPopupMenu();
            m_oImageList = oImageList;
            // Small images come from this list for every tool the manager owns.
            m_oTBManager.ImageListSmall = m_oImageList;
        }

		/// <summary>
		/// override disposable method
		/// </summary>
		public void Dispose()
		{
            // Tools are cleared from the manager and the menu before both are disposed; after
            // Dispose every other member throws, because the fields are set to null.
            m_oTBManager.Tools.Clear();
            m_oMenu.Tools.Clear();

            m_oTBManager.Dispose();
            m_oMenu.Dispose();
			

			m_oTBManager = null;
			m_oMenu = null;

			m_htPopupHandlers.Clear();
			m_htPopupHandlers = null;
		}

		
		//Crear el menu
		private void InitPopupMenu()
		{
			//Create Popup manager
            m_oTBManager = new UltraToolbarsManager();

            m_oTBManager.Style = ToolbarStyle.Office2007;
            // One handler serves every command; routing to the caller's handler goes through
            // m_htPopupHandlers by tool key.
            m_oTBManager.ToolClick +=new ToolClickEventHandler(Popup_TBManager_ToolClick);
            m_oMenu = new PopupMenuTool("ContextMenu");
            m_oMenu.SharedProps.Caption = "ContextMenu";
            m_oMenu.AllowTearaway = false;

            m_oTBManager.Tools.Add(m_oMenu);	
		}

        /// <summary>
        /// process the event for items of the menu
        /// </summary>
        /// <param name="sender">Popup.Command object</param>
        /// <param name="e">Popup.CommandEventArgs</param>
        private void Popup_TBManager_ToolClick(Object sender, Infragistics.Win.UltraWinToolbars.ToolClickEventArgs e)
        {            
            // The indexer returns null for an unknown key, so a click on a tool without a stored
            // handler, or with a null handler, does nothing.
            EventHandler item = (EventHandler)m_htPopupHandlers[e.Tool.Key];
            
            if (item != null)
            {
                // The handler receives the toolbars manager as sender, not the clicked tool, so a
                // handler shared by several commands cannot tell them apart from the sender.
                item(e.Tool.ToolbarsManager, new System.EventArgs());
            }
            
        }

		#region	metodos de asignacion
		/// <summary>
		/// add one button command with default image
		/// </summary>
		/// <param name="cmdKey"></param>
		/// <param name="cmdText"></param>
		/// <param name="handler"></param>
		public void AddButtonCommand(string cmdKey, string cmdText, EventHandler handler)
		{
			AddButtonCommand(cmdKey, cmdText, handler,null, Shortcut.None);
        }
		/// <summary>
		/// add one button command with the index of the default image
		/// </summary>
		/// <param name="cmdKey"></param>
		/// <param name="cmdText"></param>
		/// <param name="handler"></param>
		/// <param name="ImageIndex"></param>
		/// <param name="shortcut"></param>
		public void AddButtonCommand(string cmdKey, string cmdText, EventHandler handler, int ImageIndex, Shortcut shortcut)
		{
			// ImageIndex is passed as the appearance image, an index into the small image list.
			AddButtonCommand(cmdKey, cmdText, handler, (object)ImageIndex, shortcut);
		}

		/// <summary>
		/// add one button command asociate with an image object
		/// </summary>
		/// <param name="cmdKey"></param>
		/// <param name="cmdText"></param>
		/// <param name="handler"></param>
		/// <param name="cmdImage"></param>
		/// <param name="shortcut"></param>
        public void AddButtonCommand(string cmdKey, string cmdText, EventHandler handler, object cmdImage, Shortcut shortcut)
		{			
			ButtonTool item = new ButtonTool(cmdKey);			
			item.SharedProps.Caption = cmdText;
			item.SharedProps.Shortcut = shortcut;
			item.SharedProps.AppearancesSmall.Appearance.Image = cmdImage;

			// The tool is added to the manager first, then to the menu; the key must not already
			// exist in either collection, or the adds and the handler registration fail.
			m_oTBManager.Tools.Add(item);
            m_htPopupHandlers.Add(item.Key, handler);  
			m_oMenu.Tools.Add(item);

			//set the mamage of the separator
			if (m_bNextIsSeparator)
			{
				// Marking the new tool as first in its group draws the separator line above it.
				m_oMenu.Tools[cmdKey].InstanceProps.IsFirstInGroup = true;
				m_bNextIsSeparator = false;
			}
		}

		/// <summary>
		/// enable button command
		/// </summary>
		/// <param name="cmdKey"></param>
        public void EnableButtonCommand(string cmdKey)
		{
            // Despite the name, this toggles visibility rather than the enabled state, so the
            // command disappears from the menu instead of turning grey.
            m_oMenu.Tools[cmdKey].SharedProps.Visible = true;
		}
         /// <summary>
         /// disable button command
         /// </summary>
         /// <param name="cmdKey"></param>
        public void DisableButtonCommand(string cmdKey)
        {
            m_oMenu.Tools[cmdKey].SharedProps.Visible = false;
        }

		/// <summary>
		/// add state button with default image
		/// </summary>
		/// <param name="cmdKey"></param>
		/// <param name="cmdText"></param>
		/// <param name="handler"></param>
		/// <param name="bChecked"></param>
		public void AddStateButtonCommand(string cmdKey,string cmdText, EventHandler handler,bool bChecked)
		{
			AddStateButtonCommand(cmdKey, cmdText, handler, bChecked, null, Shortcut.None);
		}

		/// <summary>
		/// add state button with state image
		/// </summary>
		/// <param name="cmdKey"></param>
		/// <param name="cmdText"></param>
		/// <param name="handler"></param>
		/// <param name="bChecked"></param>
		/// <param name="ImageIndex"></param>
		/// <param name="shortcut"></param>
		public void AddStateButtonCommand(string cmdKey,string cmdText, EventHandler handler,bool bChecked,
			int ImageIndex, Shortcut shortcut)
		{
			// ImageIndex is passed as the appearance image, an index into the small image list.
			AddStateButtonCommand(cmdKey, cmdText, handler, bChecked, (object)ImageIndex, shortcut);
		}
		/// <summary>
		/// add state button with especific image
		/// </summary>
		/// <param name="cmdKey"></param>
		/// <param name="cmdText"></param>
		/// <param name="handler"></param>
		/// <param name="bChecked"></param>
		/// <param name="cmdImage"></param>
		/// <param name="shortcut"></param>
        public void AddStateButtonCommand(string cmdKey, string cmdText, EventHandler handler, bool bChecked,
            object cmdImage, Shortcut shortcut)
		{			
			StateButtonTool item = new StateButtonTool(cmdKey);
			item.SharedProps.Caption = cmdText;
			item.SharedProps.Shortcut = shortcut;			
            item.SharedProps.AppearancesSmall.Appearance.Image = cmdImage;
            // Shows the tool image instead of a check box, so the checked state is shown through
            // the image.
            item.MenuDisplayStyle = StateButtonMenuDisplayStyle.DisplayToolImage;

			item.Checked = bChecked;
            m_oTBManager.Tools.Add(item);
            m_htPopupHandlers.Add(item.Key, handler);  
			m_oMenu.Tools.Add(item);

			//set the mamage of the separator
			if (m_bNextIsSeparator)
			{
				m_oMenu.Tools[cmdKey].InstanceProps.IsFirstInGroup = true;
				m_bNextIsSeparator = false;
			}
		}

		/// <summary>
		/// add separator
		/// </summary>
		public void AddSeparator()
		{
			m_bNextIsSeparator = true;
		}
		#endregion metodos de asignacion

		/// <summary>
		/// show the new popup object
		/// </summary>
		/// <param name="owner"></param>
		public void ShowPopup(Control owner)
		{
            
			m_oTBManager.ShowPopup("ContextMenu",owner);
		}

        public void SetContextMenuToControl(Component oComponent)
        {
            m_oTBManager.SetContextMenuUltra(oComponent, "ContextMenu");            
        }

        public void RemoveContextMenuToControl(Component oComponent)
        {
            // An empty key removes the popup association from the component.
            m_oTBManager.SetContextMenuUltra(oComponent, string.Empty);  
        }


        

        /// <summary>
        /// get a reference to button command in the conext menu
        /// </summary>
        /// <param name="cmdKey">Key for button command</param>
        /// <returns></returns>
        public Infragistics.Win.UltraWinToolbars.ButtonTool GetButtonCommand(string cmdKey)
        {
            // Returns null when the tool at that key is a state button, since the cast uses as.
            return m_oMenu.Tools[cmdKey] as ButtonTool;
         
        }

        /// <summary>
        /// get a reference to state button command in the context menu
        /// </summary>
        /// <param name="cmdKey">Key for state button command</param>
        /// <returns></returns>
        public Infragistics.Win.UltraWinToolbars.StateButtonTool GetStateButtonCommand(string cmdKey)
        {
            return  m_oMenu.Tools[cmdKey] as StateButtonTool;            
        }
	}
}
