/*
 * Detaches a task from its multi-instance property and records what must be removed: the
 * property's guid goes to the property container and each group's guid to the group-by container.
 * The containers only collect guids for later deletion; no record is removed here, and a task
 * without a property only loses its id.
 */
using System.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;

namespace Prirenor.Metadata.Adapter.Process.SubProcess
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class MultiInstancePropertiesHandler : IMultiInstancePropertiesHandler
    {
        private readonly IMutliInstancePropertyContainer _mutliInstancePropertyContainer;
        private readonly IGroupByXpathsContainer _groupByXpathsContainer;

        public MultiInstancePropertiesHandler(IMutliInstancePropertyContainer mutliInstancePropertyContainer,IGroupByXpathsContainer groupByXpathsContainer)
        {
            _mutliInstancePropertyContainer = mutliInstancePropertyContainer;
            _groupByXpathsContainer = groupByXpathsContainer;
        }

        public void AddElementsToDelete(TaskRelational taskRelational)
        {
            // The id is cleared before the null check, so the task drops its link even when no
            // property object is loaded.
            taskRelational.idMultiInstanceProperty = null;

            if (taskRelational.BAMultiInstanceProperty != null)
            {
                _mutliInstancePropertyContainer.PropertiesToDelete.Add(taskRelational.BAMultiInstanceProperty.guidMultiInstanceProperty);

                if (taskRelational.BAMultiInstanceProperty.BAMultiInstanceGroups != null)
                {
                    _groupByXpathsContainer.XpathsToDelete.AddRange(taskRelational.BAMultiInstanceProperty.BAMultiInstanceGroups.Select(group=>group.guidMultiInstanceGroup));
                }
            }
        }
    }
}
