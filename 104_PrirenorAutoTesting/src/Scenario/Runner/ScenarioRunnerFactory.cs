using Prirenor.AutoTesting.Scenario.Model.ExecutionOptions;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapFactory;
using Prirenor.Injection.MapKeys;

namespace Prirenor.AutoTesting.Scenario.Runner
{
    /// <summary>
    /// Supplies the key-to-type table behind IScenarioRunnerFactory. Its only entry binds
    /// ScenarioRunnerType.Default to ScenarioRunner, so that key is the one this mapping resolves.
    /// </summary>
    [DefaultMapProviderKeyTypeMappingDefinition(KeyType = typeof(ScenarioRunnerType), BaseType = typeof(IScenarioRunner), MapProviderType = typeof(IScenarioRunnerFactory))]
    internal class ScenarioRunnerFactory : IKeyTypeMapping<ScenarioRunnerType, IScenarioRunner>
    {
        public KeyTypeMap<ScenarioRunnerType, IScenarioRunner> GetKeyTypeMapping()
        {
            var dic = new KeyTypeMap<ScenarioRunnerType, IScenarioRunner>();
            dic.Add<ScenarioRunner>(ScenarioRunnerType.Default, Bind.To<ScenarioRunner>());
            return dic;
        }
    }
}
