/*
 * Defines a data object artifact: a free-text state plus a list of properties, with grey default
 * drawing properties. Copying goes through CopyFrom: the base class copies its part first, then
 * this class replaces the state and deep-clones each property. Clone creates an empty instance and
 * fills it through CopyFrom, so both paths give the same result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace PrireNor.PM.BusinessEntities.BPMN
{
	[Serializable]
	public class DataObject : Artifact
	{

        #region IBusinessEntity

        public DataObject() 
        {
            // The property list is created here because its setter is private; CopyFrom calls
            // Clear and Add on it and relies on it never being null.
            this.Properties = new List<Property>();
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "ReadOnly")]
        public override ArtifactType ArtifactType
        {
            get
            {
                return ArtifactType.DataObject;
            }
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "ReadOnly")]
        public override ElementType ElementType
        {
            get
            {
                return ElementType.DataObject;
            }
        }

        #endregion

        #region Data Objects Atributes

        public string State
        {
            get;
            set;
        }

        public List<Property> Properties
        {
            get;
            private set;
        }

        #endregion Data Objects Atributes

        #region IGraphicalElement

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "ReadOnly")]
        public override Common.GraphicalProperties DefaultGraphicalProperties
        {
            get
            {
                // Starts from the base defaults and overrides only colours and size, so any other
                // default set by the base is kept (for example a 40 by 50 box with a mid-grey
                // border).
                Common.GraphicalProperties temp = base.DefaultGraphicalProperties;
                temp.BorderColor = Color.FromArgb(102, 102, 102);
                temp.BackgroundColor = Color.FromArgb(240, 240, 240);
                temp.Size = new SizeF(40, 50);
                return temp;
            }
        }
        #endregion IGraphicalElement

        #region ICopiable Members

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);
            // If the source is not a DataObject, only the base part is copied and State and
            // Properties stay unchanged.
            DataObject dataobj = obj as DataObject;

            if (dataobj != null)
            {
                this.State = dataobj.State;

                // Clearing first makes the copy replace the list; without it, copying twice would
                // leave each property in the list twice.
                this.Properties.Clear();

                foreach (Property p in dataobj.Properties)
                {
                    // Each property is cloned, so later edits to the copy's properties do not
                    // reach the source.
                    this.Properties.Add((Property)p.Clone());
                }
            }
        }

        public override object Clone()
        {
            DataObject newDataObject = new DataObject();
            newDataObject.CopyFrom(this);
            return newDataObject;
        }
        #endregion ICopiable Members
    }
}
