/*
 * A list of SpellElement entries with two linear membership checks: one against a full spell
 * entry, and one against just a graphical element's Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.BusinessEntities.Spelling
{
    public class SpellElementCollection : List<SpellElement>
    {
        public bool ContainsElement(SpellElement spellElement) 
        {
            foreach (SpellElement localSpellElement in this)
            {
                // Matches when the Ids are equal and the flags and ExtendedAttributeId agree, and
                // the stored SourceText contains the candidate's text as a substring. An entry for
                // "quick brown" therefore counts as containing one for "brown".
                if (localSpellElement.Element.Id.Equals(spellElement.Element.Id) &&
                    localSpellElement.SourceText.Contains(spellElement.SourceText) &&
                    spellElement.ExtendedAttributeId == localSpellElement.ExtendedAttributeId &&
                    spellElement.CheckOnDescription == localSpellElement.CheckOnDescription &&
                    spellElement.CheckOnPresentationAction == localSpellElement.CheckOnPresentationAction)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Ignores text and flags: any entry for the same element Id counts.
        /// </summary>
        public bool ContainsElement(GraphicalElementBase graphicalElementBase)
        {
            foreach (SpellElement localSpellElement in this)
            {
                if (localSpellElement.Element.Id.Equals(graphicalElementBase.Id))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
