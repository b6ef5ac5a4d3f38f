/*
 * Plain data carriers for entity localization. A ParameterEntityLocalization names one entity and
 * holds its EntityResource rows, and each row ties one attribute of one entity value to its
 * translated Value. LocalizePropertyObjects describes one localizable property of an object,
 * together with its default value.
 */
using System;
using System.Collections.Generic;

namespace Prirenor.Interfaces.Multilanguage.Model
{
    public class LocalizePropertyObjects
    {
        public string Name { get; set; }
        public string FiledName { get; set; }
        public string DefaultValue { get; set; }
        public Guid GuidObject { get; set; }
    }

    public class ParameterEntityLocalization
    {
        public int IdEntity { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Resources has no initializer, so it is null until a caller assigns it.
        /// </summary>
        public List<EntityResource> Resources{ get; set; }
        public Guid GuidEntity { get; set; }
        /// <summary>
        /// LocalizedRecordCount is a separate count and is not derived from Resources here.
        /// </summary>
        public int LocalizedRecordCount { get; set; }
    }

    public class EntityResource
    {
        public int IdSurrogateKey { get; set; }
        public int IdAttrib { get; set; }
        public Guid GuidResource { get; set; }
        public Guid GuidAttrib { get; set; }
        public Guid GuidEntityValue { get; set; }
        public string Attrib { get; set; }
        public string AttribCatalogName { get; set; }
        public string Value { get; set; }
        public string Category { get; set; }
        public string Uri { get; set; }
        public string DefaultValue { get; set; }
        public string Field { get; set; }
        public string Key { get; set; }
    }
}
