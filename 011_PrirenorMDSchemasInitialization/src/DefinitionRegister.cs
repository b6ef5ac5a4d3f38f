/*
 * Supplies the tag schema for definition elements: Definition puts four tag definitions, an empty
 * index list and Version into a new ER.Schema on every read, and Type reports Objects.Definition.
 */
using System.Collections.Generic;
using Prirenor.Catalog;
using ER = Prirenor.Catalog.Tags.Entities;

using Prirenor.MD.Schemas.Schemas;

namespace Prirenor.MD.Schemas.Initialization
{
    /// <summary>
    /// Initialize the core definitions
    /// </summary>
    internal class DefinitionRegister : IRegister
    {
        #region Initialization

        /// <summary>
        /// Element type
        /// </summary>
        public Objects Type
        {
            get { return Objects.Definition; }
        }

        /// <summary>
        /// Tag definition
        /// </summary>
        public ER.Schema Definition
        {
            get
            {
                // Four tag kinds appear once each: a reference to Definition/Entity/Id, a string
                // index on Definition/Name, an XPath tag on Definition/XPathExpression and a
                // dynamic reference on Definition/Vocabulary.
                List<ER.TagDefinition> tagDefinitions = new List<ER.TagDefinition>
                {
                    new ER.TagReference(new System.Guid("D3A16534-58B9-471C-9E3D-96326085E266"), "DefinitionEntityReferenceTag", "Definition/Entity/Id"),
                    new ER.TagIndex(new System.Guid("97F31E81-973D-484F-A6D1-018B11C8BA43"), "DefinitionNameIndex", "Definition/Name", ER.IndexDataType.String),
                    new ER.TagXPath(new System.Guid("2BECE7FE-C2C5-4BE8-BBA5-DAB3AFDEDFF4"), "xpathDefinition", "Definition/XPathExpression"),
                    new ER.TagDynamicReference(new System.Guid("1F72D32D-7B38-49F2-A775-38775F363AD8"), "definitionIdVocabularyTag", "Definition/Vocabulary")
                };
                List<ER.IndexDefinition> indexDefinitions = new List<ER.IndexDefinition>
                {
                };


                // Version is read from the property below, so any change to it is carried into
                // each Schema built here.
                return new ER.Schema(Definitions.Definition, tagDefinitions, indexDefinitions, Version,new ER.I18NDefinition());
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
