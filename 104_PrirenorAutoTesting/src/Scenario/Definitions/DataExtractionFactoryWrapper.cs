/*
 * Picks which data extractor the factory returns, based on the scenario version held in the
 * variable container. For scenarios below version 1.1, LOAD and REFRESH are redirected to their
 * no-merge variants. Other types, and scenarios at 1.1 or later, pass through unchanged.
 */
using Prirenor.AutoTesting.Scenario.Runner.VarContainer;
using Prirenor.Injection.Attributes;

namespace Prirenor.AutoTesting.Scenario.Definitions
{
    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    internal class DataExtractionFactoryWrapper : IDataExtractionFactoryWrapper
    {
        private readonly IDataExtractionFactory _factory;

        public DataExtractionFactoryWrapper(IDataExtractionFactory factory)
        {
            _factory = factory;
        }

        public IDataExtraction GetInstance(DataExtractionType type, IVarContainer varContainer)
        {
            var extractionType = GetExtractorType(type, varContainer);
            return _factory.GetInstance(extractionType);
        }

        private DataExtractionType GetExtractorType(DataExtractionType type, IVarContainer container)
        {
            var definitionType = type;
            System.Version scenarioVersion;
            container.TryGet("ScenarioVersion", out scenarioVersion);

            // Versions compare component by component, so 1.0 is below 1.1 and gets redirected,
            // while 1.1 or 1.2 keeps the requested type.
            var isDataExtractionNoMergeEnabled = scenarioVersion.CompareTo(System.Version.Parse("1.1")) >= 0;

            if (!isDataExtractionNoMergeEnabled)
            {
                // Only LOAD and REFRESH have no-merge counterparts; any other type is returned as
                // given.
                switch(type)
                {
                    case DataExtractionType.LOAD:
                        definitionType = DataExtractionType.LOADNOMERGE;
                        break;

                    case DataExtractionType.REFRESH:
                        definitionType = DataExtractionType.REFRESHNOMERGE;
                        break;
                }
            }

            return definitionType;
        }
    }
}
