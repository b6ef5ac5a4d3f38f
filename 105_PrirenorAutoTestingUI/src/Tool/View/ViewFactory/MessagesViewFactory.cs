/*
 * Chooses the messages view for each application type. Windows maps to MessagesView and Console
 * maps to ConsoleMessagesView, which prints each added message. The attribute names
 * IMessagesViewFactory as the provider type for this ApplicationType-keyed map.
 */
using Prirenor.AutoTesting.UI.Tool.View.ConsoleView;
using Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapFactory;
using Prirenor.Injection.MapKeys;

namespace Prirenor.AutoTesting.UI.Tool.View.ViewFactory
{
    [DefaultMapProviderKeyTypeMappingDefinition(KeyType = typeof(ApplicationType), BaseType = typeof(IMessagesView), MapProviderType = typeof(IMessagesViewFactory))]
    internal class MessagesViewFactory : IKeyTypeMapping<ApplicationType, IMessagesView>
    {
        public KeyTypeMap<ApplicationType, IMessagesView> GetKeyTypeMapping()
        {
            var map = new KeyTypeMap<ApplicationType, IMessagesView>();
            map.Add(ApplicationType.Windows, Bind.To<MessagesView>());
            map.Add(ApplicationType.Console, Bind.To<ConsoleMessagesView>());
            return map;
        }
    }
}
