/*
 * Converts diagram groups between BPMN 2.0 artifacts and BPMN 1.2 groups one element at a time
 * through the injected graphical element mapper. Input order is kept, and each input entry
 * produces one output entry.
 */
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;
using System.Collections.Generic;
using Artifact = PrireNor.PM.BusinessEntities.BPMN20.Artifact;
using Group = PrireNor.PM.BusinessEntities.BPMN.Group;
using Bpmn20Group = PrireNor.PM.BusinessEntities.BPMN20.Group;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping
{
    /// <summary>
    /// To deal with groups.
    /// </summary>
    [DefaultInterfaceImplementation]
    internal class GroupsMapper : IGroupsMapper
    {
        readonly IGraphicalElementMapper _graphicalElementMapper;

        public GroupsMapper(IGraphicalElementMapper graphicalElementMapper)
        {
            _graphicalElementMapper = graphicalElementMapper;
        }

        /// <summary>
        /// To Bpmn12.
        /// </summary>
        /// <param name="bpmn20Artifacts">Bpmn20 Artifacts.</param>
        /// <returns>List groups.</returns>
        public List<Group> ToBpmn12(ElementCollection<Artifact> bpmn20Artifacts)
        {
            var bpmn12Groups = new List<Group>();

            foreach (Artifact artifact in bpmn20Artifacts)
            {
                // An artifact that the mapper does not turn into a BPMN 1.2 Group is added as null
                // by the as cast, so the list length always equals the number of artifacts.
                bpmn12Groups.Add(_graphicalElementMapper.
                    ToBpmn12(artifact) as Group);
            }

            return bpmn12Groups;
        }

        /// <summary>
        /// To Bpmn20.
        /// </summary>
        /// <param name="bpmn12Groups">Bpmn12 group.</param>
        /// <returns>Element collection.</returns>
        public ElementCollection<Artifact> ToBpmn20(List<Group> bpmn12Groups)
        {
            var bpmn20Artifacts = new ElementCollection<Artifact>();

            foreach (Group group in bpmn12Groups)
            {
                // Likewise, a mapper result that is not a BPMN 2.0 group becomes a null entry
                // rather than being skipped.
                bpmn20Artifacts.Add(_graphicalElementMapper
                    .ToBpmn20(group) as Bpmn20Group);
            }

            return bpmn20Artifacts;
        }
    }
}
