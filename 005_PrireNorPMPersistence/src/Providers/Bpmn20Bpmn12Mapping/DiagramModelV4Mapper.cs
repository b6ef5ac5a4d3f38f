/*
 * Converts a whole diagram model between the version-3 (BPMN 1.2) layout and the BPMN 2.0 layout,
 * in either direction. The upgrade first rebuilds resources from participants and copies
 * preferences, users, extended-attribute definitions and custom artifact types. It then maps each
 * diagram against those resources, together with that diagram's attribute values and presentation
 * actions, and finally links call activities to the processes they call. The downgrade mirrors
 * this and ends by linking reusable sub-processes. Reference linking runs only after all diagrams
 * are added, because a target process may live in any diagram.
 */
using System;
using System.Collections.Generic;

using PrireNor.Commons;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.Actions;
using PrireNor.PM.BusinessEntities.BackwardCompatibility;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.Persistence.BackwardCompatibility.Documentation;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.CommonElements;

using ElementType = PrireNor.PM.BusinessEntities.BPMN.ElementType;
using Participant = PrireNor.PM.BusinessEntities.BPMN20.Participant;
using SubProcess = PrireNor.PM.BusinessEntities.BPMN20.SubProcess;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping
{
	internal class DiagramModelV4Mapper
	{
		public static void CopyFromDiagramModelV3(DiagramModel newModel, DiagramModelV3 oldModel)
		{
			// Clearing first means the resources come only from the old participants. A
			// participant for which the role mapper returns null is dropped.
			newModel.Resources.Clear();
			foreach (BusinessEntities.BPMN.Participant participant in oldModel.Participants)
			{
				var resourceRoleMapper = new ResourceRoleMapper();
				Resource resource = resourceRoleMapper.ToBpmn20(participant);

				if (resource != null)
					newModel.Resources.Add(resource);
			}

			newModel.PrintPreferences.CopyFrom(oldModel.PrintPreferences);
			newModel.UserPreferences.CopyFrom(oldModel.UserPreferences);
			// Users and custom artifact types are appended, not replaced, so entries already on
			// newModel stay.
			newModel.Users.AddRange(oldModel.Users);
			CopyExtendedAttributesFromPreviousVersion(newModel, oldModel);
			CopyCustomArtifactTypesFromPreviousVersion(newModel, oldModel);

			foreach (BusinessProcessDiagram diagram in oldModel.Diagrams)
			{
				CopyFromDiagramModelV3(newModel, oldModel, diagram);
			}

			// Runs once every diagram exists, so a call activity can be linked to a process in a
			// diagram mapped after it.
			LoadCallActivityReferences(newModel);
		}

		/// <summary>
		/// Maps one diagram against newModel.Resources, so the resources must already be loaded.
		/// Call-activity links are not resolved here; the LoadCallActivityReferences(model,
		/// diagram) overload does that for a single diagram.
		/// </summary>
		public static Collaboration CopyFromDiagramModelV3(DiagramModel newModel, DiagramModelV3 oldModel, BusinessProcessDiagram businessProcessDiagram)
		{
			var mapper = new Bpmn20Bpmn12Mapper();
			Collaboration diagram = mapper.ToBpmn20(businessProcessDiagram, newModel.Resources);

			newModel.Diagrams.Add(diagram);

			// Attribute values are looked up by the mapped diagram's Id, while presentation
			// actions below are looked up by the old diagram's Id.
			CopyExtendedAttributeValues(oldModel.ExtendedAttributes.Values, newModel.ExtendedAttributes.Values, diagram.Id);

			CopyPresentationActions(newModel, oldModel, businessProcessDiagram.Id);

			// The lock info round-trips through its string form rather than being assigned
			// directly.
			diagram.LockInfo.LoadFromString(businessProcessDiagram.LockInfo.ToString());

			return diagram;
		}

		public static void CopyToDiagramModelV3(DiagramModel newModel, DiagramModelV3 oldModel)
		{
			// Participants are rebuilt from the resources alone, and any resource that maps to
			// null is skipped.
			oldModel.Participants.Clear();
			foreach (Resource resource in newModel.Resources)
			{
				var resourceRoleMapper = new ResourceRoleMapper();
				BusinessEntities.BPMN.Participant participant = resourceRoleMapper.ToBpmn12(resource);

				if (participant != null)
					oldModel.Participants.Add(participant);
			}

			oldModel.PrintPreferences.CopyFrom(newModel.PrintPreferences);
			oldModel.UserPreferences.CopyFrom(newModel.UserPreferences);
			oldModel.Users.AddRange(newModel.Users);

			CopyPresentationActionsToPreviousVersion(newModel, oldModel);
			CopyExtendedAttributesToPreviousVersion(newModel, oldModel);
			CopyCustomArtifactTypesToPreviousVersion(newModel, oldModel);
			CopyDiagramsToPreviousVersion(newModel, oldModel);

			// Runs after CopyDiagramsToPreviousVersion has filled oldModel.Diagrams, so pools in
			// any diagram can be matched.
			LoadReusableSubProcessReferences(oldModel);
		}

		public static void LoadCallActivityReferences(DiagramModel model)
		{
			foreach (Collaboration diagram in model.Diagrams)
			{
				foreach (Participant participant in diagram.Participants)
				{
					LoadCallActivityReferences(model, participant.Process.FlowElements);
				}
			}
		}

		public static void LoadReusableSubProcessReferences(DiagramModelV3 oldModel)
		{
			foreach (BusinessProcessDiagram diagram in oldModel.Diagrams)
			{
				foreach (Pool participant in diagram.Pools)
				{
					LoadReusableSubProcessReferences(oldModel, participant.ProcessRef.GraphicalElements);
				}
			}
		}

		/// <summary>
		/// Resolves call activities in one diagram only, but still searches every diagram in the
		/// model for the called process.
		/// </summary>
		public static void LoadCallActivityReferences(DiagramModel model, Collaboration diagram)
		{
			foreach (Participant participant in diagram.Participants)
			{
				LoadCallActivityReferences(model, participant.Process.FlowElements);
			}
		}

		#region Private methods

		/// <summary>
		/// Appends each type as it is, without clearing the target list first.
		/// </summary>
		static void CopyCustomArtifactTypesFromPreviousVersion(DiagramModel model, DiagramModelV3 oldModel)
		{
			foreach (CustomArtifactType customArtifactType in oldModel.CustomArtifactTypes)
			{
				model.CustomArtifactTypes.Add(customArtifactType);
			}
		}

		private static void CopyExtendedAttributesFromPreviousVersion(DiagramModel model, DiagramModelV3 oldModel)
		{
			// Only definitions and element types are replaced here. Per-diagram values are copied
			// later, one diagram at a time, by CopyExtendedAttributeValues.
			var newExtendedAttributes = ExtendedAttributeV4Mapper.Upgrade(oldModel.ExtendedAttributes);

			model.ExtendedAttributes.Definitions.Clear();
			model.ExtendedAttributes.ElementTypes.Clear();

			model.ExtendedAttributes.Definitions.AddRange(newExtendedAttributes.Definitions);
			model.ExtendedAttributes.ElementTypes.AddRange(newExtendedAttributes.ElementTypes);
		}

		private static void CopyExtendedAttributeValues(Dictionary<Guid, DiagramAttributeValues> sourceValues, Dictionary<Guid, DiagramAttributeValues> targetValues, Guid diagramId)
		{
			// If the source has no entry for diagramId, the target still gets an empty value set
			// under that Id. Otherwise each element's values are cloned rather than shared.
			var newValues = new DiagramAttributeValues();

			if (sourceValues.ContainsKey(diagramId))
			{
				DiagramAttributeValues oldValues = sourceValues[diagramId];

				foreach (ElementAttributeValues value in oldValues)
				{
					newValues.Add(value.Clone());
				}
			}

			// Dictionary.Add throws if targetValues already holds diagramId, so each diagram may
			// be copied into a given model only once.
			targetValues.Add(diagramId, newValues);
		}

		private static void CopyPresentationActions(DiagramModel model, DiagramModelV3 oldModel, Guid diagramId)
		{
			// A diagram with no actions in the old model gets no entry in the new one.
			if (oldModel.PresentationActions.ContainsKey(diagramId))
			{
				DiagramActions actions = oldModel.PresentationActions.GetDiagramActions(diagramId);
				model.PresentationActions.Add(diagramId, actions);
			}
		}

		private static void LoadCallActivityReferences(DiagramModel model, List<FlowElement> graphicalElements)
		{
			foreach (FlowElement bpmn20GraphicalElement in graphicalElements)
			{
				if (bpmn20GraphicalElement.ElementType == BusinessEntities.BPMN20.ElementType.CallActivity)
				{
					var callActivity = (CallActivity)bpmn20GraphicalElement;

					// The called element's Name is taken as the process id and compared with each
					// process Id's ToString form. A missing CalledElement or an empty Name leaves
					// the call activity unlinked.
					string processId = callActivity.CalledElement != null ? callActivity.CalledElement.Name : string.Empty;

					if (!string.IsNullOrEmpty(processId))
					{
						foreach (Collaboration diagram in model.Diagrams)
						{
							ElementCollection<Participant> participants = diagram.Participants;

							// The first diagram with a matching participant wins, and the break
							// stops the search there. If nothing matches, CalledElementRef keeps
							// its previous value.
							Participant participant = participants.Find(participant1 => participant1.Process.Id.ToString().CompareTo(processId) == 0);

							if (participant != null)
							{
								callActivity.CalledElementRef = participant.Process;
								break;
							}
						}
					}
				}
				else if (bpmn20GraphicalElement.ElementType == BusinessEntities.BPMN20.ElementType.SubProcess)
				{
					// The walk descends only into sub-processes, so call activities nested at any
					// depth inside them are linked as well.
					LoadCallActivityReferences(model, ((SubProcess)bpmn20GraphicalElement).FlowElements);
				}
			}
		}

		private static void CopyExtendedAttributesToPreviousVersion(DiagramModel model, DiagramModelV3 oldModel)
		{
			// This mirrors the upgrade: the target's definitions and element types are wholly
			// replaced by the downgraded set.
			var oldExtendedAttributes = ExtendedAttributeV4Mapper.Downgrade(model.ExtendedAttributes);

			oldModel.ExtendedAttributes.Definitions.Clear();
			oldModel.ExtendedAttributes.ElementTypes.Clear();

			oldModel.ExtendedAttributes.Definitions.AddRange(oldExtendedAttributes.Definitions);
			oldModel.ExtendedAttributes.ElementTypes.AddRange(oldExtendedAttributes.ElementTypes);
		}

		private static void CopyCustomArtifactTypesToPreviousVersion(DiagramModel model, DiagramModelV3 oldModel)
		{
			foreach (CustomArtifactType customArtifactType in model.CustomArtifactTypes)
			{
				oldModel.CustomArtifactTypes.Add(customArtifactType);
			}
		}

		private static void CopyDiagramsToPreviousVersion(DiagramModel model, DiagramModelV3 oldModel)
		{
			foreach (Collaboration diagram in model.Diagrams)
			{
				var mapper = new Bpmn20Bpmn12Mapper();
				BusinessProcessDiagram businessProcessDiagram = mapper.ToBpmn12(diagram);

				oldModel.Diagrams.Add(businessProcessDiagram);

				// Values are keyed by the downgraded diagram's Id, and the same duplicate-key rule
				// as in CopyExtendedAttributeValues applies.
				CopyExtendedAttributeValues(model.ExtendedAttributes.Values, oldModel.ExtendedAttributes.Values, businessProcessDiagram.Id);
			}
		}

		private static void LoadReusableSubProcessReferences(DiagramModelV3 oldModel, List<GraphicalElement> graphicalElements)
		{
			foreach (GraphicalElement bpmn12GraphicalElement in graphicalElements)
			{
				if (bpmn12GraphicalElement.ElementType == ElementType.ReusableSubProcess)
				{
					var reusableSubProcess = (ReusableSubProcess)bpmn12GraphicalElement;

					// The target process id is read from the "ReusableRefKey" reference and
					// matched against each pool's process Id in string form.
					string processId = reusableSubProcess.References["ReusableRefKey"];

					if (!string.IsNullOrEmpty(processId))
					{
						foreach (BusinessProcessDiagram diagram in oldModel.Diagrams)
						{
							List<Pool> pools = diagram.Pools;

							Pool pool = pools.Find(participant => participant.ProcessRef.Id.ToString().CompareTo(processId) == 0);

							if (pool != null)
							{
								// Both the owning diagram and the process are recorded, and the
								// first matching diagram wins.
								reusableSubProcess.DiagramRef = diagram;
								reusableSubProcess.ProcessRef = pool.ProcessRef;
								break;
							}
						}
					}
				}
				else if (bpmn12GraphicalElement.ElementType == ElementType.EmbeddedSubProcess)
				{
					// The walk recurses only into embedded sub-processes; reusable sub-processes
					// are linked but not descended into.
					LoadReusableSubProcessReferences(oldModel, ((EmbeddedSubProcess)bpmn12GraphicalElement).GraphicalElements);
				}
			}
		}

		private static void CopyPresentationActionsToPreviousVersion(DiagramModel model, DiagramModelV3 oldModel)
		{
			foreach (Collaboration diagram in model.Diagrams)
			{
				// Only diagrams with actions get an entry, keyed by the BPMN 2.0 diagram's Id.
				if (model.PresentationActions.ContainsKey(diagram.Id))
				{
					DiagramActions actions = model.PresentationActions.GetDiagramActions(diagram.Id);
					oldModel.PresentationActions.Add(diagram.Id, actions);
				}
			}
		}

		#endregion
	}
}
