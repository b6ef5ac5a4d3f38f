/*
 * Declares metadata for an attribute type: its data type, classification flags, size limits,
 * default value and encryption. Each type links to related types through BasicAttributeType and
 * EncryptedAttributeType. A separate interface exposes the database-level data type and size.
 */
namespace PrireNor.Defs.EntityManager.MD {

    using Prirenor.DA.Defs;
    public interface IAttributeTypeMD {

        #region Properties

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
        bool IsSizable { get; }
        int MaxSize { get; }
        bool CanHaveDefaultValue { get; }
        object DefaultValue { get; }
        bool IsEncrypted { get; }

        bool IsLocalizable { get; }


        #endregion

        /// <summary>
        /// Takes a maximum length as an int and returns a byte length, also as an int.
        /// </summary>
        int CalculateMaxLengthBytes(int maxLength);
    }

    public interface IInternalAttributeTypeMD {
        EDataType DBDataType { get; }
        int DBSize { get; }
    }

}
