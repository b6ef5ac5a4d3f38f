/*
 * Loads and saves extended attributes in the current format, whose element type comes from the
 * BPMN 2.0 model. If a file cannot be read as current XML, it is read by the V3 manager and then
 * upgraded to the current model by ExtendedAttributeV4Mapper. Both the single-attribute load and
 * the attribute-set load use this fallback.
 */
using System.IO;
using PrireNor.PM.Persistence.BackwardCompatibility.Documentation;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Documentation;

namespace PrireNor.PM.Persistence.Providers
{
    public class ExtendedAttributePersistenceManagerV4 : ExtendedAttributePersistenceManagerBase<ElementType>
    {
        /// <summary>
        /// Reads the whole set with the V3 manager and upgrades it. It is only reached from the
        /// catch in LoadExtendedAttributes.
        /// </summary>
        SerializableExtendedAttributes<ElementType> LoadExtendedAttributesFromPreviousVersion(string fileName)
        {
            ExtendedAttributePersistenceManagerV3 extendedAttributePersistenceBackwardCompatibilityV3 = new ExtendedAttributePersistenceManagerV3();
            var v3Content = extendedAttributePersistenceBackwardCompatibilityV3.LoadExtendedAttributes(fileName);
            return ExtendedAttributeV4Mapper.Upgrade(v3Content);
        }

        protected override ExtendedAttribute<ElementType> LoadExtendedAttributeFromPreviousVersion(string fileName)
        {
            var extendedAttributePersistenceV3 = new ExtendedAttributePersistenceManagerV3();
            BusinessEntities.Documentation.ExtendedAttribute<BusinessEntities.BPMN.ElementType> v3Content = extendedAttributePersistenceV3.LoadExtendedAttribute(fileName);
            return ExtendedAttributeV4Mapper.Upgrade(v3Content);
        }
        
        public override SerializableExtendedAttributes<ElementType> LoadExtendedAttributes(string fileName)
        {
            // A missing file throws here before any read is tried. Without this check, the failure
            // would be caught below and passed on to the V3 reader.
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException();
            }

            try
            {
                return DeserializeExtendedAttributes(fileName);
            }
            catch
            {
                // Any failure in the current-format read or in linking the orders leads to the V3
                // load. An error from the V3 path is not caught here.
                return LoadExtendedAttributesFromPreviousVersion(fileName);
            }
        }
    }
}
