/*
 * Lets the user pick which element types a custom property applies to, editing the ElementTypes
 * collection in place. The checked list is built once, on Load. It lists the public static fields
 * of the ElementType enum that carry ElementTypeAttribute, then the model's custom artifact types.
 * Each item is checked when its type or artifact id is in ElementTypes. After that, every check
 * change adds the entry to ElementTypes or removes it. The default element type is added to
 * ElementTypes if missing and can never be unchecked. Set the properties before the control loads,
 * because later changes are not shown.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Documentation;

namespace PrireNor.PM.UI.Controls.CustomProperties
{
    /// <summary>
    /// Sharing of a custom property: a checked list of the element types (those with an element
    /// type category) and the model's custom artifact types; the checked ones are the types the
    /// property applies to. The type of the element the property was made on stays checked.
    /// </summary>
    public class ShareCustomProperty : UserControl
    {
        private CheckedListBox clbTypes;
        /// <summary>
        /// True while FillTypes sets the initial check states, so those SetItemChecked calls do not
        /// write back into ElementTypes.
        /// </summary>
        private bool _filling;

        public ShareCustomProperty()
        {
            this.clbTypes = new CheckedListBox();
            this.clbTypes.CheckOnClick = true;
            this.clbTypes.Dock = DockStyle.Fill;
            this.clbTypes.Name = "clbTypes";
            this.clbTypes.ItemCheck += this.ClbTypes_ItemCheck;
            this.Controls.Add(this.clbTypes);
            this.Size = new System.Drawing.Size(300, 360);
            // Load fires once, so the list reflects the property values at the moment the control
            // is first shown.
            this.Load += (s, e) => this.FillTypes();
        }

        public DiagramModel Model { get; set; }

        public CustomArtifactTypeCollection CustomArtifactTypeCollection { get; set; }

        /// <summary>
        /// The types the property applies to; edited as the list is checked.
        /// </summary>
        public AttributeElementCollection<ElementType> ElementTypes { get; set; }

        public ExtendedAttribute<ElementType> ExtendedAttribute { get; set; }

        public ElementType DefaultElementType { get; set; }

        /// <summary>
        /// Exactly one of ElementType and CustomArtifactTypeId is set: enum items have the former,
        /// artifact items the latter. The list displays Text through ToString.
        /// </summary>
        private sealed class TypeItem
        {
            public ElementType? ElementType;
            public Guid? CustomArtifactTypeId;
            public string Text;
            public override string ToString() { return Text; }
        }

        private void FillTypes()
        {
            _filling = true;
            clbTypes.Items.Clear();
            if (ElementTypes == null)
            {
                // Replacing a null collection means a caller reading ElementTypes after load gets
                // the collection that the check boxes edit.
                ElementTypes = new AttributeElementCollection<ElementType>();
            }
            if (!ElementTypes.Contains(DefaultElementType))
            {
                // This guarantees the default type is stored even if the caller's collection
                // lacked it, which matches its forced check state.
                ElementTypes.Add(new AttributeElementTypeItem<ElementType>(DefaultElementType));
            }
            foreach (FieldInfo field in typeof(ElementType).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                // Only enum members marked with ElementTypeAttribute become list items. The value
                // is read from the static field.
                if (field.GetCustomAttributes(typeof(ElementTypeAttribute), false).Length == 0) continue;
                ElementType type = (ElementType)field.GetValue(null);
                int index = clbTypes.Items.Add(new TypeItem { ElementType = type, Text = type.ToString() });
                // The default type is always checked, and so is every type already in the
                // collection.
                clbTypes.SetItemChecked(index, type.Equals(DefaultElementType) || ElementTypes.Contains(type));
            }
            if (CustomArtifactTypeCollection != null)
            {
                foreach (CustomArtifactType artifactType in CustomArtifactTypeCollection)
                {
                    int index = clbTypes.Items.Add(new TypeItem { CustomArtifactTypeId = artifactType.Id, Text = artifactType.Name });
                    // Artifact types are matched by their id, not by an enum value.
                    clbTypes.SetItemChecked(index, ElementTypes.Contains(artifactType.Id));
                }
            }
            _filling = false;
        }

        private void ClbTypes_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Check changes made while the list is being filled are not user edits.
            if (_filling) return;
            TypeItem item = (TypeItem)clbTypes.Items[e.Index];
            // ItemCheck fires before the state changes, so resetting NewValue to Checked cancels
            // an attempt to uncheck the default type.
            if (item.ElementType.HasValue && item.ElementType.Value.Equals(DefaultElementType))
            {
                // The element the property was made on keeps it.
                e.NewValue = CheckState.Checked;
                return;
            }
            // NewValue is the state the item is about to take.
            bool check = e.NewValue == CheckState.Checked;
            if (item.ElementType.HasValue)
            {
                // The Contains test keeps a type from being added twice when its item is checked
                // again.
                if (check && !ElementTypes.Contains(item.ElementType.Value)) ElementTypes.Add(new AttributeElementTypeItem<ElementType>(item.ElementType.Value));
                if (!check) ElementTypes.Remove(item.ElementType.Value);
            }
            else
            {
                // An item without an ElementType is an artifact item, so its id is always set
                // here.
                Guid id = item.CustomArtifactTypeId.Value;
                if (check && !ElementTypes.Contains(id)) ElementTypes.Add(new AttributeElementTypeItem<ElementType>(id));
                if (!check) ElementTypes.Remove(id);
            }
        }
    }
}
