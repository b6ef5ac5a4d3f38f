/*
 * Describes one named element of the metadata model, which is a root, entity, function or
 * collection, together with its JSON properties, key and function details. It turns short type
 * names into OData qualified names through ODataPrimitiveTypes.Mapper.
 */
using Prirenor.oData.Core.Metadata.Resources;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Prirenor.oData.Core.Metadata
{
    enum MetadataModelElementType
    {
        Root,
        Entity,
        Function,
        Collection
    }

    class MetadataModelElement
    {
        internal string Name { get; set; }
        internal MetadataModelElementType Type { get; set; }
        internal IEnumerable<JProperty> Properties { get; set; }
        internal string KeyField { get; set; }
        internal string KeyType { get; set; }
        internal string ReferenceType { get; set; }
        internal MetadataModelFunctionReturnType FunctionReturnType { get; set; }
        internal bool FunctionUnbounded { get; set; }
        internal List<MetadataModelFunctionParameter> FunctionParameters { get; set; }
        internal string FunctionResultEntityPath { get; set; }
        /// <summary>
        /// A delegate rather than a stored string, so the key field name is obtained by calling it.
        /// </summary>
        internal Func<string> FunctionKeyField;
        internal HashSet<string> ValidProperties { get; set; }
        public bool OpenType { get; internal set; }

        internal string GetODataReferenceType()
        {
            return GetODataQualifiedName(this.ReferenceType);
        }

        /// <summary>
        /// Known primitive names map to their Edm name and any other name gets the "ns." prefix, so
        /// "int" gives "Edm.Int32" and "Customer" gives "ns.Customer". The lookup is
        /// case-sensitive, so "Int" gives "ns.Int", and a null name makes TryGetValue throw
        /// ArgumentNullException.
        /// </summary>
        internal static string GetODataQualifiedName(string name)
        {
            string type;

            if (!ODataPrimitiveTypes.Mapper.TryGetValue(name, out type))
                return "ns." + name;

            return type;
        }

    }
}
