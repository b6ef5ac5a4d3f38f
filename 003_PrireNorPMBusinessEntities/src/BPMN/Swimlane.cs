using System;

namespace PrireNor.PM.BusinessEntities.BPMN
{
	/// <summary>
	/// Clase abstracta de Swimlane
	/// </summary>
	[Serializable]
	public abstract class Swimlane : GraphicalElement
	{
		/// <summary>
		/// Tipo de swimlane
		/// </summary>
		public abstract SwimlaneType SwimlaneType
		{
			// Each concrete swimlane returns a fixed kind.
			get;
		}
	}
}
