/*
 * Wraps a Skill as a system entity item for boolean expressions. Id and Name read and write the
 * skill's idSkill and skillName directly, so any use of them needs the wrapped skill to be
 * non-null.
 */
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.SystemEntities;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.SystemEntities
{
	public class SkillItem : IPrireNorSystemEntityInstance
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
			get { return _skill.idSkill; }
			set { _skill.idSkill = value; }
		}

		public string Name
		{
			get { return _skill.skillName; }
			set { _skill.skillName = value; }
		}

		public SkillItem(Skill skill)
		{
			_skill = skill;
		}
	}
}
