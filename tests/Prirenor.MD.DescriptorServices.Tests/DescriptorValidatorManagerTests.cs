/*
 * Each test builds a fresh DescriptorValidatorManager over a FileDefinitionRepository whose
 * settings point at a temp file holding an empty JSON array, with one Policy schema registered,
 * and then checks IsValid's result and message for each kind. xUnit makes a new instance for every
 * test and calls Dispose afterwards, so each test gets its own file and that file is deleted when
 * the test ends.
 */
using System;
using System.IO;
using Prirenor.Catalog;
using Prirenor.Catalog.Tags;
using Prirenor.Catalog.Tags.Entities;
using Prirenor.MD.DescriptorServices;
using Prirenor.Settings;
using Xunit;

namespace Prirenor.MD.DescriptorServices.Tests
{
    /// <summary>
    /// The catalog's descriptor check before an object is stored: JSON kinds must hold one JSON
    /// object, Attribute and Participant pass unchecked, every other kind is checked against the
    /// XSD schemas the repository holds for it.
    /// </summary>
    public partial class DescriptorValidatorManagerTests : IDisposable
    {
        /// <summary>
        /// Policy must contain exactly one Name element of string type, so a Policy holding Name
        /// passes and a Policy holding only Other fails.
        /// </summary>
        private const string PolicyXsd = @"<xs:schema xmlns:xs=""http://www.w3.org/2001/XMLSchema"">
  <xs:element name=""Policy""><xs:complexType><xs:sequence><xs:element name=""Name"" type=""xs:string""/></xs:sequence></xs:complexType></xs:element>
</xs:schema>";

        /// <summary>
        /// The Guid in the name keeps instances from sharing a repository file.
        /// </summary>
        private readonly string _file = Path.Combine(Path.GetTempPath(), "DescriptorRepository-" + Guid.NewGuid() + ".json");

        /// <summary>
        /// Answers only the repository file-name key, with the temp path; any other key gets null.
        /// </summary>
        private class Settings : ISettingsReader
        {
            private readonly string _file;
            public Settings(string file) { _file = file; }
            public string GetSetting(string key) { return key == FileDefinitionRepository.RepositoryFileNameKey ? _file : null; }
        }

        private DescriptorValidatorManager Manager()
        {
            // The file is rewritten to an empty array before the repository is built from it, so
            // every manager starts from the same content.
            File.WriteAllText(_file, "[]");
            var repository = new FileDefinitionRepository(new Settings(_file));
            repository.RegisterSchema(Objects.Policy, new Schema(PolicyXsd));
            return new DescriptorValidatorManager(repository);
        }

        public void Dispose()
        {
            File.Delete(_file);
        }

        [Fact]
        public void EachKindIsCheckedByItsValidator()
        {
            var manager = Manager();
            string message;

            Assert.True(manager.IsValid("{\"id\":1}", Objects.Entity, out message));
            // A valid descriptor leaves the message empty rather than null.
            Assert.Equal(string.Empty, message);
            Assert.True(manager.IsValid("<Policy><Name>p</Name></Policy>", Objects.Policy, out message));
            Assert.True(manager.IsValid("not json", Objects.Attribute, out message));
            Assert.True(manager.IsValid(null, Objects.Participant, out message));
        }

        [Theory]
        [InlineData("[1,2]")]
        [InlineData("{\"id\":")]
        [InlineData(null)]
        public void JsonKindRefusesWhatIsNotOneJsonObject(string content)
        {
            string message;

            // Process is checked as JSON here: an array, a cut-off object and null all fail with a
            // non-empty message.
            Assert.False(Manager().IsValid(content, Objects.Process, out message));
            Assert.NotEqual(string.Empty, message);
        }

        [Fact]
        public void UnregisteredKindFallsBackToTheRepositorySchemas()
        {
            var manager = Manager();
            string message;

            Assert.False(manager.IsValid("<Policy><Other/></Policy>", Objects.Policy, out message));
            Assert.Contains("Error:", message);
            // Both lookups give the same instance for Policy, and that instance differs from
            // Entity's JSON validator.
            Assert.Same(manager.GetValidator(Objects.Policy), manager.GetValidator(Objects.Policy));
            Assert.NotSame(manager.GetValidator(Objects.Entity), manager.GetValidator(Objects.Policy));
        }

        [Fact]
        public void RegisterReplacesTheValidatorAndRefusesNull()
        {
            var manager = Manager();
            string message;

            manager.Register(Objects.Policy, manager.GetValidator(Objects.Attribute));
            Assert.True(manager.IsValid("anything", Objects.Policy, out message));
            // A null registration throws, and Entity keeps its JSON validator, so an array still
            // fails.
            Assert.Throws<NullReferenceException>(() => manager.Register(Objects.Entity, null));
            Assert.False(manager.IsValid("[]", Objects.Entity, out message));
        }
    }
}
