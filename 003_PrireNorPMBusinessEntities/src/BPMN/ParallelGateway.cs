using System;

namespace PrireNor.PM.BusinessEntities.BPMN
{
	/// <summary>
	/// BPMN 1.x parallel (AND) gateway: every outgoing gate is taken.
	/// </summary>
	[Serializable]
	public class ParallelGateway : Gateway
	{
		public override ElementType ElementType
		{
			get { return ElementType.ParallelGateway; }
		}

		public override GatewayType GatewayType
		{
			get { return GatewayType.Parallel; }
		}

		public override object Clone()
		{
			ParallelGateway clone = new ParallelGateway();
			clone.CopyFrom(this);
			return clone;
		}
	}
}
