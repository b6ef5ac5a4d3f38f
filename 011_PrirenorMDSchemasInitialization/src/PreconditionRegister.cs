/*
 * Registers the Precondition kind at version 0, with a Schema on Definitions.Precondition that
 * carries six tags and no indexes. Three tags use rooted paths into the documentation, contexts
 * and policy version. The other three use paths beginning with //, the XPath form for matching
 * Argument nodes at any depth. Each tag has a hard-coded Guid, so every read of Definition yields
 * the same ids in the same order.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Catalog.Tags.Entities;
using Prirenor.MD.Schemas.Schemas;

namespace Prirenor.MD.Schemas.Initialization
{
    class PreconditionRegister : IRegister
    {
        /**************************** IRegister methods ****************************/
        #region IRegister

        public Objects Type
        {
            get { return Objects.Precondition; }
        }

        public Schema Definition
        {
            get
            {
                List<TagDefinition> tags = new List<TagDefinition>();

                //Add definition index elements

                //Documentation definition reference tag
                TagDefinition PreconditionDocumentationReference = new TagReference(new Guid("5F52F2B2-385B-4A79-BA68-C509C04A8139"), "PreconditionDocumentationReference", @"Precondition/Documentation/Id");
                // TagReference on Precondition/Documentation/Id. The tag carries the string name
                // passed here, not the variable name.
                tags.Add(PreconditionDocumentationReference);

                //Context definition reference tag
                TagDefinition PreconditionContextReferenceTag = new TagReference(new Guid("B3F12172-E1B1-409A-B2D9-50C51E7C4198"), "PreconditionContextReferenceTag", @"Precondition/Contexts/Context/Id");
                // Reference on Precondition/Contexts/Context/Id; RuleTableRegister uses the same
                // pattern under RuleTable.
                tags.Add(PreconditionContextReferenceTag);

                //Policy Version id
                TagDefinition preconditionPolicyVersion = new TagDynamicReference(new Guid("68D6CEBD-6A46-4E6A-B1B7-2EA869C0EE1C"), "preconditionPolicyVersion", @"Precondition/Item/GuidPolicyVersion");
                // Built as a TagDynamicReference rather than a TagReference, on
                // Item/GuidPolicyVersion. RuleTableRegister has a matching tag on
                // RuleTable/Item/GuidPolicyVersion.
                tags.Add(preconditionPolicyVersion);

                //Relative tag for argument context
                TagDefinition relativePreconditionDefinitionReferenceTag = new TagReference(new Guid("B1FBA629-5068-41F5-8D45-7343A93406BC"), "PreconditionDefinitionRelativeReferenceTag", @"//Argument/Definition/Id");
                // Uses the same //Argument/Definition/Id path as the relative tag in
                // RuleTableRegister, but with its own Guid and name.
                tags.Add(relativePreconditionDefinitionReferenceTag);

                //Relative tag for argument entity
                TagDefinition relativePreconditionRelativeEntityReferenceTag = new TagReference(new Guid("D466A49F-C913-4E92-ACDE-DE9F229B644F"), "PreconditionRelativeEntityReferenceTag", @"//Argument/Element/Entity/Id");
                // Matches Element/Entity/Id below any Argument. The name string differs from the
                // variable name.
                tags.Add(relativePreconditionRelativeEntityReferenceTag);

                //Entity value
                TagDefinition preconditionElementEntityValue = new TagDynamicReference(new Guid("E0D8515E-9650-46E2-80CE-00E308261174"), "preconditionElementEntityValue", @"//Argument/Element/EntityValue");
                // EntityValue under any Argument's Element is a TagDynamicReference, unlike the
                // Entity/Id tag before it.
                tags.Add(preconditionElementEntityValue);

                //Add definition index
                List<IndexDefinition> Indexes = new List<IndexDefinition>();

                // Indexes stays empty, so the tags are this Schema's only content besides its
                // definition and version.
                return new Schema(Schemas.Definitions.Precondition, tags, Indexes, Version, new I18NDefinition());
            }
        }

        public int Version
        {
            get { return 0; }
        }

        #endregion
        /**************************** End IRegister methods ************************/
    }
}
