/*
 * Supplies the tag schema for policy documentation: each read of Definition builds a new ER.Schema
 * named by Definitions.PolicyDocumentation with one index tag, no index definitions and Version 0,
 * and Type reports Objects.PolicyDocumentation.
 */
using System.Collections.Generic;
using Prirenor.Catalog;
using ER = Prirenor.Catalog.Tags.Entities;
using Prirenor.Catalog.Tags.Entities;

using Prirenor.MD.Schemas.Schemas;

namespace Prirenor.MD.Schemas.Initialization
{
    /// <summary>
    /// Initialize the core definitions
    /// </summary>
    internal class PolicyDocumentationRegister : IRegister
    {
        #region Initialization

        /// <summary>
        /// Element type
        /// </summary>
        public Objects Type
        {
            get { return Objects.PolicyDocumentation; }
        }

        /// <summary>
        /// Tag definition
        /// </summary>
        public ER.Schema Definition
        {
            get
            {
                // The one tag is a string-typed TagIndex on PolicyDocumentation/FileName.
                // PolicyRegister, PolicyRuleRegister and DecisionTableRegister each hold a
                // reference tag on a Documentation/Id path.
                List<ER.TagDefinition> tagDefinitions = new List<ER.TagDefinition>
                {
                    new ER.TagIndex(new System.Guid("E624D932-E559-4FEE-AB5C-EAD0CD7EC959"), "DocumentationFileName", "PolicyDocumentation/FileName", ER.IndexDataType.String)
                };
                List<ER.IndexDefinition> indexDefinitions = new List<ER.IndexDefinition>
                {
                };


                // Version is read from the property below.
                return new ER.Schema(Definitions.PolicyDocumentation, tagDefinitions, indexDefinitions,Version ,new ER.I18NDefinition());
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
