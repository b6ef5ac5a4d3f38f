using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
using PrireNor.PL.PersistenceEngine.Attributes;
using Vision.Defs;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem.SystemEntities
{
    /// <summary>
    /// Wraps a Skill as a decision-table system entity, with Id and Name taken from idSkill and
    /// skillName.
    /// </summary>
    public class SkillItem : IPrireNorSystemEntityInstance
    {
        #region Properties

        /// <summary>
        /// Stored skill item.
        /// </summary>
        private Skill _skill;

        /// <summary>
        /// skill property.
        /// </summary>
        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public Skill Skill
        {
            get
            {
                return _skill;
            }
            set
            {
                _skill = value;
            }
        }

        /// <summary>
        /// Gets or sets skill Id.
        /// </summary>
        public int Id
        {
            get
            {
                return _skill.idSkill;
            }
            set
            {
                // Setting Id changes the wrapped Skill entity itself.
                _skill.idSkill = value;
            }
        }

        /// <summary>
        /// Gets or sets skill name.
        /// </summary>
        public string Name
        {
            get
            {
                return _skill.skillName;
            }
            set
            {
                // Setting Name renames the wrapped Skill entity itself.
                _skill.skillName = value;
            }
        }

        #endregion

        /// <summary>
        /// Constructor for the class.
        /// </summary>
        /// <param name="skill">The skill.</param>
        public SkillItem(Skill skill)
        {
            // The skill is stored without a null check, and Id and Name assume it is set.
            _skill = skill;
        }
    }
}
