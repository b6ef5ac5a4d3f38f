using System;
using System.Collections.Generic;

namespace PrireNor.PM.BusinessEntities.BackwardCompatibility.CustomProperties
{
	public class CustomPropertyCollection : List<CustomProperty>
	{
		#region Indexer

		/// <summary>
		/// Devuelve directamente una custom property dependiendo de su ID
		/// </summary>
		public CustomProperty this[Guid customPropertyId]
		{
			get
			{
				return GetItem(customPropertyId);
			}
		}

		#endregion
		#region Public Methods

		/// <summary>
		/// Gets the custom property.
		/// </summary>
		/// <param name="customPropertyId">The custom property id.</param>
		/// <param name="customArtifactTypeId">The custom artifact type id.</param>
		public CustomProperty GetCustomProperty(Guid customPropertyId, Guid customArtifactTypeId)
		{
			return this.GetItem(customPropertyId, customArtifactTypeId);
		}

		/// <summary>
		/// This returns a new list that is empty when nothing matches. The properties in it are the
		/// same instances as in this list, not copies.
		/// </summary>
		public CustomPropertyCollection GetCustomProperties(Guid customPropertyId)
		{
			CustomPropertyCollection newList = new CustomPropertyCollection();
			foreach (CustomProperty cprop in this)
			{
				if (cprop.Id.CompareTo(customPropertyId)==0)
					newList.Add (cprop);
			}
			return newList;
		}

		/// <summary>
		/// Gets the properties by type.
		/// </summary>
		/// <param name="customPropertyType">Type of the custom property.</param>
		public CustomPropertyCollection GetPropertiesByType(CustomPropertyType customPropertyType)
		{
			CustomPropertyCollection newList = new CustomPropertyCollection();
			foreach (CustomProperty cprop in this)
			{
				if (cprop.CustomPropertyType == customPropertyType)
					newList.Add(cprop);
			}
			return newList;
		}

		/// <summary>
		/// Determines whether the specified custom property id contains.
		/// </summary>
		/// <param name="customPropertyId">The custom property id.</param>
		/// <returns>
		/// 	<c>true</c> if the specified custom property id contains; otherwise, <c>false</c>.
		/// </returns>
		public bool Contains(Guid customPropertyId)
		{
			return (GetItem(customPropertyId) != null);
		}

		/// <summary>
		/// Removes the specified custom property id.
		/// </summary>
		/// <param name="customPropertyId">The custom property id.</param>
		public void Remove(Guid customPropertyId)
		{
			// This uses the single-id lookup, so it can find a table column. Removing that column
			// instance from this list then has no effect unless it is also a top-level item.
			CustomProperty item = this.GetItem(customPropertyId);
			if (item != null) 
				this.Remove(item);
		}

		/// <summary>
		/// Removes the specified custom property id.
		/// </summary>
		/// <param name="customPropertyId">The custom property id.</param>
		/// <param name="customArtifactTypeId">The custom artifact type id.</param>
		public void Remove(Guid customPropertyId, Guid customArtifactTypeId)
		{
			CustomProperty item = this.GetItem(customPropertyId, customArtifactTypeId);
			if (item != null) 
				this.Remove(item);
		}

		/// <summary>
		/// Gets the custom property value.
		/// </summary>
		/// <param name="propertyId">The property id.</param>
		/// <param name="values">The values.</param>
		public static CustomPropertyValue GetCustomPropertyValue(Guid propertyId, List<CustomPropertyValue> values)
		{
			// A null values list returns null, just as no match does.
			if (values == null) 
				return null;

			foreach (CustomPropertyValue value in values)
			{
				if (value.CustomPropertyId.CompareTo(propertyId) == 0)
					return value;
			}
			return null;
		}

		#endregion
		#region Private Methods

		/// <summary>
		/// The scan checks top-level ids first, then columns of Table properties. A column id can
		/// therefore match when no top-level property does. The first match in list order wins.
		/// </summary>
		private CustomProperty GetItem(Guid customPropertyId)
		{
			foreach (CustomProperty cprop in this)
			{
				if (cprop.Id.CompareTo(customPropertyId)==0)
					return cprop;

                // Si la Prop es de tipo tabla entonces buscas la columna en los 
                // valores de la tabla (current)
                if (cprop.CustomPropertyType == CustomPropertyType.Table)
                {
                    foreach (var columnValue in cprop.TableColumns)
                    {
                        // Each column of the table is matched on its own id.
                        if (columnValue.Id.CompareTo(customPropertyId) == 0)
                            return columnValue;
                    }
                }
			}

			return null;
		}

        /// <summary>
        /// Gets the item.
        /// </summary>
        /// <param name="customPropertyId">The custom property id.</param>
        /// <param name="customArtifactTypeId">The custom artifact type id.</param>
        /// <returns>Devuelve la propiedad de la lista de Propieades de acuerdo a los ids proporcionados</returns>
        private CustomProperty GetItem(Guid customPropertyId, Guid customArtifactTypeId)
        {	
		    foreach (CustomProperty cprop in this)
		    {	
                // A property with no CustomArtifactTypeId never matches here, even when its Id is
                // equal.
                if (cprop.Id.CompareTo(customPropertyId) == 0 && ( cprop.CustomArtifactTypeId != null && cprop.CustomArtifactTypeId.Value.CompareTo(customArtifactTypeId)==0 ))
				    return cprop;
		    }	

		    return null;
	    }	

		#endregion
	}
}
