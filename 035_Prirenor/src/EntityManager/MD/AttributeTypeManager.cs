/*
 * Keeps a process-wide registry, built once by the static constructor, that turns each attribute
 * type enum value into its metadata object. Storage types get a BasicAttributeTypeMD or
 * EncryptedAttributeTypeMD instance, chosen first by three fixed lists and then by numeric range.
 * Values that neither test accepts are left out of the registry. Lookups by attribute type read
 * the registry, while lookups by data type or render type go straight to BasicAttributeTypeMD. The
 * internal helpers switch between a basic type and its encrypted partner by adding or subtracting
 * 100, guarded by the two encryptable lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Prirenor.BusinessEntities.Forms;
using Prirenor.Injection.Attributes;

using Defs = Prirenor.DA.Defs;
using PrireNor.Defs.EntityManager.MD;

namespace PrireNor.EntityManager.MD
{
    /// <summary>
    /// Registered as a singleton, although all state is static and so is shared by every instance
    /// anyway.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class AttributeTypeManager : IAttributeTypeManager
    {
        /// <summary>
        /// Filled only in the static constructor and read-only afterwards; it holds one entry for
        /// each enum value that InternalGetAttributeType accepts.
        /// </summary>
        private static readonly Dictionary<Prirenor.DA.Defs.EAttributeType, IAttributeTypeMD> _attributeTypeInstances;

        /// <summary>
        /// Types built as basic metadata; unlike the encryptable list, it also holds ATTAVATAR,
        /// ATTSCAN, ATTIMAGE, ATTFILE, ATTDECIMAL and ATTUNDEFINED.
        /// </summary>
        private static readonly IList<Prirenor.DA.Defs.EAttributeType> BasicDataTypes;
        /// <summary>
        /// Basic types that have an encrypted partner; AttributeCanBeEncryptable and
        /// GetEncryptedAttributeTypeFromBasicType both test against this list.
        /// </summary>
        private static readonly IList<Prirenor.DA.Defs.EAttributeType> BasicEncryptableDataTypes;
        /// <summary>
        /// The encrypted partners, listed in the same order as BasicEncryptableDataTypes.
        /// </summary>
        private static readonly IList<Prirenor.DA.Defs.EAttributeType> EncryptableDataTypes;



        /// <summary>
        /// Runs once, before first use; the three lists must be assigned before the loop because
        /// InternalGetAttributeType reads them.
        /// </summary>
        static AttributeTypeManager()
        {
            _attributeTypeInstances = new Dictionary<Prirenor.DA.Defs.EAttributeType, IAttributeTypeMD>();
            BasicDataTypes = new List<Prirenor.DA.Defs.EAttributeType>
                {Prirenor.DA.Defs.EAttributeType.ATTAVATAR, Prirenor.DA.Defs.EAttributeType.ATTLONG, Prirenor.DA.Defs.EAttributeType.ATTBLOB, Prirenor.DA.Defs.EAttributeType.ATTBOOLEAN, Prirenor.DA.Defs.EAttributeType.ATTCHAR, Prirenor.DA.Defs.EAttributeType.ATTDATETIME, Prirenor.DA.Defs.EAttributeType.ATTMONEY, Prirenor.DA.Defs.EAttributeType.ATTDOUBLE, Prirenor.DA.Defs.EAttributeType.ATTXMLTEXT, Prirenor.DA.Defs.EAttributeType.ATTXML, Prirenor.DA.Defs.EAttributeType.ATTLONGINTEGER, Prirenor.DA.Defs.EAttributeType.ATTSCAN, Prirenor.DA.Defs.EAttributeType.ATTREAL, Prirenor.DA.Defs.EAttributeType.ATTEMAIL, Prirenor.DA.Defs.EAttributeType.ATTRICHTEXT, Prirenor.DA.Defs.EAttributeType.ATTNUMERIC, Prirenor.DA.Defs.EAttributeType.ATTSTRING, Prirenor.DA.Defs.EAttributeType.ATTIMAGE, Prirenor.DA.Defs.EAttributeType.ATTFLOAT, Prirenor.DA.Defs.EAttributeType.ATTDATE, Prirenor.DA.Defs.EAttributeType.ATTSHORT, Prirenor.DA.Defs.EAttributeType.ATTLONGTEXT, Prirenor.DA.Defs.EAttributeType.ATTBYTE, Prirenor.DA.Defs.EAttributeType.ATTFILE, Prirenor.DA.Defs.EAttributeType.ATTTIME, Prirenor.DA.Defs.EAttributeType.ATTTEXT, Prirenor.DA.Defs.EAttributeType.ATTDECIMAL, Prirenor.DA.Defs.EAttributeType.ATTUNDEFINED};
            BasicEncryptableDataTypes = new List<Prirenor.DA.Defs.EAttributeType>
                {Prirenor.DA.Defs.EAttributeType.ATTLONG, Prirenor.DA.Defs.EAttributeType.ATTBLOB, Prirenor.DA.Defs.EAttributeType.ATTBOOLEAN, Prirenor.DA.Defs.EAttributeType.ATTCHAR, Prirenor.DA.Defs.EAttributeType.ATTDATETIME, Prirenor.DA.Defs.EAttributeType.ATTMONEY, Prirenor.DA.Defs.EAttributeType.ATTDOUBLE, Prirenor.DA.Defs.EAttributeType.ATTXMLTEXT, Prirenor.DA.Defs.EAttributeType.ATTXML, Prirenor.DA.Defs.EAttributeType.ATTLONGINTEGER, Prirenor.DA.Defs.EAttributeType.ATTREAL, Prirenor.DA.Defs.EAttributeType.ATTEMAIL, Prirenor.DA.Defs.EAttributeType.ATTRICHTEXT, Prirenor.DA.Defs.EAttributeType.ATTNUMERIC, Prirenor.DA.Defs.EAttributeType.ATTSTRING, Prirenor.DA.Defs.EAttributeType.ATTFLOAT, Prirenor.DA.Defs.EAttributeType.ATTDATE, Prirenor.DA.Defs.EAttributeType.ATTSHORT, Prirenor.DA.Defs.EAttributeType.ATTLONGTEXT, Prirenor.DA.Defs.EAttributeType.ATTBYTE, Prirenor.DA.Defs.EAttributeType.ATTTIME, Prirenor.DA.Defs.EAttributeType.ATTTEXT};
            EncryptableDataTypes = new List<Prirenor.DA.Defs.EAttributeType>
                {Prirenor.DA.Defs.EAttributeType.CATTLONG, Prirenor.DA.Defs.EAttributeType.CATTBLOB, Prirenor.DA.Defs.EAttributeType.CATTBOOLEAN, Prirenor.DA.Defs.EAttributeType.CATTCHAR, Prirenor.DA.Defs.EAttributeType.CATTDATETIME, Prirenor.DA.Defs.EAttributeType.CATTMONEY, Prirenor.DA.Defs.EAttributeType.CATTDOUBLE, Prirenor.DA.Defs.EAttributeType.CATTXMLTEXT, Prirenor.DA.Defs.EAttributeType.CATTXML, Prirenor.DA.Defs.EAttributeType.CATTLONGINTEGER, Prirenor.DA.Defs.EAttributeType.CATTREAL, Prirenor.DA.Defs.EAttributeType.CATTEMAIL, Prirenor.DA.Defs.EAttributeType.CATTRICHTEXT, Prirenor.DA.Defs.EAttributeType.CATTNUMERIC, Prirenor.DA.Defs.EAttributeType.CATTSTRING, Prirenor.DA.Defs.EAttributeType.CATTFLOAT, Prirenor.DA.Defs.EAttributeType.CATTDATE, Prirenor.DA.Defs.EAttributeType.CATTSHORT, Prirenor.DA.Defs.EAttributeType.CATTLONGTEXT, Prirenor.DA.Defs.EAttributeType.CATTBYTE, Prirenor.DA.Defs.EAttributeType.CATTTIME, Prirenor.DA.Defs.EAttributeType.CATTTEXT};

            // 060's EAttributeType also holds the stored types (1-23 and 101-123, typed below by their
            // number) and kinds that are no storage type (rule, form, mapping kinds): those get no instance.
            foreach (Prirenor.DA.Defs.EAttributeType attrType in Enum.GetValues(typeof(Prirenor.DA.Defs.EAttributeType)))
            {
                // An enum value rejected by InternalGetAttributeType gets no entry, so a later
                // GetAttributeType call for it throws KeyNotFoundException.
                try
                {
                    _attributeTypeInstances.Add(attrType, InternalGetAttributeType(attrType));
                }
                catch (InvalidAttributeTypeException)
                {
                }
            }
        }

        #region IAttributeTypeManager Members

        public IAttributeTypeMD GetAttributeType(Prirenor.DA.Defs.EAttributeType attrType)
        {
            // A plain dictionary read with no lazy creation; a value missing from the registry
            // throws KeyNotFoundException.
            return _attributeTypeInstances[attrType];
        }

        public IAttributeTypeMD GetAttributeType(Prirenor.DA.Defs.EDataType dataType)
        {
            // Skips the registry; the mapping from data type lives in BasicAttributeTypeMD.
            return BasicAttributeTypeMD.GetAttributeTypeFromDataType(dataType);
        }

        public IAttributeTypeMD GetAttributeTypeFromRenderType(Prirenor.BusinessEntities.Forms.RenderType renderType)
        {
            // Also bypasses the registry and delegates to BasicAttributeTypeMD's mapping from old
            // render types.
            return BasicAttributeTypeMD.GetAttributeTypeFromOldRenderType(renderType);
        }
        #endregion

        /// <summary>
        /// Example: ATTLONG passes the list check and is looked up under its numeric value plus
        /// 100; ATTFILE or ATTDECIMAL are not in the list and throw InvalidAttributeTypeException.
        /// </summary>
        internal static IAttributeTypeMD GetEncryptedAttributeTypeFromBasicType(Prirenor.DA.Defs.EAttributeType basicType)
        {
            if (BasicEncryptableDataTypes.Contains(basicType))
            {
                return _attributeTypeInstances[basicType + 100];
            }

            throw new InvalidAttributeTypeException();
        }

        /// <summary>
        /// Mirror of the basic-to-encrypted lookup: only values in EncryptableDataTypes pass, and
        /// the registry key is the value minus 100.
        /// </summary>
        internal static IAttributeTypeMD GetBasicAttributeTypeFromEncryptedType(Prirenor.DA.Defs.EAttributeType encryptedType)
        {
            if (EncryptableDataTypes.Contains(encryptedType))
            {
                return _attributeTypeInstances[encryptedType - 100];
            }

            throw new InvalidAttributeTypeException();
        }

        /// <summary>
        /// True exactly when GetEncryptedAttributeTypeFromBasicType would pass its list check.
        /// </summary>
        internal static bool AttributeCanBeEncryptable(Prirenor.DA.Defs.EAttributeType attrType)
        {
            return BasicEncryptableDataTypes.Contains(attrType);
        }

        /// <summary>
        /// Chooses the metadata class for one enum value. The checks run in order: ATTNOTDEFINED,
        /// then the basic list, then the encrypted list, and only then the numeric ranges, so a
        /// listed type is never judged by its number. Any value at or below 0 other than
        /// ATTNOTDEFINED, or above 200, ends in the exception that the static constructor swallows.
        /// </summary>
        private static IAttributeTypeMD InternalGetAttributeType(Prirenor.DA.Defs.EAttributeType attrType)
        {
            if (attrType == Prirenor.DA.Defs.EAttributeType.ATTNOTDEFINED)
            {
                return BasicAttributeTypeMD.GetAttributeType(attrType);
            }

            if (BasicDataTypes.Contains(attrType))
            {
                return BasicAttributeTypeMD.GetAttributeType(attrType);
            }

            if (EncryptableDataTypes.Contains(attrType))
            {
                return EncryptedAttributeTypeMD.GetAttributeType(attrType);
            }

            // A stored type (the attribute's data type number, or that number plus 100 when encrypted).
            if ((int)attrType > 0 && (int)attrType <= 100)
            {
                return BasicAttributeTypeMD.GetAttributeType(attrType);
            }

            // Example: an unlisted value 105 is built as encrypted metadata, while 100 itself
            // still counts as basic in the test above.
            if ((int)attrType > 100 && (int)attrType <= 200)
            {
                return EncryptedAttributeTypeMD.GetAttributeType(attrType);
            }

            throw new InvalidAttributeTypeException();
        }
    }
}
