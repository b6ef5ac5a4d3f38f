/*
 * Supplies the schema for document templates: each read of Definition returns a new ER.Schema
 * named by Definitions.DocumentTemplate with no tag definitions, no index definitions and Version
 * 0, and Type reports Objects.DocumentTemplate.
 */
using System.Collections.Generic;
using ER = Prirenor.Catalog.Tags.Entities;

using Prirenor.Catalog;
using Prirenor.MD.Schemas.Schemas;

namespace Prirenor.MD.Schemas.Initialization
{
    /// <summary>
    /// Define structure of Document Template
    /// </summary>
    internal class DocumentTemplateRegister : IRegister
    {
        #region Initialization

        /// <summary>
        /// Element type
        /// </summary>
        public Objects Type
        {
            get { return Objects.DocumentTemplate;}
        }

        /// <summary>
        /// Tag definition
        /// </summary>
        public ER.Schema Definition
        {
            get
            {
                // The tag list is empty but not null, whereas FormClassRegister passes null for
                // its tags.
                List<ER.TagDefinition> tagDefinitions = new List<ER.TagDefinition>
                {
                };
                List<ER.IndexDefinition> indexDefinitions = new List<ER.IndexDefinition>
                {
                };


                return new ER.Schema(Schemas.Definitions.DocumentTemplate, tagDefinitions, indexDefinitions, Version, new ER.I18NDefinition());
            }
        }

        /// <summary>
        /// Schema version is 0
        /// </summary>
        public int Version
        {
            // Definition reads this value when it builds each schema.
            get { return 0; }
        }
        #endregion
    }
}
