/*
 * Renders an XML simulation result as formatted text in a read-only rich text box. Each element
 * with attributes becomes a bold heading taken from its naming attributes, followed by its other
 * attributes as indented "name: value" lines, walking the tree depth-first.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace PrireNor.PM.UI.Controls.Property.PAF
{
    public partial class SimulationResultControl : UserControl
    {
        public SimulationResultControl()
        {
            InitializeComponent();
        }

        public void ShowSimulationResults(string simulationResults)
        {
            XmlDocument simulationResultDocument = new XmlDocument();
            // With no resolver, external DTDs or entities referenced by the XML are not fetched;
            // malformed XML makes LoadXml throw.
            simulationResultDocument.XmlResolver = null;
            simulationResultDocument.LoadXml(simulationResults);
            ShowSimulationResults(simulationResultDocument);
        }

        public void ShowSimulationResults(XmlDocument simulationResults)
        {
            // Clears earlier output so repeated calls replace the text rather than append to it.
            rtbSimulationResult.Clear();

            buildSilumationResult(simulationResults);

            // Moves the caret to the start with nothing selected once all text is appended.
            rtbSimulationResult.Select(0, 0);
        }

        private void buildSilumationResult(XmlNode simulationResultDocument)
        {
            foreach (XmlNode nodeChild in simulationResultDocument.ChildNodes)
            {
                // Nodes without an attribute collection, such as the document itself, are only
                // walked for their children.
                if (nodeChild.Attributes != null)
                {
                    // The heading falls back from friendlyName to fullyQualifiedName to name,
                    // skipping missing or empty ones; a name attribute that is present but empty
                    // still gives an empty heading.
                    XmlAttribute nameAttribute = nodeChild.Attributes["friendlyName"];
                    if (nameAttribute == null || nameAttribute.Value.Equals(string.Empty))
                        nameAttribute = nodeChild.Attributes["fullyQualifiedName"];
                    if (nameAttribute == null || nameAttribute.Value.Equals(string.Empty))
                        nameAttribute = nodeChild.Attributes["name"];

                    if (nameAttribute != null)
                    {
                        rtbSimulationResult.SelectionFont = new Font(rtbSimulationResult.SelectionFont, FontStyle.Bold);
                        rtbSimulationResult.AppendText("\r\n" + nameAttribute.Value + "\r\n\r\n");
                        rtbSimulationResult.SelectionFont = new Font(rtbSimulationResult.SelectionFont, FontStyle.Regular);
                    }

                    foreach (XmlAttribute nodeAttribute in nodeChild.Attributes)
                    {
                        // The three naming attributes and type are left out; for example, an
                        // element with name "A" and cost "3" prints bold "A", then a tab and
                        // "cost: 3".
                        if (nodeAttribute.Name != "friendlyName" && nodeAttribute.Name != "name" && nodeAttribute.Name != "fullyQualifiedName" && nodeAttribute.Name != "type")
                        {
                            rtbSimulationResult.SelectionFont = new Font(rtbSimulationResult.SelectionFont, FontStyle.Regular);
                            rtbSimulationResult.AppendText("\t" + nodeAttribute.Name + ": ");
                            rtbSimulationResult.SelectionFont = new Font(rtbSimulationResult.SelectionFont, FontStyle.Regular);
                            rtbSimulationResult.AppendText(nodeAttribute.Value + "\r\n");
                        }
                    }
                }
                if (nodeChild.HasChildNodes)
                    buildSilumationResult(nodeChild);
            }
        }
    }
}
