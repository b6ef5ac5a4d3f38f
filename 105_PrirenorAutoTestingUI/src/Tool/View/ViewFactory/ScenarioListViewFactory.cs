/*
 * Builds the map from application type to scenario list view: ScenarioListView for Windows and
 * ConsoleScenarioListView for Console. The attribute links the map to IScenarioListViewFactory as
 * its provider type, with IScenarioListView as the base type. A new map is built on every call.
 */
using Prirenor.AutoTesting.UI.Tool.View.ConsoleView;
using Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapFactory;
using Prirenor.Injection.MapKeys;

namespace Prirenor.AutoTesting.UI.Tool.View.ViewFactory
{
    [DefaultMapProviderKeyTypeMappingDefinition(KeyType = typeof(ApplicationType), BaseType = typeof(IScenarioListView), MapProviderType = typeof(IScenarioListViewFactory))]
    internal class ScenarioListViewFactory : IKeyTypeMapping<ApplicationType, IScenarioListView>
    {
        public KeyTypeMap<ApplicationType, IScenarioListView> GetKeyTypeMapping()
        {
            var map = new KeyTypeMap<ApplicationType, IScenarioListView>();
            map.Add(ApplicationType.Windows, Bind.To<ScenarioListView>());
            map.Add(ApplicationType.Console, Bind.To<ConsoleScenarioListView>());
            return map;
        }
    }
}
