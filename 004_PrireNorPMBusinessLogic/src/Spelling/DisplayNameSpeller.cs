using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessEntities.Spelling;

namespace PrireNor.PM.BusinessLogic.Spelling
{
	/// <summary>
	/// Spelling verification of element display name
	/// </summary>
	internal class DisplayNameSpeller
	{
		/// <summary>
		/// Verify the display name of specified element
		/// </summary>
		/// <param name="speller">Spelling object</param>
		/// <param name="spellingElements">spelling elements</param>
		/// <param name="graphicalElement">The Element to verify the display name </param>
		internal static void SpellElement(ISpeller speller, SpellElementCollection spellingElements, GraphicalElementBase graphicalElement)
		{
			string textToCheck = string.Empty;

            if (graphicalElement.ElementType == ElementType.TextAnnotation)
            {
                // Text annotations and formatted artifacts are checked on their body text, not on
                // their display name.
                textToCheck = ((TextAnnotation)graphicalElement).Text.Content;
            }
            else if (graphicalElement.ElementType == ElementType.FormattedTextArtifact)
            {
                FormattedTextArtifact artifact = (FormattedTextArtifact)graphicalElement;
                // A RichTextBox turns the RTF into plain text, so control words aren't checked as
                // misspellings; this needs Windows Forms.
                textToCheck = new System.Windows.Forms.RichTextBox() { Rtf = artifact.Text }.Text;
                // Line breaks become spaces so that words on neighbouring lines are not joined
                // together.
                textToCheck = textToCheck.Replace("\n", " ");
            }
            else
            {
                textToCheck = graphicalElement.DisplayName;
            }

			if (graphicalElement.ElementType == ElementType.SubProcess)
			{
				SubProcess subProcess = (SubProcess)graphicalElement;
				// Child elements are checked first, so their results are already added before this
				// element's old entries are cleared.
				subProcess.GraphicalElements.ForEach((SubProcessElement) => SpellElement(speller, spellingElements, SubProcessElement));
			}

			// Only this element's label entries are cleared; entries for descriptions,
			// presentation actions and extended attributes are kept.
			spellingElements.RemoveAll((spellElement) => spellElement.Element.Id.Equals(graphicalElement.Id) && !spellElement.CheckOnDescription && !spellElement.CheckOnPresentationAction && spellElement.ExtendedAttributeId == Guid.Empty);

			// Blank text leaves no entries behind, since the old label entries were already
			// removed.
			if (!string.IsNullOrWhiteSpace(textToCheck))
			{
				SpellElement(speller, spellingElements, graphicalElement, textToCheck);
			}
		}

		/// <summary>
		/// Verify the display name of specified element
		/// </summary>
		/// <param name="speller">Spelling object</param>
		/// <param name="spellingElements">The collection of spelling elements</param>
		/// <param name="graphicalElement">The Element to verify the display name </param>
		/// <param name="textToCheck">The text to check</param>
		private static void SpellElement(ISpeller speller, SpellElementCollection spellingElements, GraphicalElementBase graphicalElement, string textToCheck)
		{
			List<string> misspelledWords = Util.GetMisspelledWords(speller, textToCheck);

			SpellElement spellElement;
			foreach (string sourceText in misspelledWords)
			{
				spellElement = new SpellElement();
				spellElement.Element = graphicalElement;
				spellElement.SourceText = sourceText;

				// Duplicates are skipped, so a word misspelled twice in one label is listed once,
				// as far as ContainsElement treats them as equal.
				if (!spellingElements.ContainsElement(spellElement))
				{
					spellingElements.Add(spellElement);

					// The list is sorted again after every insert, keeping it in alphabetical
					// order of the misspelled word.
					spellingElements.Sort(delegate(SpellElement x, SpellElement y)
					{
						return string.Compare(x.SourceText, y.SourceText);
					});
				}
			}
		}
	}
}
