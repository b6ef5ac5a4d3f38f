/*
 * Turns a catalog attribute type into the numeric codes and column type string that an attribute
 * row stores. ResolveAttributeDataTypeFrom assembles the result from three lookups. GetAttribType
 * and GetAttribAttributeType first check _specialCases, which holds five types with fixed code
 * pairs; for any other type they use the enum's integer value, and an encrypted attribute adds 100
 * to the second code. DataType comes from a nested dictionary keyed first by provider and then by
 * type. Encrypted attributes skip that lookup and get "IMAGE". Both dictionaries are instance
 * fields that are only read after construction.
 */
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Entities.Enum;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Common
{
    /// <summary>
    /// A singleton is enough here: calls keep no per-call state, and the lookup tables are only
    /// read.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class AdapterAttributeDataTypeResolver : IAdapterAttributeDataTypeResolver
    {
        #region Constants

        /// <summary>
        /// Every encrypted attribute gets this column type, whatever its provider or AttribType,
        /// including the special cases.
        /// </summary>
        private const string encriptedDataType = "IMAGE";

        #endregion Constants

        #region Public Methods

        /// <summary>
        /// The four fields are worked out independently. For example, Long_file with isEncripted
        /// true on SqlServer gives AttribType 2, AttribAttributeType 1001 (the special case ignores
        /// encryption), DataType "IMAGE", and DataTypes keeps the original enum value.
        /// </summary>
        public AttributeDataType ResolveAttributeDataTypeFrom(AttribType attribType, bool isEncripted, EProviderType providerType)
        {
            return new AttributeDataType
            {
                AttribType = GetAttribType(attribType),
                AttribAttributeType = GetAttribAttributeType(attribType, isEncripted),
                DataTypes = attribType,
                DataType = isEncripted ? encriptedDataType : GetDataTypeFromEnumAttribType(providerType, attribType)
            };
        }

        public string GetDataTypeFromEnumAttribType(EProviderType providerType, AttribType attribType) {
            // The provider indexer has only SqlServer and Oracle entries, so any other provider
            // throws KeyNotFoundException before the type is checked.
            var dictionary = _providerTypeAttribType_DataType[providerType];
            var result = string.Empty;

            // Undefined is the only type allowed to be missing from the table, and it yields an
            // empty string. Any other missing type throws ApplicationException that names the type
            // and the provider.
            if (!dictionary.ContainsKey(attribType) && attribType != AttribType.Undefined)
                throw new ApplicationException($"The attribType {attribType} is not contained in {providerType}");
            else if (attribType != AttribType.Undefined)
                result = dictionary[attribType];

            return result;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// A special case returns Item1 of its tuple, so Long_file, Local and ShortText all give 2,
        /// and Short_file and Route give 4. Every other type returns its own enum integer.
        /// </summary>
        private int GetAttribType(AttribType attribType)
        {
            int result;

            if (IsSpecialCase(attribType))
                result = _specialCases[attribType].Item1;
            else
                result = (int)attribType;

            return result;
        }

        private int GetAttribAttributeType(AttribType attribType, bool isEncripted)
        {
            int result;

            // Special cases return their fixed Item2 (1001 to 1005), even when encrypted.
            if (IsSpecialCase(attribType))
                result = _specialCases[attribType].Item2;
            else
            {
                var intAttribType = (int)attribType;
                // The encryption offset keeps encrypted codes apart from plain ones. A type whose
                // integer is 7 gives 7 when plain and 107 when encrypted.
                result = isEncripted ? intAttribType + 100 : intAttribType;
            }

            return result;
        }

        private bool IsSpecialCase(AttribType attribType)
        {
            return _specialCases.ContainsKey(attribType);
        }

        #endregion Private Methods

        #region Attributes

        /// <summary>
        /// Several logical types share one column type. For example, NVarChar, ImageText and Email
        /// all map to NVARCHAR on SqlServer, and Long_file, Local and ShortText map to INT. Adding
        /// an AttribType means adding it to both provider maps, or GetDataTypeFromEnumAttribType
        /// throws.
        /// </summary>
        private Dictionary<EProviderType, Dictionary<AttribType, string>> _providerTypeAttribType_DataType = new Dictionary<EProviderType, Dictionary<AttribType, string>>
        {
            {
                EProviderType.SqlServer,
                new Dictionary<AttribType, string>
                {
                    { AttribType.Long, "BIGINT" },
                    { AttribType.Binary, "BINARY" },
                    { AttribType.Boolean, "BIT" },
                    { AttribType.Char, "NCHAR" },
                    { AttribType.DateTime, "DATETIME" },
                    { AttribType.Decimal, "DECIMAL" },
                    { AttribType.Float, "FLOAT" },
                    { AttribType.Guid, "UNIQUEIDENTIFIER" },
                    { AttribType.Image, "IMAGE" },
                    { AttribType.Int, "INT" },
                    { AttribType.Money, "MONEY" },
                    { AttribType.Numeric, "NUMERIC" },
                    { AttribType.Real, "REAL" },
                    { AttribType.ShortDateTime, "SMALLDATETIME" },
                    { AttribType.Short, "SMALLINT" },
                    { AttribType.Text, "TEXT" },
                    { AttribType.LongText, "NTEXT" },
                    { AttribType.Tiny, "TINYINT" },
                    { AttribType.VarBinary, "VARBINARY" },
                    { AttribType.NVarChar, "NVARCHAR" },
                    { AttribType.ImageText, "NVARCHAR" },
                    { AttribType.Email, "NVARCHAR" },
                    { AttribType.Long_file, "INT" },
                    { AttribType.Short_file, "TINYINT" },
                    { AttribType.Route, "TINYINT" },
                    { AttribType.Local, "INT" },
                    { AttribType.ShortText, "INT" }
                }
            },
            {
                EProviderType.Oracle,
                new Dictionary<AttribType, string>
                {
                    { AttribType.Long, "NUMBER(19)" },
                    { AttribType.Binary, "RAW" },
                    { AttribType.Boolean, "NUMBER(1)" },
                    { AttribType.Char, "NCHAR" },
                    { AttribType.DateTime, "DATE" },
                    { AttribType.Decimal, "NUMBER(18,4)" },
                    { AttribType.Float, "FLOAT" },
                    { AttribType.Guid, "CHAR(36)" },
                    { AttribType.Image, "BLOB" },
                    { AttribType.Int, "NUMBER(10)" },
                    { AttribType.Money, "NUMBER(19,4)" },
                    { AttribType.Numeric, "NUMBER(17,4)" },
                    { AttribType.Real, "REAL" },
                    { AttribType.ShortDateTime, "DATE" },
                    { AttribType.Short, "NUMBER(6)" },
                    { AttribType.Text, "CLOB" },
                    { AttribType.LongText, "NCLOB" },
                    { AttribType.Tiny, "NUMBER(3)" },
                    { AttribType.VarBinary, "RAW" },
                    { AttribType.NVarChar, "NVARCHAR2" },
                    { AttribType.ImageText, "NVARCHAR2" },
                    { AttribType.Email, "NUMBER" },
                    { AttribType.Long_file, "NUMBER(10)" },
                    { AttribType.Short_file, "NUMBER(3)" },
                    { AttribType.Route, "NUMBER(3)" },
                    { AttribType.Local, "NUMBER(10)" },
                    { AttribType.ShortText, "NUMBER(10)" }
                }
            }
        };

        /// <summary>
        /// Item1 replaces the AttribType code and Item2 the AttribAttributeType code. Types listed
        /// here bypass both the integer cast and the encryption offset.
        /// </summary>
        private Dictionary<AttribType, Tuple<int, int>> _specialCases = new Dictionary<AttribType, Tuple<int, int>> {
            { AttribType.Long_file, new Tuple<int, int>(2, 1001) },
            { AttribType.Short_file, new Tuple<int, int>(4, 1002) },
            { AttribType.Route, new Tuple<int, int>(4, 1003) },
            { AttribType.Local, new Tuple<int, int>(2, 1004) },
            { AttribType.ShortText, new Tuple<int, int>(2, 1005) }
        };


        #endregion
    }

    /// <summary>
    /// Carries the resolver's output. DataTypes holds the original enum, while AttribType and
    /// AttribAttributeType hold the computed integer codes.
    /// </summary>
    internal class AttributeDataType
    {
        #region Public Properties
        public AttribType DataTypes { get; set; }

        public int AttribType { get; set; }

        public int AttribAttributeType { get; set; }

        /// <summary>
        /// Comes from the provider map or is "IMAGE" when encrypted. It is an empty string for
        /// Undefined.
        /// </summary>
        public string DataType { get; set; }

        #endregion Public Properties
    }
}
