using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Security.Lobs.CBAUserGroupConditionDep.VOs.SystemEntities
{
    /// <summary>
    /// Class for implement an SystemEntity
    /// </summary>
    public class SkillItem : ISystemEntity
    {
        /// <summary>
        /// The wrapped skill record; Id reads and writes straight through to it.
        /// </summary>
        private Skill _skill;
        /// <summary>
        /// Gets or sets the value of Skill
        /// </summary>
        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public Skill Skill
        {
            get { return _skill; }
            set { _skill = value; }
        }

        /// <summary>
        /// Gets or sets the value of Id
        /// </summary>
        public int Id
        {
            // Id is the skill's idSkill, so setting it changes the wrapped record itself, and a
            // null skill throws here.
            get { return _skill.idSkill; }
            set { _skill.idSkill = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="skill">Skill</param>
        public SkillItem(Skill skill)
        {
            _skill = skill;
        }
    }
}
