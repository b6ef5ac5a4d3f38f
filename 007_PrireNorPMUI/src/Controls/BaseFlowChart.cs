using System.Collections.Generic;
using Crainiate.ERM4;
using Crainiate.ERM4.Flowcharting;
using PrireNor.PM.UI.Logic;

namespace PrireNor.PM.UI.Controls
{
    /// <summary>
    /// Base of the modeler's diagram controls: a flowchart that knows the modeler runtime it
    /// draws for and lists its selected elements.
    /// </summary>
    public class BaseFlowChart : Flowchart
    {
        public BaseFlowChart(ModelerRuntime modelerRuntime)
        {
            ModelerRuntime = modelerRuntime;
        }

        /// <summary>
        /// The runtime whose factories, preferences and resources the diagram uses.
        /// </summary>
        public ModelerRuntime ModelerRuntime { get; private set; }

        /// <summary>
        /// When set, the diagram is shown but not edited.
        /// </summary>
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// The selected shapes.
        /// </summary>
        public List<Shape> GetSelectedShapes()
        {
            List<Shape> selected = new List<Shape>();
            foreach (Element shape in Shapes.Values)
            {
                if (shape.Selected && shape is Shape)
                {
                    selected.Add((Shape)shape);
                }
            }
            return selected;
        }

        /// <summary>
        /// The selected lines.
        /// </summary>
        public List<Line> GetSelectedLines()
        {
            List<Line> selected = new List<Line>();
            foreach (Element line in Lines.Values)
            {
                if (line.Selected && line is Line)
                {
                    selected.Add((Line)line);
                }
            }
            return selected;
        }

        /// <summary>
        /// The selected shapes, then the selected lines.
        /// </summary>
        public List<Element> GetSelectedElements()
        {
            List<Element> selected = new List<Element>();
            foreach (Element shape in Shapes.Values)
            {
                if (shape.Selected)
                {
                    selected.Add(shape);
                }
            }
            foreach (Element line in Lines.Values)
            {
                if (line.Selected)
                {
                    selected.Add(line);
                }
            }
            return selected;
        }
    }
}
