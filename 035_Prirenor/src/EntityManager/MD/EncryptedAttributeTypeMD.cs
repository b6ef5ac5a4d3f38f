using System;
using System.Collections.Generic;

using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.BusinessEntities.Forms;

using PrireNor.EntityManager.MD;
using PrireNor.Defs.EntityManager.MD;
using PrireNor.EntityManager.MD.Migrator;
using PrireNor.EntityManager.Cryptography;

namespace PrireNor.EntityManager.MD
{
	/// <summary>
	/// Hereda de <code source="AttributeTypeMD.cs" region="AttributeType" />, y representan atributos encriptados.
	/// </summary>
	/// <seealso cref="URL:_06_Attribute.html_AttType_enc"/>
	internal class EncryptedAttributeTypeMD : BaseAttributeTypeMD, IEncryptedAttributeTypeMD
	{
        /// <summary>
        /// Basic types that have an encrypted twin, kept in the same order as EncryptableDataTypes.
        /// The factory turns a type from this list into its twin by adding 100.
        /// </summary>
        private static List<EAttributeType> BasicEncryptableDataTypes = new List<EAttributeType>() {
                EAttributeType.Int
                , EAttributeType.RUL_MASKEDITEXT
                , EAttributeType.RUL_EDITFORM
                , EAttributeType.RUL_FORMATS
                , EAttributeType.RUL_DISPLAYFORM
                , EAttributeType.RUL_ADDFORM
                , EAttributeType.RUL_REQUIRED
                , EAttributeType.RUL_OPTIONS
                , EAttributeType.DateTime
                , EAttributeType.Char
                , EAttributeType.Real
                , EAttributeType.RUL_CALCULATED
                , EAttributeType.RUL_COMPLEXOPTIONS
                , EAttributeType.RUL_DEFAULT
                , EAttributeType.RUL_DEFAULTLIST
                , EAttributeType.RUL_EDITABLE
                , EAttributeType.RUL_VALIDATON
                , EAttributeType.RUL_VISIBLE
                , EAttributeType.Decimal
                , EAttributeType.NVarChar
                , EAttributeType.RUL_NOTIFICATION
                , EAttributeType.TIMESTAMP
            };

		/// <summary>
		/// Lista de tipos de atributos que acepta ser encriptados.
		/// </summary>
        private static List<EAttributeType> EncryptableDataTypes = new List<EAttributeType>() { 
                EAttributeType.Int_Encrypted
                , EAttributeType.E_RUL_MASKEDITEXT
                , EAttributeType.E_RUL_EDITFORM
                , EAttributeType.E_RUL_FORMATS
                , EAttributeType.E_RUL_DISPLAYFORM
                , EAttributeType.E_RUL_ADDFORM
                , EAttributeType.E_RUL_REQUIRED
                , EAttributeType.E_RUL_OPTIONS
                , EAttributeType.DateTime_Encrypted
                , EAttributeType.Char_Encrypted
                , EAttributeType.Real_Encrypted
                , EAttributeType.E_RUL_CALCULATED
                , EAttributeType.E_RUL_COMPLEXOPTIONS
                , EAttributeType.E_RUL_DEFAULT
                , EAttributeType.E_RUL_DEFAULTLIST
                , EAttributeType.E_RUL_EDITABLE
                , EAttributeType.E_RUL_VALIDATON
                , EAttributeType.E_RUL_VISIBLE
                , EAttributeType.Decimal_Encrypted
                , EAttributeType.NVarChar_Encrypted
                , EAttributeType.E_RUL_NOTIFICATION
                , EAttributeType.E_TIMESTAMP
            };

		/// <summary>
		/// Obvio. Devuelve el tipo de atributo no encriptado.
		/// </summary>
		public override IAttributeTypeMD BasicAttributeType
		{
			// Delegates the reverse mapping to AttributeTypeManager. This class does not compute
			// it.
			get { return AttributeTypeManager.GetBasicAttributeTypeFromEncryptedType( _attributeType ); }
		}

		/// <summary>
		/// Obvio.
		/// </summary>
		public override IAttributeTypeMD EncryptedAttributeType
		{
			get { return this; }
		}

		/// <summary>
		/// Obviamente false.
		/// </summary>
		public override bool IsBasicType
		{
			get { return false; }
		}

		/// <summary>
		/// Solo puede ser  true, no creo que sea necesario un método.
		/// </summary>
		public override bool IsEncrypted
		{
			get { return true; }
		}

        /// <summary>
        /// Solo puede ser  Falso, no creo que sea necesario un método.
        /// </summary>
        public override bool IsLocalizable
        {
            // Encrypted values are never treated as localizable, whatever their basic type.
            get { return false; }
        }

		/// <summary>
		/// Obviamente false.
		/// </summary>
		public override bool CanHaveDefaultValue
		{
			// Encrypted attributes accept no default value, which is why DefaultValue always
			// returns null.
			get { return false; }
		}

		/// <summary>
		/// Obviamente NULL.
		/// </summary>
		public override Object DefaultValue
		{
			get { return null; }
		}

