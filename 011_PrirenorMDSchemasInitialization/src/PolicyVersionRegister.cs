/*
 * Registers the PolicyVersion kind at version 0. Its Schema is built on Definitions.PolicyVersion
 * and holds a single string-typed TagIndex on the version value.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Catalog.Tags.Entities;
using Prirenor.MD.Schemas.Schemas;

namespace Prirenor.MD.Schemas.Initialization
{
    class PolicyVersionRegister : IRegister
    {
        /**************************** IRegister methods ****************************/
        #region IRegister

        public Objects Type
        {
            get { return Objects.PolicyVersion; }
        }

        public Schema Definition
        {
            get
            {
                List<TagDefinition> tags = new List<TagDefinition>();

                //Add definition index elements

                //Current version tag
                TagDefinition version = new TagIndex(new Guid("FFD28040-8985-4931-8B98-2B5D0DB0B32A"), "PolicyNumVersion", @"PolicyVersion/Version", IndexDataType.String);
                // The tag reads PolicyVersion/Version as a string. Its Guid is fixed, so every
                // read of Definition gives the same tag id.
                tags.Add(version);

                //Add definition index
                List<IndexDefinition> Indexes = new List<IndexDefinition>();

                // The index list stays empty even though the one tag is a TagIndex.
                return new Schema(Definitions.PolicyVersion, tags, Indexes, Version, new I18NDefinition());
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
