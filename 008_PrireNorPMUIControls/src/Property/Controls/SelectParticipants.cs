/*
 * Lets the user pick resources (participants) for a model element and returns the picks as
 * resource roles. The Value setter rebuilds the list from AllParticipants and preselects the items
 * whose id matches an incoming role. The Value getter turns the current selection back into roles
 * that carry only the resource id. The add button opens a ParticipantsList dialog to edit the
 * resource list, and on OK it re-applies the stored roles with renamed ids and exposes the removed
 * resources and the id changes to the caller. AllParticipants must be set before Value, because
 * Value fills the list from it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.BusinessEntities.Util;
using Infragistics.Win.UltraWinListView;

namespace PrireNor.PM.UI.Controls.Property.Controls
{
    /// <summary>
    /// Description of SelectParticipants.
    /// </summary>
    public partial class SelectParticipants : UserControl
    {
        #region Attributes

        /// <summary>
        /// Source of the list items; FillAllResourcesList reads it and the dialog replaces it.
        /// </summary>
        private List<Resource> _allResources = new List<Resource>();
        /// <summary>
        /// Roles passed to the Value setter; they are kept so the dialog's id renames can be
        /// applied to them later.
        /// </summary>
        private List<ResourceRole> _resourceRoles;
        private GraphicalElementBase _element;

        #endregion

        #region Constructor

        /// <summary>
        ///  Initializes a new instance of the <see cref="SelectParticipants "/> class.
        /// </summary>
        public SelectParticipants()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties
            
        public GraphicalElementBase Element
        {
            set
            {
                _element = value;
                // A Participant allows one resource at a time and hides the message label; any
                // other element allows several selections and leaves the label's visibility as it
                // is.
                if (_element is Participant)
                {
                    ulvList.ItemSettings.SelectionType = SelectionType.Single;
                    ulMessage.Visible = false;
                }
                else
                {
                    ulvList.ItemSettings.SelectionType = SelectionType.Extended;
                }
            }
        }

        [Browsable(false), DefaultValue(null)]
        public List<ResourceRole> Value
        {
            get
            {
                // A new list is built on each read; each role holds one qualified name made from
                // the resource's BpmnId, not the resource object.
                var result = new List<ResourceRole>();
                foreach (UltraListViewItem item in this.ulvList.SelectedItems)
                {
                    var resource = item.Tag as Resource;
                    // Items whose tag is not a Resource are skipped.
                    if (resource != null)
                    {
                        var responsible = new ResourceRole
                        {
                            Items = new object[]
                                {
                                    new System.Xml.XmlQualifiedName(resource.BpmnId.ToString())
                                }
                        };
                        result.Add(responsible);
                    }
                }
                return result;
            }
            set
            {
                // A null value is ignored and the list keeps its current items and selection.
                if (value != null)
                {
                    // Clearing before refilling keeps repeated assignments from duplicating items.
                    ulvList.Items.Clear();                    
                    FillAllResourcesList();

                    _resourceRoles = value;
                    this.ulvList.Focus();
                    foreach (var item in this.ulvList.Items)
                    {
                        var selected = SelectedResource(item.Tag as Resource);
                        if (selected) 
                        {
                            // Matched items are both checked and added to the selection, since the
                            // getter reads only the selection.
                            item.CheckState = CheckState.Checked;
                            this.ulvList.SelectedItems.Add(item);
                        }
                    }
                }
            }
        }

        [Browsable(false), DefaultValue(null)]
        public List<Resource> AllParticipants
        {
            get { return _allResources; }
            set { _allResources = value; }
        }

        [Browsable(false), DefaultValue(null)]
        public List<Resource> ModelResourceRolesToRemove { get; set; }

        [Browsable(false), DefaultValue(null)]
        public Dictionary<string, string> ModelResourceBmpnIdChanged { get; set; }

        #endregion

        #region Methods

        private void FillAllResourcesList() 
        {
            if (_allResources != null)
            {
                foreach (Resource resource in _allResources)
                {
                    // The BpmnId text is the item key and the display name is the shown text.
                    var item = this.ulvList.Items.Add(resource.BpmnId.ToString(), resource.DisplayName);
                    item.Tag = resource;
                }
            }
        }

        #endregion

        #region Handle Events

        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (_allResources != null)
            {
                var addInfo = new ParticipantsList();
                addInfo.Value = _allResources;
                var dialog = new ControlDialog {Text = Resources.UI.Messages.ParticipantsCaption, Control = addInfo, MaximizeBox = false, FormBorderStyle = FormBorderStyle.FixedDialog};
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // AllParticipants is replaced first so that the Value assignment below refills
                    // the list from the edited resources.
                    AllParticipants = addInfo.Value;
                    // If no roles were ever assigned, the rename returns null and the Value setter
                    // then leaves the list unchanged.
                    Value = RenameResourceRoles(_resourceRoles, addInfo.ResourcesChanged);
                    ModelResourceRolesToRemove = addInfo.ResourceRolesRemoved;
                    ModelResourceBmpnIdChanged = addInfo.ResourcesChanged;
                }
            }
        }

        #endregion
        #region private methods
        /// <summary>
        /// Maps old resource ids to new ones. For example, with changes {R1 → R7} the roles [R1,
        /// R2] become [a new role holding R7, the original R2 object]. Either argument being null
        /// returns the roles unchanged.
        /// </summary>
        private static List<ResourceRole> RenameResourceRoles(List<ResourceRole> roles, Dictionary<string, string> changed)
        {
            if (roles == null || changed == null)
            {
                return roles;
            }
            var result = new List<ResourceRole>();
            foreach (var role in roles)
            {
                var bpmnId = BPMN20ModelUtil.GetResourceBpmnId(role);
                string newId;
                // Roles with no readable id, or with an id that is not in the map, are kept as
                // they are.
                if (!string.IsNullOrEmpty(bpmnId) && changed.TryGetValue(bpmnId, out newId))
                {
                    result.Add(new ResourceRole { Items = new object[] { new System.Xml.XmlQualifiedName(newId) } });
                }
                else
                {
                    result.Add(role);
                }
            }
            return result;
        }

        /// <summary>
        /// True when any stored role names the same id as the resource.
        /// </summary>
        private bool SelectedResource(Resource resource)
        {
            foreach (var item in _resourceRoles)
            {
                var bpmnId = BPMN20ModelUtil.GetResourceBpmnId(item);
                if (!string.IsNullOrEmpty(bpmnId) && bpmnId.CompareTo(resource.BpmnId) == 0)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
