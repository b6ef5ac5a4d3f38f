using System;

namespace PrireNor.PM.BusinessEntities.BPMN
{
	/// <summary>
	/// Describes the kind of graphical element a stencil item creates: its type and, for that type,
	/// the artifact, swimlane, connecting object or flow object it is.
	/// </summary>
	[Serializable]
	public struct GraphicalElementDescriptor
	{
		public GraphicalElementType Type;
		public ArtifactType ArtifactDescription;
		public SwimlaneType SwimlaneDescription;
		public ConnectingObjectType ConnectingObjectDescription;
		public FlowObjectDescriptor FlowObjectDescription;
	}
}
