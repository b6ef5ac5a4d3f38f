/*
 * Converts metadata objects to and from CatalogObject records using XmlSerializer plus a chain of
 * schema-driven parsers. Serialize writes the object as XML with the schema's namespace prefixes.
 * Each parser then rewrites the text and fills the record's References and Tags. Deserialize
 * checks the schema version, calls each parser's Deserialize in the same order over the stored
 * content, and feeds the result back to XmlSerializer. GetParsers builds a new chain on every call
 * and hands out the schema's tags to the parsers by type.
 */
namespace Prirenor.MD.PersistenceServices.Catalog.Serialization
{
    #region Usings

    using Prirenor.Catalog;
    using Prirenor.Catalog.BackwardCompatibility.Interfaces;
    using Prirenor.Catalog.Exceptions;
    using Prirenor.Catalog.Tags.Entities;
    using Prirenor.MD.Catalog.Serialization;
    using Prirenor.MD.Persistence;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml.Serialization;

    #endregion

    /// <summary>
    /// Serializador por defecto que utiliza el XmlSerializer
    /// </summary>
    internal class XMLDefaultSerializer : ISerializer
    {
        private IRepository _repository;
        private IGlobalXPathParser _globalXPathParser;

        public XMLDefaultSerializer(IRepository repository)
        {
            _repository = repository;
        }

        public XMLDefaultSerializer(IRepository repository, IGlobalXPathParser globalXPathParser)
        {
            _repository = repository;
            _globalXPathParser = globalXPathParser;
        }


        /// <summary>
        /// Metodo para deserializar un string y adicionar 
        /// los valores del catalog object al objeto solicitado.
        /// </summary>
        /// <typeparam name="T">El tipo del objeto serializado</typeparam>
        /// <param name="obj">El CatalogObject que contiene la información</param>
        /// <returns></returns>
        public T Deserialize<T>(CatalogObject obj) where T : IMetadataObject
        {
            Schema schema = _repository.LoadSchema(obj.Type);

            // Content must have been written with the current schema version. Any difference,
            // older or newer, throws before any parser runs.
            if (obj.Version != schema.Version)
                throw new InvalidContentDefinitionException(string.Format("Version of content not match. The current version is {0} and the object's version is {1}", schema.Version, obj.Version));

            List<IParser> parsers = GetParsers(schema);

            // Each parser takes the text by ref and may replace it, so every step sees the output
            // of the one before. The internal parser adds Id, Name and the related elements, and
            // the reference parsers swap pointers back to targets, before XmlSerializer reads the
            // text.
            string result = obj.Content;
            foreach (IParser parser in parsers)
            {
                parser.Deserialize(obj, ref result);
            }
            // If the XML's root element does not map to T, XmlSerializer.Deserialize throws
            // InvalidOperationException.
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (StringReader sr = new StringReader(result))
            {
                var tmp = serializer.Deserialize(sr);
                return (T)tmp;
            }
        }

        /// <summary>
        /// Metodo para serializar un objeto 
        /// </summary>
        /// <typeparam name="T">El tipo del objeto a serializar, debe 
        /// heredar de IMetadataObject</typeparam>
        /// <param name="obj">El objeto a serializar</param>
        /// <returns></returns>
        public CatalogObject Serialize<T>(T obj) where T : IMetadataObject
        {
            Schema schema = _repository.LoadSchema(obj.Type);
            // The record starts with the object's identity fields and the current schema version,
            // so content written now passes the version check in Deserialize.
            CatalogObject result = new CatalogObject(obj.Id, obj.ParentId, obj.Name, obj.Type, obj.DeployOnParent, schema.Version);

            // Every namespace from every schema item is added, so the serialized XML uses the
            // schema's prefixes. ParserBase.GetNamespaces later resolves the parsers' XPath
            // queries against the same prefixes.
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            foreach (SchemaItem item in schema.Items)
            {
                foreach (var ns_item in item.Namespaces)
                {
                    ns.Add(ns_item.Prefix, ns_item.Uri);
                }
            }

            XmlSerializer serializer = new XmlSerializer(typeof(T));
            String content = null;
            using (StringWriter sw = new StringWriter())
            {
                serializer.Serialize(sw, obj, ns);
                content = sw.ToString();
            }

            List<IParser> parsers = GetParsers(schema);
            foreach (IParser parser in parsers)
            {
                // Parsers receive the new record, not the source object, so References and index
                // Tags end up on the returned CatalogObject. The internal parser strips the fields
                // the record already holds.
                parser.Serialize(result, ref content);
            }

            result.Content = content;
            return result;
        }

        /// <summary>
        /// Has no effect for this serializer.
        /// </summary>
        public void SetCustomProperties<T>(CatalogObject obj, T be) where T : IMetadataObject
        {
        }

        /// <summary>
        /// Method used to diferenciate each tag defined in the schema and add them to the content definition.
        /// </summary>
        /// <param name="schema">The Schema instance</param>
        /// <returns></returns>
        private List<IParser> GetParsers(Schema schema)
        {
            List<IParser> result = new List<IParser>();

            IParser internalContentParser = new InternalParser(schema);
            IParser referenceParser = new ReferenceParser(schema);
            IParser dynamicReferenceParser = new DynamicReferenceParser(schema);
            IParser indexParser = new IndexParser(schema);
            IParser xPathParser = new XPathParser(schema, _globalXPathParser);
            IParser parentChildParser = new ParentChildParser(schema);

            // Parsers run in this list order in both directions: internal, reference, dynamic
            // reference, index, XPath, parent-child.
            result.Add(internalContentParser);
            result.Add(referenceParser);
            result.Add(dynamicReferenceParser);
            result.Add(indexParser);
            result.Add(xPathParser);
            result.Add(parentChildParser);

            // Tags of any other type go to no parser. The internal parser gets none here because
            // it adds its own.
            foreach (TagDefinition tag in schema.Tags)
            {
                if (tag.Type == TagType.Reference)
                {
                    referenceParser.Tags.Add(tag);
                }
                else if (tag.Type == TagType.DynamicReference)
                {
                    dynamicReferenceParser.Tags.Add(tag);
                }
                else if (tag.Type == TagType.Index)
                {
                    indexParser.Tags.Add(tag);
                }
                else if (tag.Type == TagType.XPath)
                {
                    xPathParser.Tags.Add(tag);
                }
                else if (tag.Type == TagType.ParentChild)
                {
                    parentChildParser.Tags.Add(tag);
                }
            }

            return result;
        }
    }
}
