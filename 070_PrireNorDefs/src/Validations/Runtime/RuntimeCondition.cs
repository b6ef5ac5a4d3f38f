/*
 * Composite node of a runtime condition tree: Operator combines Expressions, which hold simple
 * expressions and nested conditions. Equals and GetHashCode compare by value, recursing into each
 * child in order.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PrireNor.Defs.Validations.Runtime
{
	/// <summary>
	/// 
	/// </summary>
	[Serializable]
	public class RuntimeCondition : RuntimeAbstractExpression
	{
		private string _operator;
		/// <summary>
		/// The XmlArrayItem names tell the serializer which subtype each element is:
		/// simpleExpression or complexExpression.
		/// </summary>
		private List<RuntimeAbstractExpression> _expressions            = new List<RuntimeAbstractExpression>();
		
		/// <summary>
		/// Creates a new instance of the <see cref="RuntimeCondition"/> class.
		/// </summary>
		public RuntimeCondition()
		{
		}

		/// <summary>
		/// 
		/// </summary>
		[XmlElement("operator")]
		public string Operator
		{
			get { return _operator; }
			set { _operator = value; }
		}	

		/// <summary>
		/// 
		/// </summary>
		[XmlArray("expressions")]
		[XmlArrayItem("simpleExpression", typeof(RuntimeSimpleExpression))]
		[XmlArrayItem("complexExpression", typeof(RuntimeCondition))]
		public List<RuntimeAbstractExpression> Expressions
		{
			get{ return _expressions;}
			set{ _expressions = value; }
		}
		
		/// <summary>
		/// 
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals (object obj)
		{
			if(obj == null)
			{
				return false;
			}
			RuntimeCondition condition = obj as RuntimeCondition;
			if(condition == null)
			{
				return false;
			}
			// Two null operators count as equal; a null operator never equals a set one.
			if(this.Operator == null && condition.Operator != null)
			{
				return false;
			}
			if(this.Operator != null && !this.Operator.Equals(condition.Operator))
			{
				return false;
			}
			if(this.Expressions.Count != condition.Expressions.Count)
			{
				return false;
			}
			for(int i = 0; i<this.Expressions.Count; i++)
			{
				// Children are compared pairwise by position, so the same expressions in a
				// different order are unequal; nested conditions recurse through this method.
				if(!this.Expressions[i].Equals(condition.Expressions[i]))
				{
					return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode ()
		{
			// Seed 7, multiplied by the operator hash, then each child folded in as result*31 +
			// hash, so order matters as it does in Equals; with no operator and no children the
			// result is 7.
			int result = 7;
			if(this.Operator != null)
			{
				result *= this.Operator.GetHashCode();
			}
			if(this.Expressions != null)
			{
				// Combines the element hashes in order, consistent with Equals.
				foreach(RuntimeAbstractExpression expression in this.Expressions)
				{
					result = result * 31 + (expression != null ? expression.GetHashCode() : 0);
				}
			}
			return result;
		}
	}
}
