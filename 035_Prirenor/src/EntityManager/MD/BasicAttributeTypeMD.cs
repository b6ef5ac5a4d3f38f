using System;
using System.Collections.Generic;

using Prirenor;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.BusinessEntities.Forms;

using PrireNor.EntityManager.MD;
using PrireNor.Defs.EntityManager.MD;
using PrireNor.EntityManager.MD.Migrator;

namespace PrireNor.EntityManager.MD
{
	/// <summary>
	/// Hereda de <code source="AttributeTypeMD.cs" region="AttributeType" />, y representan atributos básicos.
	/// </summary>
	/// <seealso cref="URL:_06_Attribute.html_AttType" />
	internal class BasicAttributeTypeMD : BaseAttributeTypeMD, IBasicAttributeTypeMD
	{

        #region Dictionaries
        /// <summary>
        /// Keyed by data type. Each entry pairs a data type with the attribute type of the same
        /// name. Filled once by the static constructor and only read afterwards.
        /// </summary>
        protected static Dictionary<EDataType, EAttributeType> _dataTypeToAttributeTypeMapper;
        /// <summary>
        /// Keyed by legacy render type. This is the only way to reach the signature and photo
        /// attribute types, which have no entry in the data type map.
        /// </summary>
        protected static Dictionary<RenderType, EAttributeType> _renderTypeToAttributeTypeMapper;
        #endregion Dictionaries

        #region Properties
        /// <summary>
        /// Devuelve este mismo tipo de atributo.
        /// </summary>
        public override IAttributeTypeMD BasicAttributeType
        {
            // A basic type is its own basic variant, so callers can ask for BasicAttributeType
            // without first checking IsBasicType.
            get { return this; }
        }

        /// <summary>
        /// Devuelve el tipo de atributo encriptado correspondiente, o null si no se puede encriptar.
        /// </summary>
        public override IAttributeTypeMD EncryptedAttributeType
        {
            get
            {
                // Not every basic type has an encrypted twin. Callers must handle null here
                // instead of expecting an exception.
                if (!AttributeTypeManager.AttributeCanBeEncryptable(_attributeType))
                    return null;
                return AttributeTypeManager.GetEncryptedAttributeTypeFromBasicType(_attributeType);
            }
        }

        /// <summary>
        /// Siempre true.
        /// </summary>
        public override bool IsBasicType
        {
            get { return true; }
        }

        /// <summary>
        /// Siempre false.
        /// </summary>
        public override bool IsEncrypted
        {
            get { return false; }
        }
        #endregion Properties

        #region static methods

        /// <summary>
        /// Inicializa los diccionarios de dataTypes y oldRenderTypes.
        /// </summary>
        static BasicAttributeTypeMD()
        {
            // Both maps are built before any factory method can run. The static constructor
            // guarantees this on first use of the class.
            _dataTypeToAttributeTypeMapper = new Dictionary<EDataType, EAttributeType>();
            _renderTypeToAttributeTypeMapper = new Dictionary<RenderType, EAttributeType>();
            // Dictionary.Add throws on a duplicate key. Listing the same data type twice would
            // make the type initializer fail, and every later use of the class would then throw
            // TypeInitializationException.
            FillDataTypesMapper();
            FillRenderTypesMapper();
        }

