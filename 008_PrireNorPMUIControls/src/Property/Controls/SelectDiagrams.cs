using System;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.UI.Controls.Property.Controls
{
    /// <summary>
    /// Lets the user tick the diagrams of a model that a documentation run covers. The list shows
    /// DiagramCollection in its order; SelectedDiagrams are the ticked ones, in that same order.
    /// </summary>
    public class SelectDiagrams : UserControl
    {
        private readonly CheckedListBox _clbDiagrams = new CheckedListBox();
        private CollaborationCollection _diagrams;

        public SelectDiagrams()
        {
            _clbDiagrams.Dock = DockStyle.Fill;
            _clbDiagrams.CheckOnClick = true;
            _clbDiagrams.DisplayMember = "DisplayName";
            this.Controls.Add(_clbDiagrams);
        }

        /// <summary>
        /// The diagrams that can be chosen; setting it lists them, none ticked.
        /// </summary>
        public CollaborationCollection DiagramCollection
        {
            get { return _diagrams; }
            set
            {
                _diagrams = value;
                _clbDiagrams.Items.Clear();
                if (value != null)
                {
                    foreach (PrireNor.PM.BusinessEntities.BPMN20.Collaboration diagram in value)
                    {
                        _clbDiagrams.Items.Add(diagram, false);
                    }
                }
            }
        }

        /// <summary>
        /// The ticked diagrams; setting it ticks the listed diagrams that hold the same ids.
        /// </summary>
        public CollaborationCollection SelectedDiagrams
        {
            get
            {
                CollaborationCollection selected = new CollaborationCollection();
                foreach (PrireNor.PM.BusinessEntities.BPMN20.Collaboration diagram in _clbDiagrams.CheckedItems)
                {
                    selected.Add(diagram);
                }
                return selected;
            }
            set
            {
                for (int i = 0; i < _clbDiagrams.Items.Count; i++)
                {
                    Guid id = ((PrireNor.PM.BusinessEntities.BPMN20.Collaboration)_clbDiagrams.Items[i]).Id;
                    _clbDiagrams.SetItemChecked(i, value != null && value[id] != null);
                }
            }
        }
    }
}
