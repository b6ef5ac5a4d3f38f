using Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls;
using Prirenor.Injection.MapFactory;

namespace Prirenor.AutoTesting.UI.Tool.View.ViewFactory
{
    /// <summary>
    /// Map providers of the views by application type; the container builds each one from the
    /// key-type mapping class that names it in its DefaultMapProviderKeyTypeMappingDefinition.
    /// </summary>
    public interface IAdvancedOptionsViewFactory : MapObjectProvider<ApplicationType, IAdvancedOptionsView>
    {
    }

    public interface IDataAssertViewFactory : MapObjectProvider<ApplicationType, IDataAssertView>
    {
    }

    public interface IMessagesViewFactory : MapObjectProvider<ApplicationType, IMessagesView>
    {
    }

    public interface IScenarioListViewFactory : MapObjectProvider<ApplicationType, IScenarioListView>
    {
    }

    public interface ISummaryViewFactory : MapObjectProvider<ApplicationType, ISummaryView>
    {
    }

    public interface ITasksViewFactory : MapObjectProvider<ApplicationType, ITasksView>
    {
    }
}