        /// <summary>
        /// Llena el diccionario con el enlace entre dataTypes básicos y attributeTypes básicos
        /// </summary>
        private static void FillDataTypesMapper()
        {
            _dataTypeToAttributeTypeMapper.Add(EDataType.Boolean, EAttributeType.Boolean);
            _dataTypeToAttributeTypeMapper.Add(EDataType.Char, EAttributeType.Char);
            _dataTypeToAttributeTypeMapper.Add(EDataType.Int, EAttributeType.Int);
            _dataTypeToAttributeTypeMapper.Add(EDataType.Real, EAttributeType.Real);
			_dataTypeToAttributeTypeMapper.Add(EDataType.NVarChar, EAttributeType.NVarChar);
			_dataTypeToAttributeTypeMapper.Add(EDataType.TIMESTAMP, EAttributeType.TIMESTAMP);
			_dataTypeToAttributeTypeMapper.Add(EDataType.DateTime, EAttributeType.DateTime);
			_dataTypeToAttributeTypeMapper.Add(EDataType.Decimal, EAttributeType.Decimal);
            _dataTypeToAttributeTypeMapper.Add(EDataType.RUL_CALCULATED, EAttributeType.RUL_CALCULATED);
            _dataTypeToAttributeTypeMapper.Add(EDataType.RUL_DEFAULT, EAttributeType.RUL_DEFAULT);
            _dataTypeToAttributeTypeMapper.Add(EDataType.RUL_VALIDATON, EAttributeType.RUL_VALIDATON);
            _dataTypeToAttributeTypeMapper.Add(EDataType.RUL_REQUIRED, EAttributeType.RUL_REQUIRED);
            _dataTypeToAttributeTypeMapper.Add(EDataType.RUL_VISIBLE, EAttributeType.RUL_VISIBLE);
            _dataTypeToAttributeTypeMapper.Add(EDataType.RUL_EDITABLE, EAttributeType.RUL_EDITABLE);
            _dataTypeToAttributeTypeMapper.Add(EDataType.RUL_OPTIONS, EAttributeType.RUL_OPTIONS);
            _dataTypeToAttributeTypeMapper.Add(EDataType.RUL_NOTIFICATION, EAttributeType.RUL_NOTIFICATION);
            _dataTypeToAttributeTypeMapper.Add(EDataType.RUL_DEFAULTLIST, EAttributeType.RUL_DEFAULTLIST);
            _dataTypeToAttributeTypeMapper.Add(EDataType.RUL_MASKEDITEXT, EAttributeType.RUL_MASKEDITEXT);
            _dataTypeToAttributeTypeMapper.Add(EDataType.RUL_ADDFORM, EAttributeType.RUL_ADDFORM);
            _dataTypeToAttributeTypeMapper.Add(EDataType.RUL_EDITFORM, EAttributeType.RUL_EDITFORM);
            _dataTypeToAttributeTypeMapper.Add(EDataType.RUL_DISPLAYFORM, EAttributeType.RUL_DISPLAYFORM);
            _dataTypeToAttributeTypeMapper.Add(EDataType.RUL_FORMATS, EAttributeType.RUL_FORMATS);
            _dataTypeToAttributeTypeMapper.Add(EDataType.RUL_COMPLEXOPTIONS, EAttributeType.RUL_COMPLEXOPTIONS);
            // DOCUMENT_IN_ECM is reachable only from a data type. The render type map has no entry
            // for it.
            _dataTypeToAttributeTypeMapper.Add(EDataType.DOCUMENT_IN_ECM, EAttributeType.DOCUMENT_IN_ECM);
        }

        /// <summary>
        /// Llena el diccionario con el enlace entre renderType antiguos y attributeTypes básicos
        /// 100 y 101 corresponden a firma y foto en ese orden.
        /// </summary>
        private static void FillRenderTypesMapper()
        {
            // Several render types lead to different attribute types. Their underlying data types
            // are chosen later in SelectBasicDataTypeFromAttributeType.
            _renderTypeToAttributeTypeMapper.Add(RenderType.signature, EAttributeType.SIGNATURE);
            _renderTypeToAttributeTypeMapper.Add(RenderType.IMAGE, EAttributeType.IMAGE);
            // The casts cover legacy render values that have no named member. 100 is the small
            // signature and 101 the small photo, as the summary says.
            _renderTypeToAttributeTypeMapper.Add((RenderType)100, EAttributeType.SMALL_SIGNATURE);
            _renderTypeToAttributeTypeMapper.Add((RenderType)101, EAttributeType.SMALL_PHOTO);
        }
        #endregion static methods


