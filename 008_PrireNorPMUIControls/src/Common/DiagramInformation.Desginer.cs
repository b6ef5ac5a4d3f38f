/*
 * Shows a diagram's modification history as a list of who saved it and when. Assigning
 * Modifications runs ShowModifications. That method copies the collection, sorts it newest first
 * and keeps at most six entries. It then finds a display name for each entry and adds one item per
 * entry to ulvHistory. ElementManager must be set before a non-empty collection is assigned,
 * because every entry is resolved through it.
 */
#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.User;
using PrireNor.PM.BusinessLogic;
using PrireNor.PM.Persistence;
using PrireNor.PM.Persistence.Providers;
using PrireNor.PM.Resources.UI.Controls;
using DevComponents.DotNetBar;
using Infragistics.Win.UltraWinListView;
using System.Collections.Generic;
using System.IO;


#endregion

namespace PrireNor.PM.UI.Controls.Common
{	
	public partial class DiagramInformation: UserControl
	{
		/// <summary>
		/// Last collection assigned through Modifications; only ShowModifications reads it.
		/// </summary>
		private ModificationsCollection _modifications;
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		public DiagramInformation()
		{
            InitializeComponent();
        }

		#endregion
		#region Public Properties

		/// <summary>
		/// Gets or sets the model element manager.
		/// </summary>
		/// <value>The model element manager.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public ElementManager ElementManager { get; set; }


        /// <summary>
        /// Gets or sets the modification history.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public ModificationsCollection Modifications
        {
            // Set-only, so assigning is the only way to fill the list, and it fills it at once.
            set 
            {
                _modifications = value;
                ShowModifications();
            }
        }
		#endregion

        #region Methods

        /// <summary>
        /// Shows the modifications.
        /// </summary>
        private void ShowModifications()
        {
            // A null or empty history returns early and leaves ulvHistory untouched.
            if (_modifications == null || _modifications.Count == 0)
            {
                return;
            }

            // Sorting and trimming this separate collection leaves the order of _modifications as
            // it was.
            ModificationsCollection copyModifications = new ModificationsCollection();

            copyModifications.AddRange(_modifications);
            copyModifications.Sort(delegate(Modification n1, Modification n2)
                {
                    // Comparing n2 to n1 reverses the order, so the newest dates come first.
                    return n2.Date.CompareTo(n1.Date);
                });

            // History
            if (copyModifications.Count > 6)
            {
                // With 10 entries this is RemoveRange(6, 4), which keeps indexes 0 to 5, the six
                // newest.
                copyModifications.RemoveRange(6, copyModifications.Count - 6);
            }

            foreach (Modification modification in copyModifications)
            {
                string userName = string.Empty;
                UserInfo user = ElementManager.DiagramModel.Users[modification.UserName];

                UltraListViewItem item;
                
                // The name is looked up in order: the diagram's users, then the current user, then
                // UserInfo.xml in that user's folder under the Users special folder.
                if (user == null)
                {
                    // Check if current logged user pressed save
                    if (string.Compare(ElementManager.UserManager.CurrentUser.Name, modification.UserName, true) == 0)
                    {
                        // The true argument makes the name match ignore case.
                        user = ElementManager.UserManager.CurrentUser;
                    }
                    else
                    {
                        // If user does not exists, find userinfo in forms folder
                        // Read Forms folder
                        string userInfoPath = Path.Combine(
                                Path.Combine(
                                    PersistenceUtil.GetFolderPath(ElementManager.DiagramModel, ModelerSpecialFolder.Users), 
                                    modification.UserName
                                ), "UserInfo.xml");

                        // Load UserInfo
                        user = ElementManager.UserManager.LoadUserInfo(userInfoPath);
                    }
                }

                // An unresolved user falls back to the raw name stored on the entry.
                if(user != null)
                {
                    userName = user.FullName;
                }
                else 
                {
                    userName = modification.UserName;
                }
                
                // A resolved user whose FullName is empty gets no list item.
                if (!string.IsNullOrEmpty(userName))
                {
                    item = new UltraListViewItem();
                    // The date is turned into local time and put in the "g" short date and time
                    // format.
                    item.Value = string.Format(Messages.History_By, String.Format("{0:g}", modification.Date.ToLocalTime()), userName);
                    item.Appearance.Image = Images.Modeler16;
                    ulvHistory.Items.Add(item);
                }
            }
        }
        #endregion

    }
}
