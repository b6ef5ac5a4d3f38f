/*
 * Builds LocalizableMetadata for object types, with and without a subtype, and checks the key,
 * category, Guid and display name it derives. The cases cover renamed types, such as Workflow
 * becoming "process" and CustomizedResultColumn becoming "customizedcolumns". They also show a
 * Transition subtype changing the key for Task but not for Entity, and that KeyGuid prefers the
 * subtype's Guid over the type's. Finally, a type with no Guid throws, while its key and name
 * still work.
 */
using System;
using Prirenor.Catalog;
using Prirenor.Interfaces.Multilanguage;
using Xunit;

namespace Prirenor.Interfaces.Tests
{
    /// <summary>
    /// Multilanguage: the localization key, category and Guid that LocalizableMetadata derives
    /// for an object type and optional subtype.
    /// </summary>
    public class LocalizableMetadataTests
    {
        /// <summary>
        /// The key is lower case under "prirenor-objects-type-" and the category is camel case
        /// under "prirenorObjects."; for example, FunctionalArea gives "functionalarea" and
        /// "functionalArea".
        /// </summary>
        [Theory]
        [InlineData(Objects.UserGroup, null, "prirenor-objects-type-usergroup", "prirenorObjects.userGroup")]
        [InlineData(Objects.Workflow, null, "prirenor-objects-type-process", "prirenorObjects.process")]
        [InlineData(Objects.FunctionalArea, null, "prirenor-objects-type-functionalarea", "prirenorObjects.functionalArea")]
        [InlineData(Objects.CustomizedResultColumn, null, "prirenor-objects-type-customizedcolumns", "prirenorObjects.customizedColumns")]
        [InlineData(Objects.Task, LocalizableMetadataSubType.Transition, "prirenor-objects-type-transition", "prirenorObjects.transition")]
        [InlineData(Objects.Entity, LocalizableMetadataSubType.Transition, "prirenor-objects-type-entity", "prirenorObjects.entity")]
        public void Key_and_category_follow_type_renames_and_only_task_or_organization_subtypes(
            Objects type, LocalizableMetadataSubType? subType, string key, string category)
        {
            var metadata = new LocalizableMetadata(type, subType);

            Assert.Equal(key, metadata.Key);
            Assert.Equal(category, metadata.Category);
        }

        [Fact]
        public void KeyGuid_takes_the_subtype_before_the_type()
        {
            // With no subtype the Guid comes from the type; with the Role subtype, the subtype's
            // Guid is used instead.
            Assert.Equal(new Guid("d386dbcc-2926-4b8c-93e1-c4ef39789735"), new LocalizableMetadata(Objects.Entity, null).KeyGuid);
            Assert.Equal(new Guid("1fd6f167-b07b-46f6-9929-76ceb3500001"), new LocalizableMetadata(Objects.Entity, LocalizableMetadataSubType.Role).KeyGuid);
        }

        [Fact]
        public void Type_without_guid_throws_and_without_message_shows_its_name()
        {
            var metadata = new LocalizableMetadata(Objects.Rule, null);

            // KeyGuid throws only when it is read, so Key and DisplayName on the same instance
            // still return values afterwards.
            var error = Assert.Throws<ArgumentException>(() => metadata.KeyGuid);
            Assert.Equal("Type Rule", error.Message);
            Assert.Equal("prirenor-objects-type-rule", metadata.Key);
            // Rule has no message of its own, so its display name falls back to the type's name.
            Assert.Equal("Rule", metadata.DisplayName);
        }

        // The name shown for a type comes from Vision.Resources.Multilanguage.Messages; types
        // that share a message (process and workflow class) show the same one.
        [Fact]
        public void DisplayName_is_the_types_message()
        {
            Assert.Equal("Process", new LocalizableMetadata(Objects.Workflow, null).DisplayName);
            // With a subtype, the name comes from the subtype (Position), not from the type
            // (Entity).
            Assert.Equal("Position", new LocalizableMetadata(Objects.Entity, LocalizableMetadataSubType.Position).DisplayName);
        }
    }
}
