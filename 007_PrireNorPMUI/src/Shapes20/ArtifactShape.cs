using System;
using System.Linq;
using PrireNor.PM.BusinessEntities.BPMN20;
using System.Runtime.Serialization;

namespace PrireNor.PM.UI.Shapes20
{
	/// <summary>
	/// Base type for every shape that represents
	/// BPMN artifact element
	/// </summary>
	[Serializable()]
	public abstract class ArtifactShape : BaseShape, ISerializable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ArtifactShape" /> class.
		/// </summary>
		/// <param name="bpmnElement">The BPMN element.</param>
		public ArtifactShape(Artifact bpmnElement) : base((GraphicalElementBase)bpmnElement)
		{
			//Nothing to do
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="ArtifactShape" /> class.
		/// </summary>
		/// <param name="bpmnElementType">Type of the BPMN element.</param>
		public ArtifactShape(ElementDescriptor bpmnElementType) : base(bpmnElementType)
		{
			//Nothing to do
		}
		/// <summary>
		/// Initializes a new instance from serialized data
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public ArtifactShape(SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
			//Nothing to do
		}
		/// <summary>
		/// Clones an instance of this shape, shallow copy
		/// </summary>
		/// <param name="prototype"></param>
		public ArtifactShape(ArtifactShape prototype) : base(prototype)
		{
			//Nothing to do
		}
	}
}
