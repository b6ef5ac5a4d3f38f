using System;
using System.Collections;
using PrireNor.PM.BusinessEntities.BPMN;
using Object = System.Object;


namespace PrireNor.PM.BusinessEntities
{
	/// <summary>
	/// Holds a typed list of BusinessProcessDiagram, built on CollectionBase, with lookup by
	/// position, by Id and by Name.
	/// </summary>
	public class BusinessProcessDiagramCollection : CollectionBase
	{
		public BusinessProcessDiagram this [int index]
		{
			get{ return (BusinessProcessDiagram) this.List[index]; }
			set{ this.List[index] = value; }
		}

		public int Add(BusinessProcessDiagram value)
		{
			return List.Add(value);
		}

		public int IndexOf(BusinessProcessDiagram value)
		{
			return List.IndexOf(value);
		}

		public void Insert(int index, BusinessProcessDiagram value)
		{
			List.Insert(index, value);
		}

		public void Remove(BusinessProcessDiagram value)
		{
			List.Remove(value);
		}

		public bool Contains(BusinessProcessDiagram diagram)
		{
			// Checks by Id first, so a different instance with an equal Id counts as contained. A
			// null diagram throws here.
			if (this[diagram.Id] != null)
				return true;

			return this.List.Contains(diagram);
		}

		/// <summary>
		/// Scans in order and returns the first diagram whose Id compares equal to id, or null if
		/// there is none.
		/// </summary>
		public BusinessProcessDiagram this[Object id]
		{
			get 
			{
				BusinessProcessDiagram diagram = null;
				foreach (BusinessProcessDiagram d in this.List)
				{
					if (d.Id.CompareTo(id) == 0)
					{
						diagram = d;
						break;
					}
				}
				return diagram; 
			}
		}

		/// <summary>
		/// Uses exact, case-sensitive string equality and returns the first match, or null.
		/// </summary>
		public BusinessProcessDiagram this[string name]
		{
			get 
			{
				BusinessProcessDiagram diagram = null;
				foreach (BusinessProcessDiagram d in this.List)
				{
					if (d.Name == name)
					{
						diagram = d;
						break;
					}
				}
				return diagram; 
			}
		}
	}
}
