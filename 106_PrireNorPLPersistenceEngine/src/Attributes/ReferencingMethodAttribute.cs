using System;

namespace PrireNor.PL.PersistenceEngine.Attributes
{
	/// <summary>
	/// Indicates the way a Property should be referenced
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple= true)]
	public sealed class ReferencingMethodAttribute : Attribute
	{
		/// <summary>
		/// AllowMultiple is true on this attribute, so one member can carry several referencing
		/// methods.
		/// </summary>
		private ReferencingMethodType _type;

		public ReferencingMethodType Type
		{
			get { return _type; }
			set { _type = value; }
		}

		public ReferencingMethodAttribute(ReferencingMethodType type)
		{
			_type = type;
		}

	}
}
