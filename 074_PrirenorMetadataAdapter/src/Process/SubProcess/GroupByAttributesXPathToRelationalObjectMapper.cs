/*
 * Rebuilds the group-by xpath groups of a task's multi-instance property from the
 * groupByAttributesXPathListRef array in its JSON. Each entry with a baxpath.xpath value becomes a
 * new group whose guid is derived from the property id, its position and the xpath, and whose
 * numeric id comes from IRelationGuidId. Old groups whose guid does not reappear are queued in
 * IGroupByXpathsContainer for deletion; with no array, or an empty one, every existing group is
 * queued and the list is cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Commons.Converter;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;

namespace Prirenor.Metadata.Adapter.Process.SubProcess
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class GroupByAttributesXPathToRelationalObjectMapper : IGroupByAttributesXPathToRelationalObjectMapper
    {
        private readonly IGroupByXpathsContainer _groupByXpathsContainer;
        private readonly IRelationGuidId _relationGuidId;

        public GroupByAttributesXPathToRelationalObjectMapper(IGroupByXpathsContainer groupByXpathsContainer, IRelationGuidId relationGuidId)
        {
            _groupByXpathsContainer = groupByXpathsContainer;
            _relationGuidId = relationGuidId;
        }

        /// <summary>
        /// Precondition: BAMultiInstanceProperty must be set, since both branches read its groups.
        /// </summary>
        public void Load(TaskRelational taskRelational, IJsonObject jsonObject)
        {
            var groupByAttributesXpaths = jsonObject.GetArrayObjectProperty("groupByAttributesXPathListRef");

            if (groupByAttributesXpaths != null && groupByAttributesXpaths.Any())
            {
                var groupOrder = 1;
                // The old groups are copied because the live list is cleared next and refilled,
                // and the copy is what the deletion check below compares against.
                var oldGroupByRelational =
                    new List<BaMultiInstanceGroupRelational>(taskRelational.BAMultiInstanceProperty.BAMultiInstanceGroups);

                taskRelational.BAMultiInstanceProperty.BAMultiInstanceGroups.Clear();

                foreach (var groupByAttributesXpath in groupByAttributesXpaths)
                {
                    var xpathObject = groupByAttributesXpath.GetObjectProperty("baxpath");

                    if (xpathObject != null)
                    {
                        var xpath = xpathObject.GetPropertyValue<string>("xpath");

                        if (xpath != null)
                        {
                            // The key string joins property id, order and xpath, e.g.
                            // 12_1_/order/item for the first group with xpath /order/item, and is
                            // converted with To<Guid>; since the order is part of it, the same
                            // xpath at another position gives a different string.
                            var idMultiInstanceGroup =
                                (Guid)string.Format("{0}_{1}_{2}", taskRelational.idMultiInstanceProperty, groupOrder, xpath)
                                        .To<Guid>();

                            var baMultiInstanceGroupRelation = new BaMultiInstanceGroupRelational
                            {
                                idMultiInstanceGroup = _relationGuidId.GetId(idMultiInstanceGroup, TableType.BaMultiInstanceGroup),
                                idMultiInstanceProperty = taskRelational.idMultiInstanceProperty.Value,
                                GroupOrder = groupOrder,
                                xpath = xpath,
                                guidMultiInstanceGroup = idMultiInstanceGroup,
                                dplyMultiInstanceGroup = 0
                            };

                            taskRelational.BAMultiInstanceProperty.BAMultiInstanceGroups.Add(baMultiInstanceGroupRelation);

                            // Order advances only for entries that produced a group, so entries
                            // without baxpath or xpath leave no gap in GroupOrder.
                            groupOrder += 1;
                        }
                    }
                }

                // Old groups whose guid matches no new group are the ones to delete; groups
                // rebuilt with the same guid stay out of the deletion list.
                var diference = oldGroupByRelational.Where(p => taskRelational.BAMultiInstanceProperty.BAMultiInstanceGroups.All(p2 => p2.guidMultiInstanceGroup != p.guidMultiInstanceGroup));

                _groupByXpathsContainer.XpathsToDelete.AddRange(diference.Select(g=>g.guidMultiInstanceGroup));
            }
            else
            {
                foreach (var baMultiInstanceGroupRelational in taskRelational.BAMultiInstanceProperty.BAMultiInstanceGroups)
                {
                    _groupByXpathsContainer.XpathsToDelete.Add(baMultiInstanceGroupRelational.guidMultiInstanceGroup);
                }

                taskRelational.BAMultiInstanceProperty.BAMultiInstanceGroups.Clear();
            }
        }
    }
}
