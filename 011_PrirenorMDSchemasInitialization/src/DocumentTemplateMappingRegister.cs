/*
 * Supplies the tag schema for document template mappings: Type reports Objects.Mapping, and each
 * read of Definition returns a new ER.Schema named by Definitions.Mapping. That schema holds four
 * tag definitions rooted at the Mapping element, no index definitions and Version 0.
 */
using System.Collections.Generic;
using ER = Prirenor.Catalog.Tags.Entities;
using Prirenor.Catalog;
using Prirenor.Catalog.Tags.Entities;
using Prirenor.MD.Schemas.Schemas;

namespace Prirenor.MD.Schemas.Initialization
{
    /// <summary>
    /// Define structure of Document Template Mapping
    /// </summary>
    public class DocumentTemplateMappingRegister : IRegister
    {
        #region Initialization

        /// <summary>
        /// Element type
        /// </summary>
        public Objects Type
        {
            get { return Objects.Mapping;}
        }

        /// <summary>
        /// Tag definition
        /// </summary>
        public ER.Schema Definition
        {
            get
            {
                // Three XPath tags sit on fields of each Mapping/Links/MappingItem:
                // FromField/Xpath, FunctionXpath and FunctionXpathTo. One reference tag points at
                // Mapping/DocumentTemplate/Id.
                List<ER.TagDefinition> tagDefinitions = new List<ER.TagDefinition>
                {
                    new ER.TagXPath(new System.Guid("72DCC42A-C4FA-4FD4-8A64-6A18D6B56DDF"), "fromXpathDefinition", "Mapping/Links/MappingItem/FromField/Xpath"),
                    new ER.TagReference(new System.Guid("C57F2EEA-1D9F-4756-A763-DC841EC947E7"), "DocumentTemplateReference", "Mapping/DocumentTemplate/Id"),
                    new ER.TagXPath(new System.Guid("140cca81-ccbc-43eb-bf1c-1d8713b50249"), "FunctionXpathDefinition", "Mapping/Links/MappingItem/FunctionXpath"),
                    new ER.TagXPath(new System.Guid("a6b70fae-a4c2-43e9-9c1f-d2a34215c821"), "FunctionXpathDefinitionTo", "Mapping/Links/MappingItem/FunctionXpathTo")

                };
                List<ER.IndexDefinition> indexDefinitions = new List<ER.IndexDefinition>
                {
                };


                // Version is read from the property below on every call.
                return new ER.Schema(Schemas.Definitions.Mapping, tagDefinitions, indexDefinitions, Version, new ER.I18NDefinition());
            }
        }

        /// <summary>
        /// Schema version is 0
        /// </summary>
        public int Version
        {
            get { return 0; }
        }
        #endregion
    }
}
