/*
 * Registers which IDataExtraction implementation serves each DataExtractionType key, for the
 * container's map provider resolved through IDataExtractionFactory. LOAD and REFRESH share
 * LoadDataExtractor, LOADNOMERGE and REFRESHNOMERGE share LoadDataNoMergeExtractor, and Empty maps
 * to EmptyDataExtractor.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapFactory;
using Prirenor.Injection.MapKeys;

namespace Prirenor.AutoTesting.Scenario.Definitions
{
    [DefaultMapProviderKeyTypeMappingDefinition(KeyType = typeof(DataExtractionType),
        BaseType = typeof(IDataExtraction), MapProviderType = typeof(IDataExtractionFactory))]
    internal class DataExtractionFactory : IKeyTypeMapping<DataExtractionType, IDataExtraction>
    {
        public KeyTypeMap<DataExtractionType, IDataExtraction> GetKeyTypeMapping()
        {
            // A new map is built on every call; nothing is cached here.
            var keyTypeMap = new KeyTypeMap<DataExtractionType, IDataExtraction>();

            keyTypeMap.Add<ProcessPropertyDataExtractor>(DataExtractionType.PROCESSPROPERTYVALUE, Bind.To<ProcessPropertyDataExtractor>());
            keyTypeMap.Add<EmptyDataExtractor>(DataExtractionType.Empty, Bind.To<EmptyDataExtractor>());
            keyTypeMap.Add<LoadDataExtractor>(DataExtractionType.LOAD, Bind.To<LoadDataExtractor>());
            keyTypeMap.Add<LoadDataExtractor>(DataExtractionType.REFRESH, Bind.To<LoadDataExtractor>());
            keyTypeMap.Add<LoadDataNoMergeExtractor>(DataExtractionType.LOADNOMERGE, Bind.To<LoadDataNoMergeExtractor>());
            keyTypeMap.Add<LoadDataNoMergeExtractor>(DataExtractionType.REFRESHNOMERGE, Bind.To<LoadDataNoMergeExtractor>());

            return keyTypeMap;
        }
    }
}
