/*
 * Builds the map from application type to tasks view: TasksView for Windows and ConsoleTasksView
 * for Console. The attribute registers ITasksViewFactory as the provider type for this map, keyed
 * by ApplicationType, with ITasksView as the base type.
 */
using Prirenor.AutoTesting.UI.Tool.View.ConsoleView;
using Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapFactory;
using Prirenor.Injection.MapKeys;

namespace Prirenor.AutoTesting.UI.Tool.View.ViewFactory
{
    [DefaultMapProviderKeyTypeMappingDefinition(KeyType = typeof(ApplicationType), BaseType = typeof(ITasksView), MapProviderType = typeof(ITasksViewFactory))]
    internal class TasksViewFactory : IKeyTypeMapping<ApplicationType, ITasksView>
    {
        public KeyTypeMap<ApplicationType, ITasksView> GetKeyTypeMapping()
        {
            var map = new KeyTypeMap<ApplicationType, ITasksView>();
            map.Add(ApplicationType.Windows, Bind.To<TasksView>());
            map.Add(ApplicationType.Console, Bind.To<ConsoleTasksView>());
            return map;
        }
    }
}
