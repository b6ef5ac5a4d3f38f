/*
 * Loads skills from the relational DataContext, either all at once or one by Guid. Both paths
 * convert each stored skill through GetSkill, which copies Guid, Name and DisplayName into a new
 * Skill entity.
 */
using System;
using System.Collections.Generic;

using PrireNor.DataServices;

using Prirenor.MD.BusinessEntities.Organizations;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Services.Persistence.Relational;

namespace Prirenor.MD.Services.Organizations
{
    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.Transient)]
    internal class SkillSource : RelationalSourceBase<Skill>, ISkillSource
    {
        protected override List<Skill> OverrideLoad()
        {
            var oldList = DataContext.Organization.GetAllSkills();
            var newList = new List<Skill>();

            // A null result from the DataContext gives an empty list rather than null.
            if (oldList != null)
            {
                foreach (var oldSkill in oldList)
                {
                    newList.Add(this.GetSkill(oldSkill));
                }
            }

            return newList;
        }

        protected override Skill OverrideLoad(Guid id)
        {
            // An empty Guid throws ArgumentException, and a Guid with no stored skill returns
            // null.
            if (id == Guid.Empty) {
                throw new ArgumentException("id");
            }

            var oldSkill = DataContext.Organization.GetObjectByGuid<PrireNor.BusinessEntities.Organization.Skill>(id);
            if (oldSkill == null) {
                return null;
            }
            var newSkill = this.GetSkill(oldSkill);

            return newSkill;
        }

        private Skill GetSkill(PrireNor.BusinessEntities.Organization.Skill oldSkill)
        {
            var newSkill = new Skill(oldSkill.Guid, oldSkill.Name, oldSkill.DisplayName);

            return newSkill;
        }

    }

}
