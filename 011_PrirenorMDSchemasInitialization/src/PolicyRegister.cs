/*
 * Supplies the tag schema for policies: each read of Definition builds a new ER.Schema named by
 * Definitions.Policy with one reference tag, no index definitions and Version 0, and Type reports
 * Objects.Policy.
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
    internal class PolicyRegister : IRegister
    {
        #region Initialization

        /// <summary>
        /// Element type
        /// </summary>
        public Objects Type
        {
            get { return Objects.Policy; }
        }

        /// <summary>
        /// Tag definition
        /// </summary>
        public ER.Schema Definition
        {
            get
            {
                // The single reference tag follows Policy/Documentation/Id, the same
                // Documentation/Id shape that PolicyRule and DecisionTable use under their own
                // roots. Its GUID literal fixes the identifier.
                List<ER.TagDefinition> tagDefinitions = new List<ER.TagDefinition>
                {
                    new ER.TagReference(new System.Guid("0A396017-3DCC-4013-855D-8F55FBC8BEE6"), "PolicyDocumentationReference", "Policy/Documentation/Id")
                };
                List<ER.IndexDefinition> indexDefinitions = new List<ER.IndexDefinition>
                {
                };


                return new ER.Schema(Definitions.Policy, tagDefinitions, indexDefinitions, Version, new ER.I18NDefinition());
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
