using System.Xml.Serialization;
using System.Collections.Generic;
using System;

namespace PrireNor.PM.BusinessEntities.BackwardCompatibility.CustomProperties
{
	/// <summary>
	/// Serialized under the root name CustomPropertyValues. Lookups by element id are linear scans,
	/// so each call costs O(n).
	/// </summary>
	[XmlRoot (ElementName = "CustomPropertyValues")]
	public class ElementPropertyValuesCollection : List<ElementPropertyValues>
	{
		#region Indexer

		/// <summary>
		/// Devuelve los valores asociados a un elemento, busca por el Id del elemento
		/// </summary>
		public ElementPropertyValues this[Guid elementId]
		{
			get
			{
				return this.GetItem(elementId);
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Determines whether the specified element Id is contains.
		/// </summary>
		/// <param name="elementId">The element id.</param>
		/// <returns>
		/// 	<c>true</c> if the specified element id contains; otherwise, <c>false</c>.
		/// </returns>
		public bool Contains(Guid elementId)
		{
			// This is true only when GetItem finds an entry whose ElementId equals the given id.
			return (GetItem(elementId) != null);
		}

		/// <summary>
		/// Removes the specified element id.
		/// </summary>
		/// <param name="elementId">The element id.</param>
		public void Remove(Guid elementId)
		{
			// An id with no entry is ignored. Only the first match is removed, so any duplicates
			// for the same element stay in the list.
			ElementPropertyValues item = this.GetItem(elementId);
			if (item != null)
				this.Remove(item);
		}

		#endregion
		#region Private Methods

		/// <summary>
		///	Obtiene un elmento buscado por el Id del elemento
		/// </summary>
		private ElementPropertyValues GetItem (Guid elementId)
		{
			// The scan returns the first entry with an equal ElementId. It returns null if there
			// is none, including on an empty list.
			foreach (ElementPropertyValues values in this)
			{
				if (values.ElementId.CompareTo (elementId)==0)
					return values;
			}
			
			return null;
		}

		#endregion
	}
}
