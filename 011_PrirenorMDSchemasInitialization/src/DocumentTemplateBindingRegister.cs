/*
 * Supplies the tag schema for document template bindings: each read of Definition builds a new
 * ER.Schema from five tag definitions under the DocumentTemplateBinding root, an empty index list,
 * Version and a new I18NDefinition, while Type reports Objects.DocumentTemplateBinding.
 */
using System.Collections.Generic;
using ER = Prirenor.Catalog.Tags.Entities;

using Prirenor.Catalog;
using Prirenor.MD.Schemas.Schemas;

namespace Prirenor.MD.Schemas.Initialization
{
    /// <summary>
    /// Define structure of Document Template Binding
    /// </summary>
    public class DocumentTemplateBindingRegister : IRegister
    {
        #region Initialization

        /// <summary>
        /// Element type
        /// </summary>
        public Objects Type
        {
            get { return Objects.DocumentTemplateBinding; }
        }

        /// <summary>
        /// Tag definition
        /// </summary>
        public ER.Schema Definition
        {
            get
            {
                // Two XPath tags cover the XPathAttribute and XpathMasive elements. Three
                // reference tags point at the Id of each configuration entry, of the context
                // entity and of ContextMasive. Two of the GUIDs are written in lower case and the
                // rest in upper case; System.Guid parses hexadecimal digits in either case.
                List<ER.TagDefinition> tagDefinitions = new List<ER.TagDefinition>
                {
                    new ER.TagXPath(new System.Guid("CD3EAE54-11F1-497C-9E2B-6580169C90AB"), "XpathDefinition", "DocumentTemplateBinding/XPathAttribute"),
                    new ER.TagXPath(new System.Guid("60e36b9e-20d5-43f2-83d1-99102989dba9"),"MasiveXpathDefinition" ,"DocumentTemplateBinding/XpathMasive"),
                    new ER.TagReference(new System.Guid("99D6A1FE-7BAB-4A90-8DEB-B5B58F8BFBE1"), "ConfigurationsReference", "DocumentTemplateBinding/Configurations/DocumentTemplateBindingConfiguration/Id"),
                    new ER.TagReference(new System.Guid("27D08FD0-0642-4D06-AD29-59BECC20D925"), "ContextEntityReference", "DocumentTemplateBinding/ContextEntity/Id"),
                    new ER.TagReference(new System.Guid("39a9755f-f6f8-40e2-9197-c7bd9b96817f"), "MasiveEntityReference", "DocumentTemplateBinding/ContextMasive/Id")
                };
                List<ER.IndexDefinition> indexDefinitions = new List<ER.IndexDefinition>
                {
                };


                return new ER.Schema(Schemas.Definitions.DocumentTemplateBinding, tagDefinitions, indexDefinitions, Version,new ER.I18NDefinition());
            }
        }

        /// <summary>
        /// Schema version is 0
        /// </summary>
        public int Version
        {
            // Definition reads this value, so it is the version placed in every schema built
            // above.
            get { return 0; }
        }
        #endregion
    }
}
