/*
 * Supplies the tag schema for document template binding configurations: each read of Definition
 * builds a new ER.Schema holding two reference tags, no index definitions and Version 0, and Type
 * reports Objects.DocumentTemplateBindingConfiguration. Unlike most registers in this namespace,
 * the class is public.
 */
using System.Collections.Generic;
using ER = Prirenor.Catalog.Tags.Entities;

using Prirenor.Catalog;
using Prirenor.MD.Schemas.Schemas;

namespace Prirenor.MD.Schemas.Initialization
{
    /// <summary>
    /// Define structure of Document Template Binding Configuration
    /// </summary>
    public class DocumentTemplateBindingConfigurationRegister : IRegister
    {
        #region Initialization

        /// <summary>
        /// Element type
        /// </summary>
        public Objects Type
        {
            get { return Objects.DocumentTemplateBindingConfiguration; }
        }

        /// <summary>
        /// Tag definition
        /// </summary>
        public ER.Schema Definition
        {
            get
            {
                // Both tags point at Id children under the DocumentTemplateBindingConfiguration
                // root, one under TemplateRule and one under TemplateMapping. Their GUID literals
                // keep the tag identifiers the same across builds.
                List<ER.TagDefinition> tagDefinitions = new List<ER.TagDefinition>
                {
                    new ER.TagReference(new System.Guid("504B20C1-D3D4-4255-9CB0-F99F1D7C77B6"), "RuleReference", "DocumentTemplateBindingConfiguration/TemplateRule/Id"),
                    new ER.TagReference(new System.Guid("73C31576-83BE-4548-8359-02FAE0F2D964"), "MappingReference", "DocumentTemplateBindingConfiguration/TemplateMapping/Id")
                };
                List<ER.IndexDefinition> indexDefinitions = new List<ER.IndexDefinition>
                {
                };


                // Version comes from the property below, and the empty index list and the
                // I18NDefinition are created fresh on each read.
                return new ER.Schema(Schemas.Definitions.DocumentTemplateBindingConfiguration, tagDefinitions, indexDefinitions, Version,new ER.I18NDefinition());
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
