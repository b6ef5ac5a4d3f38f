/*
 * Shows a list of named instance parameters as a stack of PropertyParametersControl rows inside
 * panelEx and keeps the rows tied to a List<InstanceParameters>. SetInstanceParameters builds one
 * row per entity, and the add link asks for a name and appends both an entity and a row. Row
 * events rename or delete the matching entity. Each row's Name equals its parameter's Name, and
 * values, renames and deletes use that match to pair a row with its entity. GetInstanceParameters
 * copies each row's current value into its entity before returning the list.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.UI.Controls.Common;
using Prirenor.PM.BusinessEntities.PAF;
using PrireNor.PM.Resources.PAF;

namespace PrireNor.PM.UI.Controls.Property.PAF
{
    public partial class PropertyParametersListControl : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// Fixed height added to panelEx's height to get this control's height, so a 70 pixel
        /// panelEx gives a 112 pixel control.
        /// </summary>
        private int _height;
        /// <summary>
        /// The entity list that the rows mirror. After SetInstanceParameters it is the caller's own
        /// list object, so adds, renames and deletes change that list directly.
        /// </summary>
        private List<InstanceParameters> _instanceParameters = new List<InstanceParameters>();

        public PropertyParametersListControl()
		{
			InitializeComponent();

            _height = 42;
			
        }

        public void Clean()
        {    

            // Until SetInstanceParameters is called again, the control holds an empty list.
            _instanceParameters = new List<InstanceParameters>();
            this.panelEx.Controls.Clear();
            // Resets to the empty layout, with panelEx at 3 pixels and this control at 42.
            // CreateInstanceParameterListControls starts from the same state.
            this.Size = new System.Drawing.Size(this.Width, _height);
            this.panelEx.Size = new System.Drawing.Size(this.panelEx.Width, 3); 
        }

        public List<InstanceParameters> GetInstanceParameters()
        {
            //Update parameters value from user controls to business entities
            UpdateInstanceParametersList();


            // Returns the same list object the control works on, not a copy.
            return _instanceParameters;
        }

        public void SetInstanceParameters(List<InstanceParameters> instanceParameters)
        {
            _instanceParameters = instanceParameters;
            CreateInstanceParameterListControls();
        }

        private void AddInstanceParameter()
        {
            // AskParameterName returns the empty oldName both on Cancel and on an OK with a blank
            // name, so in either case nothing is added.
            string parameterName = AskParameterName(string.Empty);

            //Check if dialog response is ok or cancel
            if (!string.IsNullOrEmpty(parameterName))
            {
                //Create parameter and its user control.
                InstanceParameters parameter = CreateInstanceParameter(parameterName);
                CreateInstanceParameterControl(parameter);
            }
        }

        private void CreateInstanceParameterListControls()
        {
            // A null list leaves the current rows and sizes as they are.
            if (_instanceParameters != null)
            {
                //Clear container
                this.panelEx.Controls.Clear();
                this.Size = new System.Drawing.Size(this.Width, _height);
                this.panelEx.Size = new System.Drawing.Size(this.panelEx.Width, 3); 

                //Create a user property control for each parameter in list
                foreach (InstanceParameters parameter in _instanceParameters)
                {
                    CreateInstanceParameterControl(parameter);
                }
            }
        }

        private void CreateInstanceParameterControl(InstanceParameters parameter)
        {
            //Create a user property control for a parameter
            PropertyParametersControl propertyControl = new PropertyParametersControl();
            propertyControl.EditName += new EventHandler(propertyControl_EditName);
            propertyControl.DeleteParameter += new EventHandler(propertyControl_DeleteParameter);
            propertyControl.SizeChanged += new EventHandler(propertyControl_SizeChanged);
            // The row and its inner control take the parameter's Name. UpdateInstanceParameter and
            // the edit and delete handlers rely on this match to pair rows with entities.
            propertyControl.ParameterControl.ParameterName = parameter.Name;
            propertyControl.ParameterControl.Name = parameter.Name;
            propertyControl.ParameterControl.ParameterValueType = ParameterValueType.All;

            // Only the first entry of Items is shown in the row.
            if (parameter.Items != null && parameter.Items.Count > 0)
            {
                //Get parameter value
                propertyControl.ParameterControl.SetParameterValue(parameter.Items[0]);
            }

            propertyControl.Dock = System.Windows.Forms.DockStyle.Top;
            propertyControl.Name = parameter.Name;


            //Add property user control
            this.panelEx.Controls.Add(propertyControl);
            // Index 0 makes this row the last to be docked among the Dock.Top controls, so each
            // new row appears below the existing ones.
            this.panelEx.Controls.SetChildIndex(propertyControl, 0);

        }

        private InstanceParameters CreateInstanceParameter(string name)
        {
            //Create parameter
            InstanceParameters instanceParameter = new InstanceParameters();
            instanceParameter.Name = name;

            //Add parameter to list
            _instanceParameters.Add(instanceParameter);

            return instanceParameter;
        }

        /// <summary>
        /// Shows a modal name prompt and returns the accepted name. Cancel returns oldName, and an
        /// unchanged name ignoring case also returns oldName as written, so renaming "Size" to
        /// "SIZE" keeps "Size". An empty or duplicate name shows an error and asks again
        /// recursively.
        /// </summary>
        private string AskParameterName(string oldName)
        {
            Common.ControlDialog dlg = new Common.ControlDialog();
            dlg.Text = ParameterFields.PropertyParameters_Title;
            dlg.MaximizeBox = false;
            dlg.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;

            StringControl stringControl = new StringControl();
            stringControl.LabelName = ParameterFields.InstanceParameters_Name;
            stringControl.Text = oldName;
            dlg.Control = stringControl;

            //Show dialog
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                //If name is equal
                if (oldName.ToLower().CompareTo(stringControl.Text.ToLower()) == 0)
                    return oldName;

                //Check if name is correct
                bool validName = !string.IsNullOrEmpty(stringControl.Text) && IsValidName(stringControl.Text);
                // The duplicate check covers every entity, the row being renamed included. Because
                // the equal-to-oldName case has already returned, a row never clashes with its own
                // name.
                if (!validName)
                {
                    using (FrmMessageBox messageBox = new FrmMessageBox(this, ParameterFields.PropertyParameters_InvalidName, ParameterFields.PropertyParameters_Title,
                                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1,
                                         System.Windows.Forms.MessageBoxOptions.DefaultDesktopOnly))
                    {
                        messageBox.ShowDialog();
                    }

                    return AskParameterName(oldName);
                }
                return stringControl.Text;
            }

            return oldName;
        }

        /// <summary>
        /// True when no entity has the same name ignoring case; a null list accepts any name.
        /// </summary>
        private bool IsValidName(string name)
        {

            if (_instanceParameters != null)
            {

                foreach (InstanceParameters parameter in _instanceParameters)
                {

                    if (parameter.Name.ToLower().CompareTo(name.ToLower()) == 0)
                        return false;
                }
            }
            return true;
        }

        private void UpdateInstanceParametersList()
        {

            foreach (InstanceParameters parameter in _instanceParameters)
            {
                UpdateInstanceParameter(parameter);
            }
        }

        private void UpdateInstanceParameter(InstanceParameters parameter)
        {

            // The ControlCollection string indexer finds the row by its Name key and gives null
            // when no row has that name; in that case the entity keeps its Items.
            PropertyParametersControl propertyControl = this.panelEx.Controls[parameter.Name] as PropertyParametersControl;

            if (propertyControl != null)
            {
                ParameterValue parameterValue = propertyControl.ParameterControl.GetParameterValue();

                // A null value, as from an empty editor, leaves the entity's Items unchanged;
                // otherwise Items becomes a one-element list.
                if (parameterValue != null)
                    parameter.Items = new List<ParameterValue>(new ParameterValue[] { parameterValue });
            }

        }

        private void RemoveInstanceParameterControl(PropertyParametersControl controlToRemove)
        {

            //Check if control is not null
            if (controlToRemove != null)
            {
                this.panelEx.Controls.Remove(controlToRemove);

                // Shrinking panelEx raises panelEx_SizeChanged, which shrinks this control by the
                // same amount.
                this.panelEx.Size = new System.Drawing.Size(this.panelEx.Width, this.panelEx.Height - controlToRemove.Height);
            }

        }

        #region Events
        
        private void btnAdd_Click(object sender, EventArgs e)
        {
            AddInstanceParameter();
        }


        void propertyControl_EditName(object sender, EventArgs e)
        {
            PropertyParametersControl propertyControl = sender as PropertyParametersControl;


            if (propertyControl != null)
            {
                // The old name is captured before the row is renamed, because the entity is then
                // found by that old name.
                string oldParameterName = propertyControl.Name;
                // On Cancel this returns the current name, so the assignments below change
                // nothing.
                string newParameterName = AskParameterName(propertyControl.Name);
                propertyControl.ParameterControl.ParameterName = newParameterName;
                propertyControl.ParameterControl.Name = newParameterName;
                propertyControl.Name = newParameterName;

                // Matches ignoring case, the same rule IsValidName uses, so the row and entity
                // names stay paired.
                InstanceParameters auxParameter = _instanceParameters.Find(delegate(InstanceParameters parameter) { return (parameter.Name.ToLower().CompareTo(oldParameterName.ToLower()) == 0); });

                if (auxParameter != null)
                {
                    auxParameter.Name = newParameterName;
                }
            }
        }

        void propertyControl_DeleteParameter(object sender, EventArgs e)
        {
            PropertyParametersControl propertyControl = sender as PropertyParametersControl;


            // The entity is found by the row's Name ignoring case, and only the first match is
            // removed. The row itself is removed even when no entity matches.
            if (propertyControl != null)
            {
                //Remove parameter from list
                InstanceParameters auxParameter = _instanceParameters.Find(delegate(InstanceParameters parameter) { return (parameter.Name.ToLower().CompareTo(propertyControl.Name.ToLower()) == 0); });

                if (auxParameter != null)
                {
                    _instanceParameters.Remove(auxParameter);
                }

                //Remove user control
                RemoveInstanceParameterControl(propertyControl);
            }
        }

        /// <summary>
        /// Sets panelEx to the sum of all row heights, so rows of 30 and 40 give 70. That change
        /// then resizes this control through panelEx_SizeChanged.
        /// </summary>
        void propertyControl_SizeChanged(object sender, EventArgs e)
        {
            //Calculate control's height
            int height = 0;
            foreach (System.Windows.Forms.Control ctrl in this.panelEx.Controls)
            {
                height += ctrl.Height;
            }

            this.panelEx.Height = height;
        }




        #endregion

        private void linkAdd_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            AddInstanceParameter();
        }

        private void panelEx_SizeChanged(object sender, EventArgs e)
        {
            // Keeps this control _height pixels taller than panelEx, for example 3 + 42 = 45 when
            // there are no rows.
            this.Height = panelEx.Height + _height;
        }

    }
}
