/*
 * Common base for attribute type metadata: each instance pairs one attribute type with its storage
 * data type and answers classification questions from them. The text, numeric, boolean and
 * date-time checks look the type up in static arrays. The file, image, size, default-value and
 * localization answers are hard-coded per type or per data type. Derived classes supply the
 * basic/encrypted properties and may override any virtual answer. Static helpers classify enum
 * values by numeric range and convert a basic type to its encrypted partner by a fixed offset of
 * 100; two static dictionaries map data types and render types back to attribute types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.DA.Defs;
using PrireNor.Defs.EntityManager.MD;

namespace PrireNor.EntityManager.MD
{
    internal abstract class BaseAttributeTypeMD : IAttributeTypeMD, IInternalAttributeTypeMD
    {
        /// <summary>
        /// Set once by the constructor; every classification property reads it.
        /// </summary>
        protected EAttributeType _attributeType;
        /// <summary>
        /// Returned as both DataType and DBDataType unless a subclass overrides them.
        /// </summary>
        protected EDataType _dataType;
        /// <summary>
        /// Returned by MaxSize and DBSize when a type has no fixed size.
        /// </summary>
        public const Int32 UNDEFINED_SIZE = -1;
        /// <summary>
        /// Keyed by storage data type and filled by FillDataTypesMapper.
        /// </summary>
        protected static Dictionary<EDataType, EAttributeType> _dataTypeToAttributeTypeMapper;
        /// <summary>
        /// Keyed by the old render type and filled by FillRenderTypesMapper with the four upload
        /// and image renderings.
        /// </summary>
        protected static Dictionary<Prirenor.BusinessEntities.Forms.RenderType, EAttributeType> _renderTypeToAttributeTypeMapper;
        /// <summary>
        /// Membership arrays behind IsText, IsNumeric, IsBoolean and IsDateTime; each property does
        /// a linear Contains on its array.
        /// </summary>
        private static EAttributeType[] _textAttributes;
        private static EAttributeType[] _numericAttributes;
        private static EAttributeType[] _booleanAttributes;
        private static EAttributeType[] _dateTimeAttributes;

        public BaseAttributeTypeMD(EAttributeType attributeType, EDataType dataType)
        {
            this._attributeType = attributeType;
            this._dataType = dataType;
        }

        public EAttributeType AttributeType
        {
            get { return _attributeType; }
        }


        public virtual EDataType DataType
        {
            get { return _dataType; }
        }

        public abstract IAttributeTypeMD BasicAttributeType { get; }
        public abstract IAttributeTypeMD EncryptedAttributeType { get; }
        public abstract bool IsBasicType { get; }
        public abstract bool IsEncrypted { get; }

        public virtual bool IsText
        {
            get
            {
                return _textAttributes.Contains(_attributeType);
            }
        }

        public virtual bool IsNumeric
        {
            get
            {
                return _numericAttributes.Contains(_attributeType);
            }
        }

        public virtual bool IsBoolean
        {
            get
            {
                return _booleanAttributes.Contains(_attributeType);
            }
        }

        public virtual bool IsDateTime
        {
            get
            {
                return _dateTimeAttributes.Contains(_attributeType);
            }
        }

        public virtual bool IsFileUpload
        {
            get { return this._attributeType == EAttributeType.ATTFILE; }
        }

        /// <summary>
        /// Both ATTIMAGE and ATTAVATAR count as image uploads; ATTSCAN does not.
        /// </summary>
        public virtual bool IsImageUpload
        {
            get { return (this._attributeType == EAttributeType.ATTIMAGE || this._attributeType == EAttributeType.ATTAVATAR); }
        }

        /// <summary>
        /// Text types are sizable except long text and rich text, in both their basic and encrypted
        /// forms.
        /// </summary>
        public virtual bool IsSizable
        {
            get
            {
                return IsText && this._attributeType != EAttributeType.ATTLONGTEXT &&
                    this._attributeType != EAttributeType.ATTRICHTEXT &&
                    this._attributeType != EAttributeType.CATTLONGTEXT &&
                    this._attributeType != EAttributeType.CATTRICHTEXT;
            }
        }

        /// <summary>
        /// Example: ATTTEXT gives 4000 and CATTTEXT gives 2000, and any other sizable type gives
        /// UNDEFINED_SIZE (-1). A type that is not sizable, such as ATTLONGTEXT, throws
        /// AttributeTypePropertyUndefined, so callers should test IsSizable first.
        /// </summary>
        public virtual int MaxSize
        {
            get
            {
                if (IsSizable)
                {
                    if (this._attributeType == EAttributeType.ATTTEXT)
                    {
                        return 4000;
                    }
                    else if (this._attributeType == EAttributeType.CATTTEXT)
                    {
                        return 2000;
                    }

                    return UNDEFINED_SIZE;
                }

                throw new AttributeTypePropertyUndefined();
            }
        }

        /// <summary>
        /// Decided by data type, not by attribute type, so every attribute stored as Text or
        /// LONG_TEXT qualifies.
        /// </summary>
        public virtual bool IsLocalizable
        {
            get
            {
                return this.DataType == EDataType.Text || this.DataType == EDataType.LONG_TEXT;
            }
        }

        /// <summary>
        /// Agrees case by case with DefaultValue: it is true for exactly the types whose
        /// DefaultValue returns a value instead of throwing.
        /// </summary>
        public virtual bool CanHaveDefaultValue
        {
            get { return InternalCanHaveDefaultValue(); }
        }

        /// <summary>
        /// Throws DefaultValueNotSupportedException whenever CanHaveDefaultValue is false.
        /// </summary>
        public virtual object DefaultValue
        {
            get { return InternalGetDefaultValue(); }
        }

        /// <summary>
        /// The base version equals DataType; BulkInsertTempTable reads it through
        /// IInternalAttributeTypeMD for encrypted attribute types.
        /// </summary>
        public virtual EDataType DBDataType
        {
            get { return _dataType; }
        }

        /// <summary>
        /// No size in the base class; subclasses may return one.
        /// </summary>
        public virtual int DBSize
        {
            get { return UNDEFINED_SIZE; }
        }

        private static void FillDataTypesMapper()
        {
            // Maps storage data types to attribute types; None maps to ATTNOTDEFINED, and NText
            // and NLONG_TEXT map to ATTEMAIL and ATTSTRING.
            _dataTypeToAttributeTypeMapper.Add(EDataType.None, EAttributeType.ATTNOTDEFINED);
            _dataTypeToAttributeTypeMapper.Add(EDataType.Int, EAttributeType.ATTLONG);
            _dataTypeToAttributeTypeMapper.Add(EDataType.BigInt, EAttributeType.ATTLONGINTEGER);
            _dataTypeToAttributeTypeMapper.Add(EDataType.SmallInt, EAttributeType.ATTSHORT);
            _dataTypeToAttributeTypeMapper.Add(EDataType.TinyInt, EAttributeType.ATTBYTE);
            _dataTypeToAttributeTypeMapper.Add(EDataType.Boolean, EAttributeType.ATTBOOLEAN);
            _dataTypeToAttributeTypeMapper.Add(EDataType.Money, EAttributeType.ATTMONEY);
            _dataTypeToAttributeTypeMapper.Add(EDataType.Numeric, EAttributeType.ATTNUMERIC);
            _dataTypeToAttributeTypeMapper.Add(EDataType.Real, EAttributeType.ATTREAL);
            _dataTypeToAttributeTypeMapper.Add(EDataType.Float, EAttributeType.ATTDOUBLE);
            _dataTypeToAttributeTypeMapper.Add(EDataType.Float, EAttributeType.ATTFLOAT);
            _dataTypeToAttributeTypeMapper.Add(EDataType.DateTime, EAttributeType.ATTDATETIME);
            _dataTypeToAttributeTypeMapper.Add(EDataType.DateTime, EAttributeType.ATTDATE);
            _dataTypeToAttributeTypeMapper.Add(EDataType.Char, EAttributeType.ATTCHAR);
            _dataTypeToAttributeTypeMapper.Add(EDataType.Text, EAttributeType.ATTTEXT);
            _dataTypeToAttributeTypeMapper.Add(EDataType.LONG_TEXT, EAttributeType.ATTLONGTEXT);
            _dataTypeToAttributeTypeMapper.Add(EDataType.Image, EAttributeType.ATTBLOB);
            _dataTypeToAttributeTypeMapper.Add(EDataType.TIME, EAttributeType.ATTTIME);
            _dataTypeToAttributeTypeMapper.Add(EDataType.XML, EAttributeType.ATTXML);
            _dataTypeToAttributeTypeMapper.Add(EDataType.XML_TEXT, EAttributeType.ATTXMLTEXT);
            _dataTypeToAttributeTypeMapper.Add(EDataType.NText, EAttributeType.ATTEMAIL);
            _dataTypeToAttributeTypeMapper.Add(EDataType.NLONG_TEXT, EAttributeType.ATTSTRING);
            _dataTypeToAttributeTypeMapper.Add(EDataType.LATTEXT, EAttributeType.ATTRICHTEXT);
            _dataTypeToAttributeTypeMapper.Add(EDataType.Decimal, EAttributeType.ATTDECIMAL);
        }

        /// <summary>
        /// Only these four render types have an attribute type in this mapping.
        /// </summary>
        private static void FillRenderTypesMapper()
        {
            _renderTypeToAttributeTypeMapper.Add(Prirenor.BusinessEntities.Forms.RenderType.Image, EAttributeType.ATTSCAN);
            _renderTypeToAttributeTypeMapper.Add(Prirenor.BusinessEntities.Forms.RenderType.Upload, EAttributeType.ATTFILE);
            _renderTypeToAttributeTypeMapper.Add(Prirenor.BusinessEntities.Forms.RenderType.ImageCtl, EAttributeType.ATTIMAGE);
            _renderTypeToAttributeTypeMapper.Add(Prirenor.BusinessEntities.Forms.RenderType.ImageCtlPlus, EAttributeType.ATTAVATAR);
        }

        /// <summary>
        /// Returns the input unchanged (for example, 50 gives 50); the method is virtual so
        /// subclasses can return a larger byte count.
        /// </summary>
        public virtual int CalculateMaxLengthBytes(int maxLength)
        {
            return maxLength;
        }

        /// <summary>
        /// Only basic numeric types, ATTBOOLEAN and ATTTEXT qualify. Every encrypted CATT value
        /// falls to the default branch and gets false unless a subclass overrides
        /// CanHaveDefaultValue.
        /// </summary>
        private bool InternalCanHaveDefaultValue()
        {
            bool result = false;
            switch (this.AttributeType)
            {
                case EAttributeType.ATTLONG:
                case EAttributeType.ATTLONGINTEGER:
                case EAttributeType.ATTSHORT:
                case EAttributeType.ATTBYTE:
                    result = true;
                    break;

                case EAttributeType.ATTMONEY:
                case EAttributeType.ATTNUMERIC:
                case EAttributeType.ATTREAL:
                case EAttributeType.ATTDOUBLE:
                case EAttributeType.ATTFLOAT:
                case EAttributeType.ATTDECIMAL:
                    result = true;
                    break;

                case EAttributeType.ATTBOOLEAN:
                    result = true;
                    break;

                case EAttributeType.ATTTEXT:
                    result = true;
                    break;

                // These give false exactly as the default branch would.
                case EAttributeType.ATTMEMO:
                case EAttributeType.ATTDATETIME:

                case EAttributeType.ATTDATE:
                case EAttributeType.ATTCHAR:
                    result = false;
                    break;

                default:
                    result = false;
                    break;
            }
            return result;
        }

        /// <summary>
        /// The numeric value is a boxed int 0 for every numeric kind, money, double and decimal
        /// included, so a caller must convert it rather than unbox it to those types.
        /// </summary>
        private object InternalGetDefaultValue()
        {
            switch (this.AttributeType)
            {
                case EAttributeType.ATTLONG:
                case EAttributeType.ATTLONGINTEGER:
                case EAttributeType.ATTSHORT:
                case EAttributeType.ATTBYTE:
                    return 0;

                case EAttributeType.ATTMONEY:
                case EAttributeType.ATTNUMERIC:
                case EAttributeType.ATTREAL:
                case EAttributeType.ATTDOUBLE:
                case EAttributeType.ATTFLOAT:
                case EAttributeType.ATTDECIMAL:
                    return 0;

                case EAttributeType.ATTBOOLEAN:
                    return false;

                case EAttributeType.ATTTEXT:
                    return string.Empty;

                default:
                    throw new DefaultValueNotSupportedException();
            }
        }

        /// <summary>
        /// Everything up to 1000 counts as simple, negative values included.
        /// </summary>
        protected static bool IsSimpleType(EAttributeType attType)
        {
            return (int)attType <= 1000;
        }

        /// <summary>
        /// The basic range is 0 to 100 inclusive; the encrypted range below starts at 101 and ends
        /// at 200.
        /// </summary>
        protected static bool IsSimpleBasicType(EAttributeType attType)
        {
            return (int)attType >= 0 && (int)attType <= 100;
        }

        protected static bool IsSimpleEncryptedType(EAttributeType attType)
        {
            return (int)attType > 100 &&
                (int)attType <= 200;
        }

        /// <summary>
        /// Example: basic value 5 becomes 105; any value outside 0 to 100 throws
        /// InvalidAttributeTypeException.
        /// </summary>
        internal EAttributeType GetEncryptedTypeFromBasicType(EAttributeType basicType)
        {
            if (IsSimpleBasicType(basicType))
            {
                return basicType + 100;
            }

            throw new InvalidAttributeTypeException();
        }

        /// <summary>
        /// Example: 105 becomes 5; values outside 101 to 200 throw InvalidAttributeTypeException.
        /// </summary>
        internal EAttributeType GetBasicTypeFromEncryptedType(EAttributeType encryptedType)
        {
            if (IsSimpleEncryptedType(encryptedType))
            {
                return encryptedType - 100;
            }

            throw new InvalidAttributeTypeException();
        }
    }
}