		/// <summary>
		/// Siempre es NVARCHAR.
		/// </summary>
		public override EDataType DBDataType
		{
			// The stored column is always text, since it holds ciphertext, whatever the basic
			// type's data type is.
			get { return EDataType.NVarChar; }
		}

		/// <summary>
		/// Según el AttributeType devuelve un tamaño propio.
		/// </summary>
		/// <seealso cref="URL:_06_02_encrypted_attribute_table.html" />
		public override int DBSize
		{
			get
			{
				// These are plain-value sizes for types that are not sizable.
				// CalculateMaxLengthBytes turns them into ciphertext lengths.
				switch( _attributeType )
				{
					case EAttributeType.E_RUL_ADDFORM:
					case EAttributeType.E_RUL_DISPLAYFORM:
					case EAttributeType.E_RUL_EDITFORM:
						return 4;
					case EAttributeType.Int_Encrypted:
						return 8;
					case EAttributeType.Char_Encrypted:
						return 4;
					case EAttributeType.Real_Encrypted:
					case EAttributeType.E_RUL_CALCULATED:
						return 8;
					case EAttributeType.Decimal_Encrypted:
					case EAttributeType.E_RUL_COMPLEXOPTIONS:
						return 28;
					case EAttributeType.DateTime_Encrypted:
					case EAttributeType.E_RUL_DEFAULT:
					case EAttributeType.E_RUL_DEFAULTLIST:
						return 16;
					default:
						// -1 marks a type with no fixed size listed here, for example E_NVARCHAR,
						// whose length comes from the attribute instead.
						return -1;
				}
			}
		}
		/// <summary>
		/// Constructor.
		/// </summary>
		private EncryptedAttributeTypeMD(EAttributeType attributeType, EDataType dataType)
			: base( attributeType, dataType ) { }

		#region Factory methods
		///	Devuelve el attributeType solicitado
		internal static IAttributeTypeMD GetAttributeType( EAttributeType attributeType )
		{
			// An E_ type is used as it is. Its basic data type comes from subtracting 100.
			if( EncryptableDataTypes.Contains( attributeType ) )
				return new EncryptedAttributeTypeMD( attributeType, 
						BasicAttributeTypeMD.SelectBasicDataTypeFromAttributeType(attributeType) );

            if (BasicEncryptableDataTypes.Contains(attributeType))
            {
                // A basic encryptable type is promoted to its encrypted twin, for example X
                // becomes X + 100, so callers may pass either form.
                attributeType = attributeType + 100;
                return new EncryptedAttributeTypeMD(attributeType,
                        BasicAttributeTypeMD.SelectBasicDataTypeFromAttributeType(attributeType));
            }

			// Types in neither list, such as SIGNATURE or DOCUMENT_IN_ECM, cannot be encrypted.
			throw new InvalidAttributeTypeException();
		}
		#endregion Factory methods

		#region Attribute Type coversion methods
		internal static IAttributeTypeMD GetAttributeTypeFromDataType( EDataType dataType )
		{
			if( !_dataTypeToAttributeTypeMapper.ContainsKey(dataType) )
				throw new DataTypeNotSupportedException();
			return new EncryptedAttributeTypeMD( _dataTypeToAttributeTypeMapper[dataType], dataType );
		}

		/// <summary>
		/// Convierte un tipo de atributo antiguo a uno nuevo encriptado.
		/// </summary>
		/// <param name="renderType"></param>
		/// <returns></returns>
		internal static IAttributeTypeMD GetAttributeTypeFromOldRenderType( RenderType renderType )
		{
			if( !_renderTypeToAttributeTypeMapper.ContainsKey(renderType) )
				throw new DataTypeNotSupportedException();

			// The mapped attribute type is used as it is, without adding 100.
			EAttributeType attributeType = _renderTypeToAttributeTypeMapper[renderType];
			EDataType rawDataType = BasicAttributeTypeMD.SelectBasicDataTypeFromAttributeType( attributeType );
			return new EncryptedAttributeTypeMD( attributeType, rawDataType );
		}
		#endregion Attribute Type conversion methods

		/// <summary>
		/// Calcula el tamaño máximo que tendrá el atributo, que no es el mismo que guarda el texto desencriptado, 
		/// por esta razón se da tamaño mucho mayor.
		/// </summary>
		/// <param name="maxLength"></param>
		/// <returns>El tamaño aproximado según la encriptación usada.</returns>
		public override int CalculateMaxLengthBytes(int maxLength)
		{
			// Types that are not sizable ignore the caller's length and use the fixed DBSize.
			if( !IsSizable )
			{
				maxLength = DBSize;
				// A size of 0 short-circuits, so no ciphertext length is asked for.
				if( maxLength == 0 )
					return 0;
			}
			else if( IsText )
				maxLength = maxLength * 2;

			// The final length depends on the cipher in use, so it is left to CryptographyFacade.
			return CryptographyFacade.Instance.CalculateMaxLengthBytes( maxLength );
		}
	}
}
