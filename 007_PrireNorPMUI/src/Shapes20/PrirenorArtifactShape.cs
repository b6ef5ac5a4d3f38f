using System;
using System.Linq;
using System.Runtime.Serialization;

using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.UI.Shapes20
{
	/// <summary>
	/// Base type for every shape that represents
	/// Prirenor artifact element (the artifact shape of PrireNorArtifactShape's name)
	/// </summary>
	[Serializable()]
	public abstract class PrirenorArtifactShape : PrireNorArtifactShape
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PrirenorArtifactShape" /> class.
		/// </summary>
		/// <param name="bpmnElement">The BPMN element.</param>
		protected PrirenorArtifactShape(PrireNorArtifact bpmnElement) : base(bpmnElement)
		{
			//Nothing to do
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="PrirenorArtifactShape" /> class.
		/// </summary>
		/// <param name="bpmnElementType">Type of the BPMN element.</param>
		protected PrirenorArtifactShape(ElementDescriptor bpmnElementType) : base(bpmnElementType)
		{
			//Nothing to do
		}
		/// <summary>
		/// Initializes a new instance from serialized data
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected PrirenorArtifactShape(SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
			//Nothing to do
		}
		/// <summary>
		/// Clones an instance from this shape. Shallow copy recommended
		/// </summary>
		/// <param name="prototype"></param>
		protected PrirenorArtifactShape(PrirenorArtifactShape prototype) : base(prototype)
		{
			//Nothing to do
		}
	}
}
