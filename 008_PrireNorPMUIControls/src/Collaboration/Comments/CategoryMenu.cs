/*
 * Builds an Office 2007-style popup menu of six colored category flags, a "none" entry and an edit
 * entry, and turns clicks on it into events. The constructor calls Initialize, which registers
 * eight button tools with the toolbar manager and then adds them by key to one popup tool; every
 * later lookup by key depends on that setup. SetCategories replaces captions and attaches Category
 * objects as tool tags. The manager's click handler reads a tag back and raises either
 * CategoryMenuClick or EditMenuClick, with this menu as sender.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.User;
using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;

namespace PrireNor.PM.UI.Controls.Collaboration.Comments
{
    public class CategoryMenu
    {
        #region Properties

        /// <summary>
        /// Names the popup tool in Initialize and is the key ShowContextMenu passes to ShowPopup,
        /// so the two must stay the same.
        /// </summary>
        protected const string ContextMenuKey = "CategoryMenu";
        /// <summary>
        /// These keys name the manager-level tools and their popup instances, and SetCategories
        /// maps each color to one of them.
        /// </summary>
        protected const string NoneKey = "None";
        protected const string RedKey = "Red";
        protected const string BlueKey = "Blue";
        protected const string YellowKey = "Yellow";
        protected const string PurpleKey = "Purple";
        protected const string GreenKey = "Green";
        protected const string OrangeKey = "Orange";
        protected const string EditKey = "Edit";

        #region Components

        /// <summary>
        /// Ultra tool bar manager
        /// </summary>
        private UltraToolbarsManager _menuManager;

        /// <summary>
        /// Popup menu tool
        /// </summary>
        private PopupMenuTool _menuTool;

        #endregion
        #region Fields

        /// <summary>
        /// Comment id that category will be add.
        /// </summary>
        private Guid _commentId;
        /// <summary>
        /// Text for none category
        /// </summary>
        private string _noneCategoryText;

        #endregion
        #endregion

        /// <summary>
        /// Initialize is virtual and called here, so a subclass override runs before that
        /// subclass's own constructor body.
        /// </summary>
        public CategoryMenu()
        {
            Initialize();
        }

        #region Properties

        /// <summary>
        /// Gets or sets the context menu comment id where category will be added
        /// </summary>
        public Guid CommentId
        {
            get { return _commentId; }
            set { _commentId = value; }
        }

        /// <summary>
        /// Sets the none category text.
        /// </summary>
        /// <value>The none category text.</value>
        public string NoneCategoryText
        {
            // Write-only; the value shows up only on the next SetCategories call with a non-null
            // list.
            set { _noneCategoryText = value; }
        }
        #endregion

        /// <summary>
        /// Sets the categories to show in the menu
        /// </summary>
        /// <param name="categories">Group of categories</param>
        public void SetCategories(List<Category> categories)
        {
            // A null list changes nothing, not even the None caption. Colors missing from the list
            // keep their earlier caption and tag, and if a color appears twice, the last entry
            // wins.
            if (categories != null)
            {
                foreach (var current in categories)
                {
                    switch (current.Color)
                    {
                        case CommentCategory.Orange:
                            // Custom text wins and ResourceText is the fallback; for example, Text
                            // "" with ResourceText "Urgent" gives the caption "Urgent".
                            _menuTool.Tools[OrangeKey].SharedProps.Caption = !String.IsNullOrEmpty(current.Text) ? current.Text : current.ResourceText;
                            // The click handler casts this tag back to a Category for
                            // CategoryMenuClick.
                            _menuTool.Tools[OrangeKey].Tag = current;
                            break;
                        case CommentCategory.Red:
                            _menuTool.Tools[RedKey].SharedProps.Caption = !String.IsNullOrEmpty(current.Text) ? current.Text : current.ResourceText;
                            _menuTool.Tools[RedKey].Tag = current;
                            break;
                        case CommentCategory.Yellow:
                            _menuTool.Tools[YellowKey].SharedProps.Caption = !String.IsNullOrEmpty(current.Text) ? current.Text : current.ResourceText;
                            _menuTool.Tools[YellowKey].Tag = current;
                            break;
                        case CommentCategory.Blue:
                            _menuTool.Tools[BlueKey].SharedProps.Caption = !String.IsNullOrEmpty(current.Text) ? current.Text : current.ResourceText;
                            _menuTool.Tools[BlueKey].Tag = current;
                            break;
                        case CommentCategory.Purple:
                            _menuTool.Tools[PurpleKey].SharedProps.Caption = !String.IsNullOrEmpty(current.Text) ? current.Text : current.ResourceText;
                            _menuTool.Tools[PurpleKey].Tag = current;
                            break;
                        case CommentCategory.Green:
                            _menuTool.Tools[GreenKey].SharedProps.Caption = !String.IsNullOrEmpty(current.Text) ? current.Text : current.ResourceText;
                            _menuTool.Tools[GreenKey].Tag = current;
                            break;
                    }

                }
                // Runs even for an empty list and replaces the resource caption with whatever
                // NoneCategoryText last held, null if it was never set.
                _menuTool.Tools[NoneKey].SharedProps.Caption = _noneCategoryText;
            }
        }

        /// <summary>
        /// Displays the context control menu for a comment
        /// </summary>
        public virtual void ShowContextMenu(Control sourceControl)
        {
            // After Initialize the collection holds the popup tool and eight buttons, so this
            // check passes unless tools were removed.
            if (_menuManager.Tools.Count > 0)
            {
                // Finds the popup by its key and anchors it to the given control.
                _menuManager.ShowPopup(ContextMenuKey, sourceControl);
            }
        }


        #region Custom Code

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected virtual void Initialize()
        {
            _menuManager = new UltraToolbarsManager();
            _menuManager.Style = ToolbarStyle.Office2007;
            // Every tool click in the menu goes through this single handler.
            _menuManager.ToolClick += OnContextMenuManagerToolClick;
            _menuManager.ShowFullMenusDelay = 2000;

            // The popup's key must match ContextMenuKey so ShowPopup can find it.
            _menuTool = new PopupMenuTool(ContextMenuKey);
            _menuTool.AllowTearaway = false;
            _menuTool.Settings.ShowToolTips = DefaultableBoolean.True;
            // The popup has to be in the manager's collection before ShowPopup can display it.
            _menuManager.Tools.Add(_menuTool);

            _menuManager.ShowToolTips = true;

            // Add tools to the Tools collection.
            ButtonTool buttonTool = null;

            // ***** Orange *****
            buttonTool = new ButtonTool(OrangeKey);
            // The resource caption is only a default until SetCategories supplies a category's
            // text.
            buttonTool.SharedProps.Caption = Resources.UI.Controls.CaptionStrings.OrangeCategory;
            buttonTool.SharedProps.AppearancesSmall.Appearance.Image = Resources.UI.Controls.Images.orange_flag;
            _menuManager.Tools.Add(buttonTool);

            // ***** Red *****
            buttonTool = new ButtonTool(RedKey);
            buttonTool.SharedProps.Caption = Resources.UI.Controls.CaptionStrings.RedCategory;
            buttonTool.SharedProps.AppearancesSmall.Appearance.Image = Resources.UI.Controls.Images.red_flag;
            _menuManager.Tools.Add(buttonTool);

            // ***** yellow *****
            buttonTool = new ButtonTool(YellowKey);
            buttonTool.SharedProps.Caption = Resources.UI.Controls.CaptionStrings.YellowCategory;
            buttonTool.SharedProps.AppearancesSmall.Appearance.Image = Resources.UI.Controls.Images.yellow_flag;
            _menuManager.Tools.Add(buttonTool);

            // ***** Blue *****
            buttonTool = new ButtonTool(BlueKey);
            buttonTool.SharedProps.Caption = Resources.UI.Controls.CaptionStrings.BlueCategory;
            buttonTool.SharedProps.AppearancesSmall.Appearance.Image = Resources.UI.Controls.Images.blue_flag;
            _menuManager.Tools.Add(buttonTool);
            // ***** Purple *****
            buttonTool = new ButtonTool(PurpleKey);
            buttonTool.SharedProps.Caption = Resources.UI.Controls.CaptionStrings.PurpleCategory;
            buttonTool.SharedProps.AppearancesSmall.Appearance.Image = Resources.UI.Controls.Images.purple_flag;
            _menuManager.Tools.Add(buttonTool);
            // ***** Green *****
            buttonTool = new ButtonTool(GreenKey);
            buttonTool.SharedProps.Caption = Resources.UI.Controls.CaptionStrings.GreenCategory;
            buttonTool.SharedProps.AppearancesSmall.Appearance.Image = Resources.UI.Controls.Images.green_flag;
            _menuManager.Tools.Add(buttonTool);

            // ***** None *****
            buttonTool = new ButtonTool(NoneKey);
            buttonTool.SharedProps.Caption = Resources.UI.Controls.CaptionStrings.NoneCategory;
            buttonTool.SharedProps.AppearancesSmall.Appearance.Image = Resources.UI.Controls.Images.disable_flag;
            _menuManager.Tools.Add(buttonTool);

            // ***** Edit *****
            buttonTool = new ButtonTool(EditKey);
            buttonTool.SharedProps.Caption = Resources.UI.Controls.CaptionStrings.EditCategories;
            buttonTool.SharedProps.AppearancesSmall.Appearance.Image = Resources.UI.Controls.Images.Organise_16;
            _menuManager.Tools.Add(buttonTool);

            // AddTool puts in instances of tools already registered with the manager under the
            // same key, so the buttons above must be added first. This order is the order shown in
            // the menu.
            _menuTool.Tools.AddTool(OrangeKey);
            _menuTool.Tools.AddTool(RedKey);
            _menuTool.Tools.AddTool(YellowKey);
            _menuTool.Tools.AddTool(BlueKey);
            _menuTool.Tools.AddTool(PurpleKey);
            _menuTool.Tools.AddTool(GreenKey);
            _menuTool.Tools.AddTool(NoneKey);
            _menuTool.Tools.AddTool(EditKey);
            // Starts a new group so Edit stands apart from the category entries.
            _menuTool.Tools[EditKey].InstanceProps.IsFirstInGroup = true;
        }


        #region Events

        /// <summary>
        /// Occurs when category menu is clicked
        /// </summary>
        public event EventHandler<CategoryEventArgs> CategoryMenuClick;
        /// <summary>
        /// Occurs when edit categories menu is clicked
        /// </summary>
        public event EventHandler EditMenuClick; 


        /// <summary>
        /// Raises the <see cref="CategoryMenuClick"/> event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PrireNor.PM.BusinessEntities.EventArgs.CategoryEventArgs"/> instance containing the event data.</param>
        private void OnCategoryMenuClick(object sender, CategoryEventArgs e)
        {
            // With no subscribers the event field is null, and invoking it would throw.
            if (CategoryMenuClick != null)
            {
                CategoryMenuClick(sender, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="EditMenuClick"/> event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnEditMenuClick(object sender, System.EventArgs e)
        {
            if (EditMenuClick != null)
            {
                EditMenuClick(sender, e);
            }
        }
        /// <summary>
        /// Each click raises exactly one of the two events, picked by the tool's key.
        /// </summary>
        protected virtual void OnContextMenuManagerToolClick(object sender, ToolClickEventArgs args)
        {
            CategoryEventArgs categoryEventArgs = new CategoryEventArgs();
            // The as cast yields null when there is no Category tag. That holds for None and Edit,
            // and for any color SetCategories has not assigned, so subscribers can receive a null
            // Category.
            categoryEventArgs.Category = args.Tool.Tag as Category;
            // Only the Edit key goes to EditMenuClick; None and the colors all go to
            // CategoryMenuClick.
            if(args.Tool.Key.CompareTo(EditKey)==0)
            {
                // Subscribers get this menu as sender, not the toolbar manager.
                OnEditMenuClick(this, new System.EventArgs());
            }
            else
            {
                OnCategoryMenuClick(this, categoryEventArgs);
            }
        }

        #endregion

        #endregion

    }

}
