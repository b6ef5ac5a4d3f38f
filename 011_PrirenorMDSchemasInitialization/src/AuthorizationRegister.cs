/*
 * Describes the Authorization object type. Each read of Definition builds a fresh list of four
 * tags, three references and one string index, each keyed by a fixed Guid and bound to a path in
 * the Authorization document. It returns them with an empty index list in a Schema over the
 * Authorization definition at version 0.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Catalog.Tags.Entities;
using Schemas = Prirenor.MD.Schemas.Schemas;

namespace Prirenor.MD.Schemas.Initialization
{
    internal class AuthorizationRegister : IRegister
    {
        public Objects Type
        {
            get { return Objects.Authorization; }
        }

        public Schema Definition
        {
            get
            {
                List<TagDefinition> tags = new List<TagDefinition>();

                // The three references target the Id under AuthorizationGroup, AuthorizationRole
                // and AuthorizationStakeholder of each AuthorizationItem.
                TagDefinition groupReference = new TagReference(new Guid("8DFE09E9-DE61-4600-B2C8-0155188D6F9C"),
                    "AuthorizationGroupReference", "Authorization/Items/AuthorizationItem/AuthorizationGroup/Id");
                tags.Add(groupReference);

                TagDefinition itemRoleRef = new TagReference(new Guid("21CC8653-BB9E-4BED-BBF8-17D927070029"),
                    "AuthorizationItemRoleReference", "Authorization/Items/AuthorizationItem/AuthorizationRole/Id");
                tags.Add(itemRoleRef);

                TagDefinition itemUserRef = new TagReference(new Guid("8d88ef57-a7d5-4663-b668-ba0f7eca30dd"),
                    "AuthorizationItemStakeholderReference", "Authorization/Items/AuthorizationItem/AuthorizationStakeholder/Id");
                tags.Add(itemUserRef);

                // AuthorizationObjectType is indexed as a string through this tag in the tags
                // list, while the separate indexes list stays empty.
                TagDefinition index = new TagIndex(new Guid("1F851A1F-C468-4D1C-8E9B-D3D5603C1920"), "AuthorizationTypeIndex",
                    "Authorization/AuthorizationObjectType", IndexDataType.String);
                tags.Add(index);

                List<IndexDefinition> indexes = new List<IndexDefinition>();

                var schema = new Schema(Schemas.Definitions.Authorization, tags, indexes, this.Version, new I18NDefinition());
                return schema;
            }
        }

        public int Version
        {
            get { return 0; }
        }
    }
}
