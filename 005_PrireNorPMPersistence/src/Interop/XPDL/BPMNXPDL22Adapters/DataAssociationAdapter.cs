/*
 * Converts data associations between the BPMN 2.0 model and XPDL 2.2 in both directions, and after
 * loading re-links them to the flow elements they name. Persist writes the association's id, name,
 * documentation, endpoint ids, extended attributes and one connector graphics entry, taking the
 * endpoints from the resolved Source and Target objects. Loading goes the other way and leaves
 * only string references (SourceRef, TargetRef). GetDataInputAssociationsToRemove and
 * GetDataOutputAssociationsToRemove then resolve those references against a list of flow elements.
 * They return the associations whose reference matches no element.
 */
using System;
using System.Collections.Generic;

using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.XPDL22;

using bpmn20 = PrireNor.PM.BusinessEntities.BPMN20;
using xpdl22 = PrireNor.PM.BusinessEntities.XPDL22;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters
{
	class DataAssociationAdapter
	{
		#region Attributes

		private readonly ExtendedAttributesAdapter _extendedAttributesAdapter;

		private readonly ConnectingObjectGraphicInfoAdapter _connectingObjectGraphicInfoAdapter;

		private readonly ElementIdAdapter _elementIdAdapter;

		#endregion

		#region Constructors

		public DataAssociationAdapter(ExtendedAttributesAdapter extendedAttributesAdapter, 
			ConnectingObjectGraphicInfoAdapter connectingObjectGraphicInfoAdapter,
			ElementIdAdapter elementIdAdapter)
		{
			_extendedAttributesAdapter = extendedAttributesAdapter;
			_connectingObjectGraphicInfoAdapter = connectingObjectGraphicInfoAdapter;
			_elementIdAdapter = elementIdAdapter;
		}

		#endregion

		#region Public methods

		/// <summary>
		/// ConvertAll keeps the input order and count, so the n-th XPDL association corresponds to
		/// the n-th BPMN input association.
		/// </summary>
		public List<xpdl22.DataAssociation> PersistInputList(List<bpmn20.DataInputAssociation> dataInputAssociations)
		{
			return dataInputAssociations.ConvertAll(dataInputAssociation => Persist(dataInputAssociation));
		}

		public List<xpdl22.DataAssociation> PersistOutputList(List<bpmn20.DataOutputAssociation> dataOutputAssociations)
		{
			return dataOutputAssociations.ConvertAll(dataOutputAssociation => Persist(dataOutputAssociation));
		}

		/// <summary>
		/// Builds a new XPDL association from any BPMN data association, input or output, since
		/// both lists funnel through here.
		/// </summary>
		public xpdl22.DataAssociation Persist(bpmn20.DataAssociation bpmnDataAssociation)
		{
			xpdl22.DataAssociation xpdlDataAssociation;

			xpdlDataAssociation = new xpdl22.DataAssociation();

			xpdlDataAssociation.Id = bpmnDataAssociation.Id.ToString();
			xpdlDataAssociation.Name = bpmnDataAssociation.DisplayName;
			// A Description object is always created, even when Documentation is null, so the XPDL
			// side never has a null Description after persisting.
			xpdlDataAssociation.Description = new Description();
			xpdlDataAssociation.Description.Value = bpmnDataAssociation.Documentation;
			// From and To come from the resolved Source and Target objects, not from SourceRef or
			// TargetRef, so an association whose endpoints were never resolved is written without
			// From or To.
			if (bpmnDataAssociation.Source != null) { xpdlDataAssociation.From = bpmnDataAssociation.Source.Id.ToString(); }
			if (bpmnDataAssociation.Target != null) { xpdlDataAssociation.To = bpmnDataAssociation.Target.Id.ToString(); }
			xpdlDataAssociation.ExtendedAttributes = _extendedAttributesAdapter.Persist(bpmnDataAssociation);
			xpdlDataAssociation.ConnectorGraphicsInfos = new ConnectorGraphicsInfos();
			// Exactly one connector graphics entry is added per association.
			xpdlDataAssociation.ConnectorGraphicsInfos.ConnectorGraphicsInfo.Add(_connectingObjectGraphicInfoAdapter.Persist(bpmnDataAssociation));
			
			return xpdlDataAssociation;
		}

		public DataInputAssociation LoadDataInputAssociation(xpdl22.DataAssociation xpdlAssociation)
		{
			DataInputAssociation bpmnDataInputAssociation;

			bpmnDataInputAssociation = new DataInputAssociation();

			LoadDataAssociationProperties(xpdlAssociation, bpmnDataInputAssociation);

			return bpmnDataInputAssociation;
		}

		public DataOutputAssociation LoadDataOutputAssociation(xpdl22.DataAssociation xpdlAssociation)
		{
			DataOutputAssociation bpmnDataOutputAssociation;

			bpmnDataOutputAssociation = new DataOutputAssociation();

			LoadDataAssociationProperties(xpdlAssociation, bpmnDataOutputAssociation);

			return bpmnDataOutputAssociation;
		}

		/// <summary>
		/// Resolves each input association's source reference to a flow element and collects the
		/// ones that cannot be resolved. Only the source side is checked here; the target is not
		/// touched.
		/// </summary>
		public List<DataInputAssociation> GetDataInputAssociationsToRemove(IFlowNodeWithDataInputs flowNode, List<FlowElement> flowElements)
		{
			var dataInputAssociationsToRemove = new List<DataInputAssociation>();
			foreach (DataInputAssociation dataInputAssociation in flowNode.DataInputAssociations)
			{
				// Only the first entry of SourceRef is used; a null or empty SourceRef is skipped
				// and the association is neither linked nor flagged.
				if(dataInputAssociation.SourceRef != null && dataInputAssociation.SourceRef.Length > 0)
				{
					Guid sourceElementId = _elementIdAdapter.GetId(dataInputAssociation.SourceRef[0]);
					// Source is assigned even when the search fails, so a flagged association is
					// left with Source set to null.
					dataInputAssociation.Source = flowElements.Find(element => element.Id.CompareTo(sourceElementId) == 0);
					if (dataInputAssociation.Source == null)
					{
						dataInputAssociationsToRemove.Add(dataInputAssociation);
					}
				}
			}

			return dataInputAssociationsToRemove;
		}

		/// <summary>
		/// Mirrors the input case but resolves the target side: an association whose TargetRef id
		/// matches no element in flowElements is returned, and a null or empty TargetRef is
		/// ignored.
		/// </summary>
		public List<DataOutputAssociation> GetDataOutputAssociationsToRemove(IFlowNodeWithDataOutputs flowNode, List<FlowElement> flowElements)
		{
			var dataOutputAssociationsToRemove = new List<DataOutputAssociation>();
			foreach (DataOutputAssociation dataOutputAssociation in flowNode.DataOutputAssociations)
			{
				if (!String.IsNullOrEmpty(dataOutputAssociation.TargetRef))
				{
					Guid targetElementId = _elementIdAdapter.GetId(dataOutputAssociation.TargetRef);
					// Target is overwritten with the search result, so an unmatched association
					// ends up with a null Target as well as being returned.
					dataOutputAssociation.Target = flowElements.Find(element => element.Id.CompareTo(targetElementId) == 0);
					if (dataOutputAssociation.Target == null)
					{
						dataOutputAssociationsToRemove.Add(dataOutputAssociation);
					}
				}
			}

			return dataOutputAssociationsToRemove;
		}

		#endregion
		
		#region Auxiliary methods

		/// <summary>
		/// Shared by both load methods so input and output associations are filled the same way;
		/// endpoint objects are left unset until the resolve methods run.
		/// </summary>
		private void LoadDataAssociationProperties(xpdl22.DataAssociation xpdlAssociation, bpmn20.DataAssociation bpmnAssociation)
		{
			bpmnAssociation.Id = _elementIdAdapter.GetId(xpdlAssociation.Id);
			bpmnAssociation.DisplayName = xpdlAssociation.Name;
			// A missing XPDL Description yields an empty string rather than null.
			bpmnAssociation.Documentation = xpdlAssociation.Description != null
				? xpdlAssociation.Description.Value
				: String.Empty;
			// SourceRef is always a one-element array holding From, even when From is null, which
			// is why the input resolve step reads index 0.
			bpmnAssociation.SourceRef = new[] {xpdlAssociation.From};
			bpmnAssociation.TargetRef = xpdlAssociation.To;
			_connectingObjectGraphicInfoAdapter.Load(bpmnAssociation, xpdlAssociation.ConnectorGraphicsInfos);
		}

		#endregion
	}
}
