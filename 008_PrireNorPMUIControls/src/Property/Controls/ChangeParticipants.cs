using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Interfaces;

namespace PrireNor.PM.UI.Controls.Property.Controls
{
    /// <summary>
    /// Performers editor of the element properties: the participants selection of an activity or
    /// pool; when the participants themselves are edited through its add button, ResourcesChanged
    /// gives the new list with the renamed and removed resources.
    /// </summary>
    public class ChangeParticipants : SelectParticipants
    {
        public event EventHandler<ResourcesEventArgs> ResourcesChanged;

        public ChangeParticipants()
        {
            // Runs after the selection's own handler, which shows the participants dialog and, on
            // OK, replaces AllParticipants.
            foreach (Control button in this.Controls.Find("btnAdd", true))
            {
                button.MouseDown += (s, e) => this._lastParticipants = this.AllParticipants;
                button.Click += this.BtnAdd_ClickAfter;
            }
        }

        [Browsable(false), DefaultValue(null)]
        public IPersistenceManager<DiagramModel, ElementType> PersistenceManager { get; set; }

        [Browsable(false), DefaultValue(null)]
        public DiagramModel Model { get; set; }

        private void BtnAdd_ClickAfter(object sender, EventArgs e)
        {
            if (this._lastParticipants != this.AllParticipants && this.ResourcesChanged != null)
            {
                this.ResourcesChanged(this, new ResourcesEventArgs(this.AllParticipants, this.ModelResourceBmpnIdChanged, this.ModelResourceRolesToRemove));
            }
        }

        /// <summary>
        /// The participants list before the add button was pressed.
        /// </summary>
        private List<Resource> _lastParticipants;
    }
}
