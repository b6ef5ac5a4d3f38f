using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PrireNor.Defs.Validations.Runtime
{
	/// <summary>
	/// 
	/// </summary>
	[Serializable]
	public class RuntimeAction : ICloneable
	{
		private RuntimeCondition _condition;
		private List<RuntimeActionCommand> _commands	= new List<RuntimeActionCommand>();
		private List<RuntimeActionCommand> _elseActionCommands = new List<RuntimeActionCommand>();
		private List<string> _dependencies              = new List<string>();
	    /// <summary>
	    /// Public field as well as the property; the getter recreates the list if this field is set
	    /// to null.
	    /// </summary>
	    public List<string> _dependenciesById              = new List<string>();
		private string _xpathContext;
		private string _render;
		private bool _enabled;

		/// <summary>
		/// 
		/// </summary>
		[XmlElement("condition")]
		public RuntimeCondition Condition
		{
			get{ return _condition; }
			set{ _condition = value; }
		}
			
		/// <summary>
		/// This should be set when the render is not actually in the document
		/// so that the action doesn't apply for it.
		/// Specially used on a grid -which has a guid and may not appear
		/// in the runtime document.
		/// </summary>
		[XmlArray("actionCommands")]
		[XmlArrayItem("actionCommand",typeof(RuntimeActionCommand))]
		public List<RuntimeActionCommand> Commands
		{
			get{ return _commands; }
			set{ _commands = value; }
		}
        
		/// <summary>
		/// Commands to be executed if condition evaluates as false
		/// </summary>
		[XmlArray("elseCommands")]
		[XmlArrayItem("actionCommand", typeof(RuntimeActionCommand))]
		public List<RuntimeActionCommand> ElseActionCommands
		{
			get { return _elseActionCommands; }
			set { _elseActionCommands = value; }
		}

		/// <summary>
		/// 
		/// </summary>
		[XmlArray("dependencies")]
		[XmlArrayItem("xpath", typeof(string))]
		public List<string> Dependencies
		{
			get
			{
				// Recreates the list if a caller or the serializer set it to null, so readers
				// never get null.
				if(_dependencies != null)
				{
					return _dependencies;
				}
				return _dependencies = new List<string>();
			}
			set
			{
				_dependencies = value;
			}
		}

	    /// <summary>
	    /// 
	    /// </summary>
	    [XmlArray("dependenciesById")]
	    [XmlArrayItem("id", typeof(string))]
	    public List<string> DependenciesById
	    {
	        get
	        {
	            if (_dependenciesById != null)
	            {
	                return _dependenciesById;
	            }
	            return _dependenciesById = new List<string>();
	        }
	        set
	        {
	            _dependenciesById = value;
	        }
	    }

		/// <summary>
		/// 
		/// </summary>
		[XmlIgnore]
		public string XpathContext
		{
			get
			{
				return _xpathContext;
			}
			set
			{
				_xpathContext = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="RuntimeAction"/> is enabled.
		/// </summary>
		/// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
		[XmlIgnore]
		public bool Enabled {
			get {
				return _enabled;
			}
			set {
				_enabled = value;
			}
		}

		/// <summary>
		/// Gets or sets the render.
		/// </summary>
		/// <value>The render.</value>
		[XmlAttribute("render")]
		public string Render {
			get { return _render; }
			set { _render = value; }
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
			RuntimeAction ac = obj as RuntimeAction;
			if(ac == null)
			{
				return false;
			}
			// Equality checks only the condition and commands in order; else commands,
			// dependencies, render and Enabled are ignored. A null condition here matches any
			// other condition.
			if(this.Condition != null && ac.Condition == null)
			{
				return false;
			}
			if(this.Condition != null && !this.Condition.Equals(ac.Condition))
			{
				return false;
			}
			if(this.Commands.Count != ac.Commands.Count)
			{
				return false;
			}
			for(int i = 0; i<this.Commands.Count; i++)
			{
				if(!this.Commands[i].Equals(ac.Commands[i]))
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
			int result = 1;
			if(this.Commands != null)
			{
				// Combines the hashes of the commands in order, as Equals compares them.
				foreach(RuntimeActionCommand command in this.Commands)
				{
					result = result * 31 + (command != null ? command.GetHashCode() : 0);
				}
			}
			if(this.Condition != null)
			{
				result *= this.Condition.GetHashCode();
			}
			return result;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public object Clone() {
			// Shallow copy: command lists, dependencies and condition are shared with the
			// original.
			return MemberwiseClone() as RuntimeAction;
		}
	}
}
