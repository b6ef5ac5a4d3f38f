using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Prirenor.Catalog;
using Prirenor.Catalog.Tags;
using Prirenor.Catalog.Tags.Entities;
using Prirenor.Settings;
using Xunit;

namespace Prirenor.MD.DescriptorServices.Tests
{
    /// <summary>
    /// Issue 72: the catalog service validates descriptors of parallel requests at the same time.
    /// </summary>
    public class Mends72Tests : IDisposable
    {
        private const string PolicyXsd = @"<xs:schema xmlns:xs=""http://www.w3.org/2001/XMLSchema"">
  <xs:element name=""Policy""><xs:complexType><xs:sequence><xs:element name=""Name"" type=""xs:string""/></xs:sequence></xs:complexType></xs:element>
</xs:schema>";

        private readonly string _file = Path.Combine(Path.GetTempPath(), "DescriptorRepository-" + Guid.NewGuid() + ".json");

        private class Settings : ISettingsReader
        {
            private readonly string _file;
            public Settings(string file) { _file = file; }
            public string GetSetting(string key) { return key == FileDefinitionRepository.RepositoryFileNameKey ? _file : null; }
        }

        public void Dispose()
        {
            File.Delete(_file);
        }

        [Fact]
        public void XsdValidation_InParallel_GivesEachDocumentItsOwnResult()
        {
            File.WriteAllText(_file, "[]");
            var repository = new FileDefinitionRepository(new Settings(_file));
            repository.RegisterSchema(Objects.Policy, new Schema(PolicyXsd));
            var manager = new DescriptorValidatorManager(repository);

            var wrong = Enumerable.Range(0, 400).AsParallel().WithDegreeOfParallelism(8).Count(i =>
            {
                bool valid = i % 2 == 0;
                string message;
                bool result = manager.IsValid(valid ? "<Policy><Name>p</Name></Policy>" : "<Policy><Other/></Policy>", Objects.Policy, out message);
                return result != valid || (message.Length == 0) != valid;
            });

            Assert.Equal(0, wrong);
        }
    }
}
