using System;
using PrireNor.Defs;
using Prirenor.DA.Defs;

namespace PrireNor.EntityManager.Entities
{
	/// <summary>
	/// Holds the metadata of an attribute.
	/// </summary>
	public class AttributeMetaData
	{
		private int idAttrib; 
		private string attribName; 
		private EDataType type; 
		private int displayType;
		private int maxLength;
		private bool hasDefault;
		private string defaultValue; 
		private EntityMetaData entRelatedMetaData; 
		
		/// <summary>
		/// Init the AttributeMetaData instance attributes 
		/// </summary>
		public AttributeMetaData()
		{
		}

		/// <summary>
		/// No validation is done; maxLength and displayType are stored as given, and
		/// entRelatedMetaData may be null.
		/// </summary>
		public AttributeMetaData( int idAttrib, string attribName, EDataType type, int displayType, int maxLength, 
			bool hasDefault, string defaultValue, EntityMetaData entRelatedMetaData)
		{
			this.idAttrib = idAttrib;
			this.attribName = attribName;
			this.type = type;
			this.displayType = displayType;
			this.maxLength = maxLength;
			this.hasDefault = hasDefault;
			this.defaultValue = defaultValue;
			this.entRelatedMetaData = entRelatedMetaData;
		}

		#region Getters 

		/// <summary>
		/// Gets the IdAttrib attribute value (the Id of the related Attribute 
		/// </summary>        
		public int getIdAttrib()
		{
			return idAttrib;
		}

		/// <summary>
		/// Gets the Name attribute value (the Attribute name 
		/// </summary>        
		public string getAttribName()
		{
			return attribName;
		}

		/// <summary>
		/// Gets the Type attribure value (the datatype of the attribute
		/// </summary>        
		public EDataType getType()
		{
			return type;
		}

		/// <summary>
		/// Gets the displayType attribure value (the data display type for the attribute
		/// </summary>        
		public int getDisplayType()
		{
			return displayType;
		}

		/// <summary>
		/// Gets the MaxLength attribure value (the maximum length of the attribute
		/// </summary>        
		public int getMaxLength()
		{
			return maxLength;
		}

		/// <summary>
		/// Gets the HasDefault attribure value (verifies if the attribute has default value)
		/// </summary>        
		public bool getHasDefault()
		{
			return hasDefault;
		}

		/// <summary>
		/// Gets the DefaultValue attribure value (the default value of the attribute)
		/// </summary>        
		public string getDefaultValue()
		{
			return defaultValue;
		}

		/// <summary>
		/// Gets the EntRelatedMetaData attribute value (the related entity metadata)
		/// </summary>        
		public EntityMetaData getEntRelatedMetaData()
		{
			return entRelatedMetaData;
		}

		#endregion Getters

		#region Setters

		/// <summary>
		/// Sets the idAttrib attribute value (the id attribute)
		/// </summary>        
		private void setIdAttrib(int idAttrib)
		{
			this.idAttrib = idAttrib;
		}

		/// <summary>
		/// Sets the Name attribute value (the Attribute name)
		/// </summary>        
		private void setAttribName(string attribName)
		{
			this.attribName = attribName;
		}

		/// <summary>
		/// Sets the Type attribure value (the datatype of the attribute)
		/// </summary>        
		private void setType(EDataType type)
		{
			this.type = type;
		}

		/// <summary>
		/// Sets the displayType attribure value (the data display type for the attribute)
		/// </summary>        
		private void setDisplayType(int displayType)
		{
			this.displayType = displayType;
		}
		/// <summary>
		/// Sets the MaxLength attribure value (the maximum length of the attribute
		/// </summary>        
		private void setMaxLength(int maxLength)
		{
			this.maxLength = maxLength;
		}
		/// <summary>
		/// Sets the HasDefault attribure value (verifies if the attribute has default value)
		/// </summary>        
		private void setHasDefault(bool hasDefault)
		{
			this.hasDefault = hasDefault;
		}

		/// <summary>
		/// Sets the DefaultValue attribure value (the default value of the attribute)
		/// </summary>        
		private void setDefaultValue(string defaultValue)
		{
			this.defaultValue = defaultValue;
		}

		/// <summary>
		/// Sets the EntRelatedMetaData attribute value (the related entity metadata)
		/// </summary>        
		private void setEntRelatedMetaData(EntityMetaData entRelatedMetaData)
		{
			this.entRelatedMetaData = entRelatedMetaData;
		}

		#endregion Setters
	}

}
