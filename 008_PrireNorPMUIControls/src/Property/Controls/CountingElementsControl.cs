/*
 * Counts the graphical elements of every diagram in the assigned model by element type. It shows
 * one row per type name with its total. Assigning DiagramModel recounts from scratch and replaces
 * all rows.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.UI.Controls.Property.Controls
{
    /// <summary>
    /// Lists how many elements of each kind the diagrams of a model hold
    /// </summary>
    public class CountingElementsControl : UserControl
    {
        private readonly ListView _list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
        private DiagramModel _diagramModel;

        public CountingElementsControl()
        {
            _list.Columns.Add(PrireNor.PM.Resources.Simulation.ResultTexts.ElementTypeDisplayName, 200);
            _list.Columns.Add(PrireNor.PM.Resources.Simulation.CaptionStrings.Quantity, 80);
            Controls.Add(_list);
            // The ControlDialog that shows it is sized from this size: wide enough for both
            // columns and its Ok button.
            Size = new System.Drawing.Size(400, 300);
        }

        public DiagramModel DiagramModel
        {
            get { return _diagramModel; }
            set
            {
                _diagramModel = value;
                // Keys are the enum names of the element types. The sorted dictionary puts the
                // rows in alphabetical order by the default string comparer.
                var counts = new SortedDictionary<string, int>();
                if (value != null && value.Diagrams != null)
                {
                    foreach (PrireNor.PM.BusinessEntities.BPMN20.Collaboration diagram in value.Diagrams)
                    {
                        foreach (GraphicalElementBase element in diagram.GetElements())
                        {
                            string kind = element.ElementType.ToString();
                            int count;
                            // A missing key leaves count at 0. Example: the first element of a
                            // type stores 1 and a third stores 3.
                            counts.TryGetValue(kind, out count);
                            counts[kind] = count + 1;
                        }
                    }
                }
                // The rows are cleared even when the model is null or has no diagrams, leaving an
                // empty list.
                _list.Items.Clear();
                foreach (var pair in counts)
                {
                    _list.Items.Add(new ListViewItem(new[] { pair.Key, pair.Value.ToString() }));
                }
            }
        }
    }
}
