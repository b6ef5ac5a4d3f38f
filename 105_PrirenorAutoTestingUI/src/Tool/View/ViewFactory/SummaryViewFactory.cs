/*
 * Maps each application type to a summary view. Windows gets SummaryView and Console gets
 * ConsoleSummaryView, which only stores the values. The attribute names ISummaryViewFactory as the
 * provider type, ApplicationType as the key type and ISummaryView as the base type.
 */
using Prirenor.AutoTesting.UI.Tool.View.ConsoleView;
using Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapFactory;
using Prirenor.Injection.MapKeys;

namespace Prirenor.AutoTesting.UI.Tool.View.ViewFactory
{
    [DefaultMapProviderKeyTypeMappingDefinition(KeyType = typeof(ApplicationType), BaseType = typeof(ISummaryView), MapProviderType = typeof(ISummaryViewFactory))]
    internal class SummaryViewFactory : IKeyTypeMapping<ApplicationType, ISummaryView>
    {
        public KeyTypeMap<ApplicationType, ISummaryView> GetKeyTypeMapping()
        {
            var map = new KeyTypeMap<ApplicationType, ISummaryView>();
            map.Add(ApplicationType.Windows, Bind.To<SummaryView>());
            map.Add(ApplicationType.Console, Bind.To<ConsoleSummaryView>());
            return map;
        }
    }
}
