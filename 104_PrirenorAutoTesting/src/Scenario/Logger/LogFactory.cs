using Prirenor.AutoTesting.Contracts.Logger;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapFactory;
using Prirenor.Injection.MapKeys;

namespace Prirenor.AutoTesting.Scenario.Logger
{
    /// <summary>
    /// Factory to get an ILog depending on LoggerType.
    /// </summary>
    [DefaultMapProviderKeyTypeMappingDefinition(KeyType = typeof(LoggerType), BaseType = typeof(ILog), MapProviderType = typeof(ILogFactory))]
    class LogFactory : IKeyTypeMapping<LoggerType, ILog>
    {
        /// <summary>
        /// Creates a <see cref="KeyTypeMap{TKey,TValue}"/> to know what instance to return when the map provider is asked for a specific key. 
        /// </summary>
        /// <returns>
        /// A new <see cref="KeyTypeMap{TKey,TValue}"/>
        /// </returns>
        public KeyTypeMap<LoggerType, ILog> GetKeyTypeMapping()
        {
            // Each logger type resolves to its own implementation: Simple to BasicFileLogger and
            // Csv to CsvLogger. A LoggerType with no entry here has no mapping.
            var map = new KeyTypeMap<LoggerType, ILog>();
            map.Add<BasicFileLogger>(LoggerType.Simple, Bind.To<BasicFileLogger>());
            map.Add<CsvLogger>(LoggerType.Csv, Bind.To<CsvLogger>());
            return map;
        }
    }
}
