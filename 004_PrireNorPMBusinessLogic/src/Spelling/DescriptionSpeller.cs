using System;
using System.Collections.Generic;

using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Spelling;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.BusinessEntities.Interfaces;

namespace PrireNor.PM.BusinessLogic.Spelling
{
    /// <summary>
    /// Spells texts on descriptions
    /// </summary>
    internal class DescriptionSpeller
    {
        /// <summary>
        /// Method to spell a graphic element
        /// </summary>
        /// <param name="spellingElements">List of spell element with last spell results</param>
        /// <param name="graphicalElement">Element to spell</param>
        internal static void SpellElement(
            ISpeller speller,
            SpellElementCollection spellingElements,
            GraphicalElementBase graphicalElement)
        {
            // An empty documentation gives an empty text, so inner elements of a subprocess
            // without its own description are still spelled, and its old description results
            // are removed.
            string sourceText = string.Empty;
            if (!string.IsNullOrEmpty(graphicalElement.Documentation))
            {
                // Get text on element
                sourceText = XHTMLUtil.GetDecodedPlainText( graphicalElement.Documentation );
            }
            // Line breaks and tabs become spaces so words on separate lines are not joined when
            // spelled.
            sourceText = sourceText.Replace("\n", " ");
            sourceText = sourceText.Replace("\r", " ");
            sourceText = sourceText.Replace("\t", " ");

            // In case of subprocess evaluate inner elements
            if (graphicalElement.ElementType == ElementType.SubProcess)
            {
                SubProcess subProcess = (SubProcess) graphicalElement;
                // Inner elements are spelled recursively before this element's own results are
                // replaced, so nested subprocesses are walked to any depth.
                subProcess.GraphicalElements.ForEach(delegate(GraphicalElementBase subProcessElement)
                {
                    // Spell inner element 
                    SpellElement(speller, spellingElements, subProcessElement);
                });
            }

            // Remove results related to given id
            spellingElements.RemoveAll(delegate(SpellElement spellElement)
            {
                // Only plain description results of this element are dropped; results on extended
                // attributes or presentation actions stay untouched.
                return spellElement.Element.Id.Equals(graphicalElement.Id)
                    && spellElement.CheckOnDescription
                    && spellElement.ExtendedAttributeId == Guid.Empty
                    && !spellElement.CheckOnPresentationAction;
            });

            // Anything to spell
            if (!string.IsNullOrWhiteSpace(sourceText))
            {
                // Spell element
                Spellelement(speller, spellingElements, graphicalElement, sourceText);
            }
        }

        /// <summary>
        /// Spells an specific element
        /// </summary>
        /// <param name="spellingElements">List of spell element with last spell results</param>
        /// <param name="graphicalElement">Element to spell</param>
        /// <param name="plainText">Text to spell</param>
        private static void Spellelement(ISpeller speller,SpellElementCollection spellingElements, GraphicalElementBase graphicalElement, string plainText)
        {
            // Get misspelled words
            List<string> misspelledWords = Util.GetMisspelledWords(speller, plainText);

            // Iterates over list
            foreach (string word in misspelledWords)
            {
                SpellElement spellElement = new SpellElement();
                spellElement.Element = graphicalElement;
                spellElement.SourceText = word;
                spellElement.CheckOnDescription = true;
                // Duplicate misspellings of the same element are added once.
                if (!spellingElements.ContainsElement(spellElement))
                {
                    spellingElements.Add(spellElement);
                    // The list is resorted after every add so it stays ordered by misspelled word.
                    spellingElements.Sort(delegate (SpellElement x, SpellElement y)
                    {
                        return string.Compare(x.SourceText, y.SourceText);
                    });
                }
            }
        }
    }
}
