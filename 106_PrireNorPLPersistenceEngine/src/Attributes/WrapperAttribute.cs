/*
 * A marker for properties or fields that carries no settings of its own.
 */
using System;

namespace PrireNor.PL.PersistenceEngine.Attributes
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple= false)]
	public sealed class WrapperAttribute : Attribute
	{
		public WrapperAttribute()
		{
		}
	}
}
