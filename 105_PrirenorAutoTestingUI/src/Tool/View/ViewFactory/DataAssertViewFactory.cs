/*
 * Builds the map that picks the data-assert view for each application type: DataAssertView for
 * Windows and ConsoleDataAssertView for Console. The attribute ties this map to
 * IDataAssertViewFactory, with ApplicationType as the key type and IDataAssertView as the base
 * type. Each call returns a new map.
 */
using Prirenor.AutoTesting.UI.Tool.View.ConsoleView;
using Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapFactory;
using Prirenor.Injection.MapKeys;

namespace Prirenor.AutoTesting.UI.Tool.View.ViewFactory
{
    [DefaultMapProviderKeyTypeMappingDefinition(KeyType = typeof(ApplicationType), BaseType = typeof(IDataAssertView), MapProviderType = typeof(IDataAssertViewFactory))]
    internal class DataAssertViewFactory : IKeyTypeMapping<ApplicationType, IDataAssertView>
    {
        public KeyTypeMap<ApplicationType, IDataAssertView> GetKeyTypeMapping()
        {
            var map = new KeyTypeMap<ApplicationType, IDataAssertView>();
            map.Add(ApplicationType.Windows, Bind.To<DataAssertView>());
            map.Add(ApplicationType.Console, Bind.To<ConsoleDataAssertView>());
            return map;
        }
    }
}
