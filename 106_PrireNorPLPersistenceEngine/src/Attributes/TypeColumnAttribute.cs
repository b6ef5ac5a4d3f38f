/*
 * Tags a property or field with a type column name, given to the constructor and changeable
 * through its setter.
 */
using System;

namespace PrireNor.PL.PersistenceEngine.Attributes
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple= false)]
	public sealed class TypeColumnAttribute : Attribute
	{
		private string _name;

		public string Name 
		{
			get { return _name; }
			set { _name= value; }
		}

		public TypeColumnAttribute(string name)
		{
			_name= name;
		}
	}
}
