using Prirenor.BusinessEntities.Entities;
using Prirenor.BusinessEntities.Forms;
using Prirenor.DA.Defs;
using PrireNor.Configuration;

namespace PrireNor.EntityManager.MD
{
	/// <summary>
	/// Describes an attribute type: its data type, its category flags, its size limits and its
	/// default value.
	/// </summary>
	public interface IAttributeTypeMD
	{      
        /// <summary>
        /// Related types: the basic form of this type and its encrypted form.
        /// </summary>
        IAttributeTypeMD BasicAttributeType { get; }
        IAttributeTypeMD EncryptedAttributeType { get; }

        EAttributeType AttributeType { get; }
        EDataType DataType { get; }

        bool IsBasicType { get; }
        bool IsText { get; }
        bool IsNumeric { get; }
        bool IsBoolean { get; }
        bool IsDateTime { get; }
        bool IsFileUpload { get; }
        bool IsImageUpload { get; }
        /// <summary>
        /// MaxSize is relevant only when IsSizable is true.
        /// </summary>
        bool IsSizable { get; }
        int MaxSize { get; }
        bool CanHaveDefaultValue { get; }
        object DefaultValue { get; }
        bool IsEncrypted { get; }
        bool IsLocalizable { get; }
        
        /// <summary>
        /// Calculates the Length in bytes or characters based on the maxLength in characters passed as parameter and the DataType that the attribute type has.
        /// </summary>
        /// <param name="maxLength">Max characters length</param>
        /// <returns>Max characters or bytes length depending on the attribute type this method is called</returns>
        int CalculateMaxLengthBytes(int maxLength);
	}

	/// <summary>
	/// Resolves attribute type descriptors from an attribute type, a database data type or a form
	/// render type.
	/// </summary>
	public interface IAttributeTypeManager
	{
	    IAttributeTypeMD GetAttributeType(EAttributeType attrType);
	    IAttributeTypeMD GetAttributeType(EDataType dataType);
        IAttributeTypeMD GetAttributeTypeFromRenderType(RenderType renderType);
    }

	/// <summary>
	/// Storage-side type and size used when the attribute is written to the database, which may
	/// differ from DataType.
	/// </summary>
	internal interface IInternalAttributeTypeMD
	{
        EDataType DBDataType { get; }
        int DBSize { get; }
	}
}
