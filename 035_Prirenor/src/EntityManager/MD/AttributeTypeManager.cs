using System;
using System.Collections.Generic;
using System.Linq;

using Prirenor.BusinessEntities.Forms;
using Prirenor.Injection.Attributes;

using Defs = Prirenor.DA.Defs;

namespace PrireNor.EntityManager.MD
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class AttributeTypeManager : IAttributeTypeManager
    {
        private static readonly Dictionary<Defs.EAttributeType, IAttributeTypeMD> _attributeTypeInstances;

        private static readonly IList<Defs.EAttributeType> BasicDataTypes;
        private static readonly IList<Defs.EAttributeType> BasicEncryptableDataTypes;
        private static readonly IList<Defs.EAttributeType> EncryptableDataTypes;



        /// <summary>
        /// Builds one instance for every enum value at type load; any value not in the lists below
        /// makes the static constructor throw, so the class becomes unusable.
        /// </summary>
        static AttributeTypeManager()
        {
            _attributeTypeInstances = new Dictionary<Defs.EAttributeType, IAttributeTypeMD>();
            BasicDataTypes = new List<Defs.EAttributeType>
                {Defs.EAttributeType.ATTAVATAR, Defs.EAttributeType.ATTLONG, Defs.EAttributeType.ATTBLOB, Defs.EAttributeType.ATTBOOLEAN, Defs.EAttributeType.ATTCHAR, Defs.EAttributeType.ATTDATETIME, Defs.EAttributeType.ATTMONEY, Defs.EAttributeType.ATTDOUBLE, Defs.EAttributeType.ATTXMLTEXT, Defs.EAttributeType.ATTXML, Defs.EAttributeType.ATTLONGINTEGER, Defs.EAttributeType.ATTSCAN, Defs.EAttributeType.ATTREAL, Defs.EAttributeType.ATTEMAIL, Defs.EAttributeType.ATTRICHTEXT, Defs.EAttributeType.ATTNUMERIC, Defs.EAttributeType.ATTSTRING, Defs.EAttributeType.ATTIMAGE, Defs.EAttributeType.ATTFLOAT, Defs.EAttributeType.ATTDATE, Defs.EAttributeType.ATTSHORT, Defs.EAttributeType.ATTLONGTEXT, Defs.EAttributeType.ATTBYTE, Defs.EAttributeType.ATTFILE, Defs.EAttributeType.ATTTIME, Defs.EAttributeType.ATTTEXT, Defs.EAttributeType.ATTDECIMAL, Defs.EAttributeType.ATTUNDEFINED};
            BasicEncryptableDataTypes = new List<Defs.EAttributeType>
                {Defs.EAttributeType.ATTLONG, Defs.EAttributeType.ATTBLOB, Defs.EAttributeType.ATTBOOLEAN, Defs.EAttributeType.ATTCHAR, Defs.EAttributeType.ATTDATETIME, Defs.EAttributeType.ATTMONEY, Defs.EAttributeType.ATTDOUBLE, Defs.EAttributeType.ATTXMLTEXT, Defs.EAttributeType.ATTXML, Defs.EAttributeType.ATTLONGINTEGER, Defs.EAttributeType.ATTREAL, Defs.EAttributeType.ATTEMAIL, Defs.EAttributeType.ATTRICHTEXT, Defs.EAttributeType.ATTNUMERIC, Defs.EAttributeType.ATTSTRING, Defs.EAttributeType.ATTFLOAT, Defs.EAttributeType.ATTDATE, Defs.EAttributeType.ATTSHORT, Defs.EAttributeType.ATTLONGTEXT, Defs.EAttributeType.ATTBYTE, Defs.EAttributeType.ATTTIME, Defs.EAttributeType.ATTTEXT};
            EncryptableDataTypes = new List<Defs.EAttributeType>
                {Defs.EAttributeType.CATTLONG, Defs.EAttributeType.CATTBLOB, Defs.EAttributeType.CATTBOOLEAN, Defs.EAttributeType.CATTCHAR, Defs.EAttributeType.CATTDATETIME, Defs.EAttributeType.CATTMONEY, Defs.EAttributeType.CATTDOUBLE, Defs.EAttributeType.CATTXMLTEXT, Defs.EAttributeType.CATTXML, Defs.EAttributeType.CATTLONGINTEGER, Defs.EAttributeType.CATTREAL, Defs.EAttributeType.CATTEMAIL, Defs.EAttributeType.CATTRICHTEXT, Defs.EAttributeType.CATTNUMERIC, Defs.EAttributeType.CATTSTRING, Defs.EAttributeType.CATTFLOAT, Defs.EAttributeType.CATTDATE, Defs.EAttributeType.CATTSHORT, Defs.EAttributeType.CATTLONGTEXT, Defs.EAttributeType.CATTBYTE, Defs.EAttributeType.CATTTIME, Defs.EAttributeType.CATTTEXT};

            // Enum.GetValues returns every member, so a new enum value must be added to one of the
            // lists.
            foreach (Defs.EAttributeType attrType in Enum.GetValues(typeof(Defs.EAttributeType)))
            {
                _attributeTypeInstances.Add(attrType, InternalGetAttributeType(attrType));
            }
        }

        #region IAttributeTypeManager Members

        public IAttributeTypeMD GetAttributeType(Defs.EAttributeType attrType)
        {
            return _attributeTypeInstances[attrType];
        }

        public IAttributeTypeMD GetAttributeType(Defs.EDataType dataType)
        {
            return BasicAttributeTypeMD.GetAttributeTypeFromDataType(dataType);
        }

        public IAttributeTypeMD GetAttributeTypeFromRenderType(Prirenor.BusinessEntities.Forms.RenderType renderType)
        {
            return BasicAttributeTypeMD.GetAttributeTypeFromOldRenderType(renderType);
        }
        #endregion

        internal static IAttributeTypeMD GetEncryptedAttributeTypeFromBasicType(Defs.EAttributeType basicType)
        {
            if (BasicEncryptableDataTypes.Contains(basicType))
            {
                // Relies on the encrypted type lying 100 above its basic type.
                return _attributeTypeInstances[basicType + 100];
            }

            throw new InvalidAttributeTypeException();
        }

        internal static IAttributeTypeMD GetBasicAttributeTypeFromEncryptedType(Defs.EAttributeType encryptedType)
        {
            // The reverse lookup accepts only the encrypted list, so basic types throw here.
            if (EncryptableDataTypes.Contains(encryptedType))
            {
                return _attributeTypeInstances[encryptedType - 100];
            }

            throw new InvalidAttributeTypeException();
        }

        internal static bool AttributeCanBeEncryptable(Defs.EAttributeType attrType)
        {
            return BasicEncryptableDataTypes.Contains(attrType);
        }

        private static IAttributeTypeMD InternalGetAttributeType(Defs.EAttributeType attrType)
        {
            // The not-defined type is taken even though it is absent from the lists.
            if (attrType == Defs.EAttributeType.ATTNOTDEFINED)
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

            throw new InvalidAttributeTypeException();
        }
    }
}
