using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies;
using Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers;
using Prirenor.Metadata.BusinessRules.Policies;
using Prirenor.Metadata.BusinessRules.Vocabularies;
using Prirenor.Metadata.Catalog.Adapter.Facade;
using Xunit;

// The policy test swaps the database provider and the service locator the e-mail tests also set.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Prirenor.MD.BusinessLogic.Tests
{
    /// <summary>The policy editor's mappers between stored policy items and the editor's objects.</summary>
    public class PolicyMapperTests
    {
        [Fact]
        public void LoadArgumentVOLoadsAnArgumentSavedWithoutAValue()
        {
            // The editor saves an argument left empty with a null value, and it is stored as given.
            var argument = new Argument { DataType = EDataType.T_INTEGER, Element = new Element() };

            ArgumentVO argumentVO = new ArgumentsMapper(null, null, null).LoadArgumentVO(argument);

            Assert.Equal(string.Empty, argumentVO.Value);
        }

        // The rules editor offers a process policy the vocabularies of its process, its class, its
        // application and the global one, as it does for the process itself.
        [Fact]
        public void APolicyOfAProcessGetsTheVocabulariesOfItsClassToo()
        {
            Guid policy = Guid.NewGuid(), process = Guid.NewGuid(), processClass = Guid.NewGuid(), application = Guid.NewGuid(), global = Guid.NewGuid();
            var vocabularyOf = new Dictionary<Guid, Guid> { { process, Guid.NewGuid() }, { processClass, Guid.NewGuid() }, { application, Guid.NewGuid() } };
            var db = FakeDatabase.Instance;
            db.Reset();
            db.Answer = statement => FakeDatabase.Table("guidWorkflow guidWfClass guidApplication", new object[] { process, processClass, application });
            var catalog = new Fake<IMetadataAdapterService>()
                .On("GetById", a => new Policy { Id = policy, ParentId = process })
                .On("GetByParentId", a => new List<MetadataObjectAdapter> { new VocabularyJson { Id = vocabularyOf[(Guid)a[0]] } })
                .On("ExistByName", a => true)
                .On("GetByName", a => new VocabularyJson { Id = global, CatalogName = "Global Vocabulary" });

            var vocabularies = new PolicyManager(null, null, null, null, null, null, null, null, null, catalog.Object, null, null, null).GetVocabulariesForPolicy(policy);

            Assert.Equal(new[] { vocabularyOf[process], vocabularyOf[processClass], vocabularyOf[application], global }, vocabularies.Cast<Guid>());
        }
    }
}
