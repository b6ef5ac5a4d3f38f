/*
 * Maps each application type to the advanced options view to build: Windows gets
 * AdvancedOptionsView and Console gets ConsoleAdvancedOptionsView. The attribute names
 * IAdvancedOptionsViewFactory as the provider type. ConsoleMainView gets its options view by
 * calling GetInstance on that factory with Launcher.ApplicationType.
 */
using Prirenor.AutoTesting.UI.Tool.View.ConsoleView;
using Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapFactory;
using Prirenor.Injection.MapKeys;

namespace Prirenor.AutoTesting.UI.Tool.View.ViewFactory
{
    [DefaultMapProviderKeyTypeMappingDefinition(KeyType = typeof(ApplicationType), BaseType = typeof(IAdvancedOptionsView), MapProviderType = typeof(IAdvancedOptionsViewFactory))]
    internal class AdvancedOptionsViewFactory : IKeyTypeMapping<ApplicationType, IAdvancedOptionsView>
    {
        public KeyTypeMap<ApplicationType, IAdvancedOptionsView> GetKeyTypeMapping()
        {
            var map = new KeyTypeMap<ApplicationType, IAdvancedOptionsView>();
            map.Add(ApplicationType.Windows, Bind.To<AdvancedOptionsView>());
            map.Add(ApplicationType.Console, Bind.To<ConsoleAdvancedOptionsView>());
            return map;
        }
    }
}
