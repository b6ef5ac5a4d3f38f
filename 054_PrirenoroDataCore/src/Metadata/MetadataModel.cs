using Prirenor.oData.Core.Exceptions;
using Prirenor.oData.Core.Metadata.Resources;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prirenor.oData.Core.Metadata
{
    /// <summary>
    /// Metadata model
    /// </summary>
    class MetadataModel
    {
        /// <summary>
        /// Maps each type name to its element; "root" must be present, since GetRoot, GetTarget and
        /// every path walk start from it.
        /// </summary>
        private MetadataModelTypes _metadata;

        /// <summary>
        /// Gets or sets the xml.
        /// </summary>
        /// <value>
        /// The xml.
        /// </value>
        internal string Xml { get; set; }

        /// <summary>
        /// The targets for urls dictionary
        /// </summary>
        private Dictionary<string, string> _targetsForUrls = new Dictionary<string, string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="MetadataModel"/> class.
        /// </summary>
        /// <param name="json">The json.</param>
        public MetadataModel(string json)
        {
            // The builder does the parsing and validation; any failure propagates out of the
            // constructor, so a half-built model is never returned.
            var builder = new MetadataBuilder(json);

            this._metadata = builder.Metadata;

            // The XML is built once here and held, so later reads of Xml cost nothing.
            this.Xml = builder.BuildXml();
        }

        /// <summary>
        /// Gets the root.
        /// </summary>
        /// <returns></returns>
        internal MetadataModelElement GetRoot()
        {
            return _metadata["root"];
        }

        /// <summary>
        /// Gets the target.
        /// </summary>
        /// <param name="url">The url.</param>
        /// <returns></returns>
        internal MetadataModelElement GetTarget(string url)
        {
            // A null or empty url resolves to the root element without touching the cache.
            if(string.IsNullOrEmpty(url))
                return _metadata["root"];

            //Verify if the specified url is already resolved
            string cachedType;
            lock (this._targetsForUrls)
                this._targetsForUrls.TryGetValue(url, out cachedType);
            if (cachedType != null)
                return _metadata[cachedType];

            // Each segment is resolved against the type found for the previous one, so the walk
            // starts at "root".
            string type = "root";
            string[] parts = url.Split('/');
            foreach (var part in parts)
            {
                // Key and argument lists are stripped before lookup, e.g. "Orders(5)" becomes
                // "Orders".
                string propertyName = part;

                //Clear the part of the url
                if (propertyName.Contains("("))
                    propertyName = propertyName.Substring(0, propertyName.IndexOf("("));

                //Get the type of the target
                type = GetTargetPropertyType(type, propertyName);

                //Type not found, throw exception
                if (type == null)
                    throw new oDataRouteMetadataNotFoundException(url, propertyName);
            }
            
            //Add the resolved url to the cache
            lock (this._targetsForUrls)
                this._targetsForUrls[url] = type;

            // Only fully resolved urls reach the cache; a url that throws is resolved again on
            // every call. The cache is a plain Dictionary read and written under a lock.
            return _metadata[type];
        }

        /// <summary>
        /// Gets a target by type.
        /// </summary>
        /// <param name="type">the type.</param>
        /// <returns></returns>
        internal MetadataModelElement GetTargetByType(string type)
        {
            // Throws KeyNotFoundException when the type is not in the model.
            return _metadata[type];
        }

        /// <summary>
        /// Gets the type of the target property.
        /// </summary>
        /// <param name="typeName">Name of the type.</param>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        internal string GetTargetPropertyType(string typeName, string path)
        {
            // Returns the property name for a function and its "ref" for anything else, or null
            // when the property is missing or has no "ref".
            var property = GetTargetProperty(typeName, path);

            //Property does not exist
            if (property == null) return null;

            //Is a function
            if (property.Value.Value<string>("type") == "function")
                return property.Name;

            //Is a navigation
            return property.Value.Value<string>("ref");
        }

        /// <summary>
        /// Gets the target property.
        /// </summary>
        /// <param name="typeName">Name of the type.</param>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        private JProperty GetTargetProperty(string typeName, string path)
        {
            // Names match case-sensitively, and the first property with the name wins.
            return _metadata[typeName].Properties.Where(j => j.Name == path).FirstOrDefault();
        }
    }
}