        #region Constructors
        /// <summary>
        /// La función inicializa _attribType y _dataType, esta tabla se encuentra en la documentación de attributeTypes.
        /// </summary>
        /// <param name="attributeType"></param>
        /// <param name="dataType"></param>
        protected BasicAttributeTypeMD(EAttributeType attributeType, EDataType dataType)
            : base(attributeType, dataType)
        {
        }
        #endregion Constructors

        #region Attribute Type Factory
        /// <summary>
        /// Si el dataType existe, devuelve un AttributeType del dataType pedido, de otra forma lanza una excepción
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns>AttributeTypeMD básico del dataType solicitado</returns>
        internal static BasicAttributeTypeMD GetAttributeTypeFromDataType(EDataType dataType)
        {
            // ContainsKey is checked first so an unknown data type raises
            // DataTypeNotSupportedException rather than KeyNotFoundException.
            if (!_dataTypeToAttributeTypeMapper.ContainsKey(dataType))
                throw new DataTypeNotSupportedException();
            // The data type passed in is stored as given, next to its mapped attribute type.
            return new BasicAttributeTypeMD(_dataTypeToAttributeTypeMapper[dataType], dataType);
        }
        #endregion Attribute Type Factory

        #region Attribute type conversion methods
        /// <summary>
        /// Convierte un renderType a un AttributeType; si el renderType no está soportado lanza una excepción.
        /// NOTA: document_in_ecm no se puede mapear desde el rendertype
        /// </summary>
        /// <param name="renderType"></param>
        /// <returns>el AttributeType respectivo</returns>
        internal static IAttributeTypeMD GetAttributeTypeFromOldRenderType(RenderType renderType)
        {
            // Unmapped render types, including any that would stand for a document in ECM, fail
            // here with DataTypeNotSupportedException.
            if (!_renderTypeToAttributeTypeMapper.ContainsKey(renderType))
                throw new DataTypeNotSupportedException();

            EAttributeType attributeType = _renderTypeToAttributeTypeMapper[renderType];
            // The render type does not carry a data type, so one is derived from the attribute
            // type. For example, IMAGE gives NVARCHAR.
            EDataType rawDataType = SelectBasicDataTypeFromAttributeType(attributeType);
            return new BasicAttributeTypeMD(attributeType, rawDataType);
        }

        /// <summary>
        ///  Retorna el dataType necesario para un attributeType básico.
        /// </summary>
        /// <param name="attType"></param>
        /// <returns></returns>
        internal static EDataType SelectBasicDataTypeFromAttributeType(EAttributeType attType)
        {
            // Simple basic attribute types share their numeric value with the matching data type,
            // so a plain cast is enough.
            if (IsSimpleBasicType(attType))
                return (EDataType)attType;
            else if (IsSimpleEncryptedType(attType))
                return (EDataType)attType - 100;

            // Types that do not follow either numeric rule are listed one by one here.
            switch (attType)
            {
                case EAttributeType.SIGNATURE:
                    // A full signature is stored as an integer. The small signature and both image
                    // kinds are stored as text.
                    return EDataType.Int;
                case EAttributeType.SMALL_SIGNATURE:
                    return EDataType.NVarChar;
                case EAttributeType.IMAGE:
                    return EDataType.NVarChar;
                case EAttributeType.SMALL_PHOTO:
                    return EDataType.NVarChar;
                case EAttributeType.ID_ENT:
                    return EDataType.Int;

                default:
                    // Any attribute type not handled above cannot be given a storage type, so it
                    // is rejected.
                    throw new InvalidAttributeTypeException();
            }
        }
        #endregion Attribute type conversion methods

        #region Generic Factory Methods

        /// <summary>
        /// returns an attribute type that corresponds to the given type
        /// </summary>
        /// <param name="attributeType"></param>
        /// <returns></returns>
        internal static IAttributeTypeMD GetAttributeType(EAttributeType attributeType)
        {
            // No validation happens beforehand. An unsupported attribute type surfaces as
            // InvalidAttributeTypeException from the data type lookup.
            return new BasicAttributeTypeMD(attributeType, SelectBasicDataTypeFromAttributeType(attributeType));
        }
        #endregion Generic Factory Methods
	}
}
