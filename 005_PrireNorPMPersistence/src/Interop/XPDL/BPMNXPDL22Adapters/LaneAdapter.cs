using System.Collections.Generic;
using System.Linq;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.Util;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters
{
	using XpdlLane = BusinessEntities.XPDL22.Lane;

	/// <summary>
	/// Adapter for lanes
	/// </summary>
	class LaneAdapter
	{
		readonly XpdlCompliantFlag _xpdlCompliant;
		readonly ExtendedAttributesAdapter _extendedAttributesAdapter;
		readonly ElementGraphicsInfoAdapter _elementGraphicsInfoAdapter;
		readonly FormattingAdapter _formattingAdapter;
		readonly ElementIdAdapter _elementIdAdapter;

		public LaneAdapter(XpdlCompliantFlag xpdlCompliant, ExtendedAttributesAdapter extendedAttributesAdapter, ElementGraphicsInfoAdapter elementGraphicsInfoAdapter, FormattingAdapter formattingAdapter, ElementIdAdapter elementIdAdapter)
		{
			_xpdlCompliant = xpdlCompliant;
			_extendedAttributesAdapter = extendedAttributesAdapter;
			_elementGraphicsInfoAdapter = elementGraphicsInfoAdapter;
			_formattingAdapter = formattingAdapter;
			_elementIdAdapter = elementIdAdapter;
		}

		/// <summary>
		/// Lanes from every lane set of the participant's process are flattened into one list, in
		/// order.
		/// </summary>
		public List<XpdlLane> PersistList(Participant participant)
		{
			var lanes = new List<XpdlLane>();

			foreach (var laneSet in participant.Process.LaneSets)
			{
				foreach (var lane in laneSet.Lanes)
				{
					var laneXpdl = Persist(participant, lane);
					if (laneXpdl != null)
						lanes.Add(laneXpdl);
				}
			}
			return lanes;
		}

		public XpdlLane Persist(Participant participant, Lane lane)
		{
			var xpdlLane = new XpdlLane();
			xpdlLane.Id = lane.Id.ToString();
			xpdlLane.Name = lane.DisplayName;
			xpdlLane.ParentPool = participant.Id.ToString();

			// In compliant mode, documentation and extended attributes are left out so only XPDL
			// 2.2 content is written.
			if (!_xpdlCompliant)
			{
				// Non XPDL-2.2 information
				xpdlLane.Documentation = new PrireNor.PM.BusinessEntities.XPDL.Documentation();
				xpdlLane.Documentation.Value = lane.Documentation;
				xpdlLane.ExtendedAttributes = _extendedAttributesAdapter.Persist(lane);
			}

			xpdlLane.NodeGraphicsInfos = new BusinessEntities.XPDL22.NodeGraphicsInfos();
			xpdlLane.NodeGraphicsInfos.NodeGraphicsInfo.Add(_elementGraphicsInfoAdapter.Persist(lane));
			// Index 0 is the graphics info added just above.
			xpdlLane.NodeGraphicsInfos.NodeGraphicsInfo[0].Formatting =
				_formattingAdapter.Persist(lane.GraphicalProperties.Formatting);

			return xpdlLane;
		}

		public void LoadList(Collaboration diagram, Participant participant, BusinessEntities.XPDL22.Pool pool)
		{
			LaneSet laneSet = null;
			//share the same LaneSet for Participant and Lanes.
			if(participant.Process.LaneSets.Count == 0)
			{
				laneSet = new LaneSet();
				participant.Process.LaneSets.Add(laneSet);
			}
			else
			{
				laneSet = participant.Process.LaneSets[0];
			}

			if (pool.Lanes != null && pool.Lanes.Lane != null)
			{
				// Lanes are stacked top-down: each starts where the previous one ended. With
				// heights 100 and 150, the lanes start at 0 and 100.
				float start = 0;

				foreach (var lane in pool.Lanes.Lane)
				{
					var loadedLane = Load(diagram, participant, lane, start);
					laneSet.Lanes.Add(loadedLane);
					start += loadedLane.GraphicalProperties.Height;
				}

				int count = laneSet.Lanes.Count;
				if(count > 0)
				{
					// The participant's height becomes the bottom of the last lane, 250 in the
					// example above.
					participant.GraphicalProperties.Height = laneSet.Lanes[count - 1].GraphicalProperties.Bottom;
				}
			}
		}

		/// <summary>
		/// Loads a lane.
		/// </summary> 
		/// <remarks>
		/// This method assumes the lanes are loaded in order, if they're not then it might break.
		/// </remarks>
		public Lane Load(Collaboration diagram, Participant participant, XpdlLane xpdlLane, float start)
		{
			var lane = new Lane();

			lane.Id = _elementIdAdapter.GetId(xpdlLane.Id);
			lane.DisplayName = xpdlLane.Name;

			if (xpdlLane.Documentation != null)
			{
				lane.Documentation = xpdlLane.Documentation.Value;
			}

			_elementGraphicsInfoAdapter.Load(lane.GraphicalProperties, xpdlLane.NodeGraphicsInfos, 
				lane.DefaultGraphicalProperties);

			// This repeats the lane-set choice in LoadList, so calling Load on its own still sees
			// the same first lane set.
			LaneSet laneSet = null;
			//share the same LaneSet for Participant and Lanes.
			if (participant.Process.LaneSets.Count == 0)
			{
				laneSet = new LaneSet();
				participant.Process.LaneSets.Add(laneSet);
			}
			else
			{
				laneSet = participant.Process.LaneSets[0];
			}

			// Only the first lane gets this height adjustment, since the lane set is still empty
			// when it loads.
			if (laneSet.Lanes.Count == 0)
			{
				lane.GraphicalProperties.Y = 0;

				// If this is the first lane, obtain the Height from the XPDL's NodeGraphicInfos.Height, 
				// We're gonna be using this later on when we load all the lanes, then we'll calculate the height of the whole participant.
				if (xpdlLane.NodeGraphicsInfos != null && xpdlLane.NodeGraphicsInfos.NodeGraphicsInfo != null && xpdlLane.NodeGraphicsInfos.NodeGraphicsInfo.Count > 0)
				{
					lane.GraphicalProperties.Height = (float)xpdlLane.NodeGraphicsInfos.NodeGraphicsInfo[0].Height;

					// Add the Y coordinate as well, because it's not really zero in the modeler.
					if (xpdlLane.NodeGraphicsInfos.NodeGraphicsInfo[0].Coordinates != null)
					{
						lane.GraphicalProperties.Height += (float)xpdlLane.NodeGraphicsInfos.NodeGraphicsInfo[0].Coordinates.YCoordinate;
					}
				}
			}

			// Any Y read from the graphics info is replaced by the stacked start position.
			lane.GraphicalProperties.Y = start;

			// The modeler expects lanes' X coordinate to be 50 and to have a width with the base participant's width minus 50.
			if (lane.GraphicalProperties.X != 50)
			{
				lane.GraphicalProperties.X = 50;
				// The width changes only when X was not already 50, so a lane already at 50 keeps
				// its loaded width.
				lane.GraphicalProperties.Width = participant.GraphicalProperties.Width - 50;
			}

			// Traceability.
			lane.ParentParticipant = participant;

			// Some lane information is persisted in this way, and could be used if the file was generated by the modeler.
			_extendedAttributesAdapter.Load(diagram.Id, lane, xpdlLane.ExtendedAttributes);

			return lane;
		}
	}
}
