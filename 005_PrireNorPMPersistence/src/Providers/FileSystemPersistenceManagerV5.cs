/*
 * Version 5 of the file-system persistence manager adds BPSim simulation data to the v4 format.
 * BPSimData.xml holds the serialized BPSimData. BPSimDataResult.xml holds each scenario's result
 * text, keyed by scenario id. When loading, a version 4 file goes straight to the base LoadModel,
 * and older versions go down the base upgrade chain. Both load and persist handle the data file
 * first and the results second.
 */
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using PrireNor.PM.Persistence.BackwardCompatibility;
using PrireNor.PM.Persistence.DiagramInterchange;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;

namespace PrireNor.PM.Persistence.Providers
{
	public class FileSystemPersistenceManagerV5 : FileSystemPersistenceManagerV4
	{
		public override int SupportedPersistenceVersion
		{
			get { return 5; }
		}

		protected override DiagramModel LoadModelFromPreviousVersion(DiagramModel model)
		{
			// Version 4 files need no conversion, so they skip the upgrade chain and load
			// directly.
			if (model.ModelInfo.FilePersistenceVersion == 4)
			{
				//Nothing to change, keep loading as v4
				return base.LoadModel(model);
			}
			return base.LoadModelFromPreviousVersion(model);
		}

		protected override void LoadSimulationData(DiagramModel model, Collaboration diagram, string tempDiagramFolderName)
		{
			// The order matters: results are attached to scenarios inside diagram.BPSimData, so
			// the data has to be loaded first.
			LoadBPSimData(model, diagram, tempDiagramFolderName);
			LoadBPSimDataResult(model, diagram, tempDiagramFolderName);
		}

		private void LoadBPSimData(DiagramModel model, Collaboration diagram, string tempDiagramFolderName)
		{
			var filePath = Path.Combine(tempDiagramFolderName, "BPSimData.xml");
			// If the file is missing, diagram.BPSimData keeps whatever value it already had.
			if (File.Exists(filePath))
			{
				diagram.BPSimData = PersistenceUtil.DeserializeFromXml<BPSimData>(filePath);
			}
		}

		private void LoadBPSimDataResult(DiagramModel model, Collaboration diagram, string tempDiagramFolderName)
		{
			var filePath = Path.Combine(tempDiagramFolderName, "BPSimDataResult.xml");
			if (!File.Exists(filePath))
			{
				return;
			}
			var doc = new XmlDocument();
			// A null XmlResolver stops the document from resolving external resources while it
			// loads.
			doc.XmlResolver = null;
			doc.Load(filePath);
			var nodes = doc.SelectNodes("/ScenarioResults/Result");
			foreach (XmlNode node in nodes)
			{
				// Result nodes with an empty scenarioId are skipped. A result whose id matches no
				// scenario is dropped.
				if (!string.IsNullOrEmpty(node.Attributes["scenarioId"].Value))
				{
					var scenario = FindScenarioById(node.Attributes["scenarioId"].Value, diagram.BPSimData);
					if (scenario != null)
						scenario.SimulationResult = node.InnerText;
				}
			}
		}

		/// <summary>
		/// Linear search that returns the first scenario whose Id matches exactly, or null when
		/// none does.
		/// </summary>
		private Scenario FindScenarioById(string scenarioId, BPSimData bpSimData)
		{
			foreach (var scenario in bpSimData.Scenarios)
			{
				if (scenarioId == scenario.Id)
					return scenario;
			}

			return null;
		}

		protected override void PersistSimulationData(DiagramModel model, Collaboration diagram)
		{
			PersistBPSimData(model, diagram);
			PersistBPSimDataResult(model, diagram);
		}

		private void PersistBPSimData(DiagramModel model, Collaboration diagram)
		{
			var folderPath = PersistenceUtil.GetFolderPath(model, diagram.Id, ModelerSpecialFolder.Diagram);
			var filePath = Path.Combine(folderPath, "BPSimData.xml");
			// Any existing file is deleted before writing, so the new file replaces stale data.
			if (File.Exists(filePath))
				File.Delete(filePath);
			// The simulation level is marked as specified before serialization.
			diagram.BPSimData.SimulationLevelSpecified = true;
			DISerializationUtil.Serialize(diagram.BPSimData, filePath);
		}

		private void PersistBPSimDataResult(DiagramModel model, Collaboration diagram)
		{
			var folderPath = PersistenceUtil.GetFolderPath(model, diagram.Id, ModelerSpecialFolder.Diagram);
			var filePath = Path.Combine(folderPath, "BPSimDataResult.xml");
			if (File.Exists(filePath))
				File.Delete(filePath);
			var doc = new XmlDocument();
			var xmldecl = doc.CreateXmlDeclaration("1.0", "utf-8", null);
			var element = doc.CreateElement("ScenarioResults");
			// DocumentElement is still null here, and InsertBefore with a null reference appends.
			// The declaration therefore becomes the first node, and the root element follows it.
			doc.InsertBefore(xmldecl, doc.DocumentElement);
			doc.AppendChild(element);
			foreach (var scenario in diagram.BPSimData.Scenarios)
			{
				// Scenarios with a null or empty result are not written. The file is written even
				// when no scenario has a result, and then holds only the empty ScenarioResults
				// root.
				if (!string.IsNullOrEmpty(scenario.SimulationResult))
				{
					var text = doc.CreateTextNode(scenario.SimulationResult);
					var el = doc.CreateElement("Result");
					el.SetAttribute("scenarioId", scenario.Id);
					el.AppendChild(text);
					doc.DocumentElement.AppendChild(el);
				}
			}
			// FileMode.Create truncates any existing file, and FileShare.None blocks other access
			// while it is being saved.
			using (var sw = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
			{
				doc.Save(sw);
			}
		}
	}
}
