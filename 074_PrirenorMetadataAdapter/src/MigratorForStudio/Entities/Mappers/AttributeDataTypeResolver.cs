/*
 * Resolves the catalog attribute type from two integer codes: the catalog data type and the
 * data-model attribute type. Pairs listed in a fixed lookup table get a dedicated type; for
 * example, Float with Currency gives Currency. Any other pair falls back to casting the first code
 * straight to AttribType, and the second code is ignored.
 */
using Prirenor.Metadata.Entities.Enum;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.MigratorForStudio.Entities.Mappers
{
    using Prirenor.Injection.Attributes;

    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.Transient)]
    class AttributeDataTypeResolver : IAttributeDataTypeResolver
    {
        /// <summary>
        /// Keys are Tuple&lt;int,int&gt;, which compares by value, so a freshly built tuple finds
        /// its entry. Float with Localization maps to Number, not to a localization type.
        /// </summary>
        private Dictionary<Tuple<int, int>, AttribType> _specialCases = new Dictionary<Tuple<int, int>, AttribType>
        {
            { new Tuple<int, int>((int)AttributeDataTypeOnCatalog.Float, (int)AttributeDataTypeOnDatamodel.Currency), AttribType.Currency },
            { new Tuple<int, int>((int)AttributeDataTypeOnCatalog.Timespan, (int)AttributeDataTypeOnDatamodel.Duration), AttribType.Duration },
            { new Tuple<int, int>((int)AttributeDataTypeOnCatalog.Timespan, (int)AttributeDataTypeOnDatamodel.Time), AttribType.Time },
            { new Tuple<int, int>((int)AttributeDataTypeOnCatalog.Float, (int)AttributeDataTypeOnDatamodel.Geolocation), AttribType.Geolocation },
            { new Tuple<int, int>((int)AttributeDataTypeOnCatalog.Float, (int)AttributeDataTypeOnDatamodel.Localization), AttribType.Number },
        };

        public AttribType ResolveAttribTypeFrom(int attribType, int attribAttributeType)
        {
            var tuple = new Tuple<int, int>(attribType, attribAttributeType);
            if (_specialCases.ContainsKey(tuple))
                return _specialCases[tuple];
            // The enum cast does not check that the number names a defined AttribType member; any
            // int passes through.
            return (AttribType)attribType;
        }
    }
}
