/*
 * Wraps a Skill for localized values whose metadata table entity has source "SKILL". When the
 * skill is missing, the manager adds a SkillNotFound error and yields a null item instead of this
 * object.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Globalization.Lobs.LocalizationResourceValueDep.VOs.LocalizationResourceValueDepSurKeyItem
{
    using System.Diagnostics.CodeAnalysis;
    using PrireNor.PL.Entities.PrireNorObjects.Globalization.Lobs.LocalizationResourceValueDep.VOs.LocalizationResourceValueDepSurKeyItem;

    using PrireNor.PL.Entities.PrireNorObjects.Organizations;
    using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
    using PrireNor.PL.PersistenceEngine.Attributes;

    /// <summary>
    /// Skill localized value
    /// </summary>
    public class SkillItem : ILocalizationResourceValueDepSurKeyItem
    {
        /// <summary>
        /// Skill.
        /// </summary>
        private Skill _skill;
        /// <summary>
        /// Gets or sets Skill.
        /// </summary>
        [ReferencingMethodAttribute(ReferencingMethodType.ById)]
        [ReferenceRelationUsedAttribute(false)]
        public Skill Skill { get { return _skill; } set { _skill = value; } }

        /// <summary>
        /// Value Property
        /// </summary>
        public int Value
        {
            // Serialize persists idSkill; for a key of 12, it is the skill loaded from the text
            // "12" that supplies this number.
            get { return _skill.idSkill; }
            // Setting Value does nothing.
            set { return; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="skill">Skill</param>
        public SkillItem(Skill skill)
        {
            // Activator.CreateInstance passes the loaded Skill here.
            _skill = skill;
        }
    }
}
