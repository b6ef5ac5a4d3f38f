/*
 * Wraps a loaded Skill for the "SKILL" source so the assignee rule manager can handle it as an
 * ISystemEntity.
 */
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Lobs.CAssigneeRuleDep.VOs.SystemEntities
{
    public class SkillItem : ISystemEntity
    {
        private Skill _skill;

        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public Skill Skill
        {
            get { return _skill; }
            set { _skill = value; }
        }

        public int Id
        {
            // Forwards to idSkill, so setting Id changes the wrapped Skill, which must not be
            // null.
            get { return _skill.idSkill; }
            set { _skill.idSkill = value; }
        }

        public SkillItem(Skill skill)
        {
            _skill = skill;
        }
    }
}
