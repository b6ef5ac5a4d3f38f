/*
 * Spell-checks the text of a diagram element's editable type-text presentation action and records
 * each misspelled word in a shared collection. The entry method first removes that element's
 * earlier presentation-action results. It then looks up the action, decodes its XHTML content to
 * plain text and adds one entry for each misspelled word not already recorded, keeping the
 * collection sorted.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Spelling;
using PrireNor.PM.BusinessEntities.Actions;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.BusinessEntities.Interfaces;

namespace PrireNor.PM.BusinessLogic.Spelling
{
    internal class PresentationActionSpeller
    {
        internal static void SpellElement(ISpeller speller, DiagramModel model, SpellElementCollection spellingElements, GraphicalElementBase graphicalElement)
        {
            PresentationAction presentationAction = GetTypeTextPresentationAction(model, graphicalElement);

            // Old results are removed even when no qualifying action is found below, so entries
            // from an action that was deleted or made read-only disappear. Entries tied to the
            // description or to an extended attribute are left alone.
            spellingElements.RemoveAll(spellElement =>
                spellElement.Element.Id.Equals(graphicalElement.Id) &&
                !spellElement.CheckOnDescription && spellElement.CheckOnPresentationAction &&
                spellElement.ExtendedAttributeId == Guid.Empty);

            if (presentationAction != null)
            {
                SpellElement(speller, spellingElements, graphicalElement, presentationAction);
            }
        }

        private static PresentationAction GetTypeTextPresentationAction(DiagramModel model, GraphicalElementBase graphicalElement)
        {
            // An element that belongs to no collaboration has no diagram actions to look up, so
            // nothing is checked for it.
            Collaboration collaboration = BPMN20ModelUtil.GetDiagramByElement(model, graphicalElement.Id);
            if (collaboration == null)
            {
                return null;
            }

            DiagramActions actions = model.PresentationActions.GetDiagramActions(collaboration.Id);
            PresentationAction presentationAction = actions[graphicalElement.Id];
            // Only TypeText actions that are not read-only and carry no extended attribute are
            // checked.
            if (presentationAction == null ||
                presentationAction.Type != ActionType.TypeText ||
                presentationAction.TypeValue == ActionTypeValue.ReadOnly || presentationAction.ExtendedAttributeId.HasValue)
            {
                return null;
            }

            return presentationAction;
        }

        private static void SpellElement(ISpeller speller, SpellElementCollection spellingElements, GraphicalElementBase graphicalElement, PresentationAction presentationAction)
        {
            if (string.IsNullOrEmpty(presentationAction.Content))
            {
                return;
            }

            string plainText = XHTMLUtil.GetDecodedPlainText(presentationAction.Content);
            // Turns line breaks and tabs into spaces so that words on different lines stay
            // separate words.
            plainText = plainText.Replace("\n", " ").Replace("\r", " ").Replace("\t", " ");
            if (!string.IsNullOrWhiteSpace(plainText))
            {
                SpellElement(speller, spellingElements, graphicalElement, plainText);
            }
        }

        private static void SpellElement(ISpeller speller, SpellElementCollection spellingElements, GraphicalElementBase graphicalElement, string plainText)
        {
            List<string> misspelledWords = Util.GetMisspelledWords(speller, plainText);
            foreach (string misspelledWord in misspelledWords)
            {
                SpellElement spellElement = new SpellElement();
                spellElement.Element = graphicalElement;
                spellElement.SourceText = misspelledWord;
                spellElement.CheckOnPresentationAction = true;

                // Adds only entries the collection does not already report as contained, which
                // stops repeated words from piling up.
                if (!spellingElements.ContainsElement(spellElement))
                {
                    spellingElements.Add(spellElement);
                    // Re-sorting after each addition keeps the collection ordered by misspelled
                    // text, using the culture-sensitive string.Compare.
                    spellingElements.Sort((x, y) => string.Compare(x.SourceText, y.SourceText));
                }
            }
        }
    }
}
