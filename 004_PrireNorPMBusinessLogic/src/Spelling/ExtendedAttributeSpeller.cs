/*
 * Finds misspelled words in the text and table extended attribute values of one diagram element
 * and records each one as a spell entry. The public entry point first clears the element's earlier
 * extended-attribute entries from the shared collection. It then looks up the attribute
 * definitions and stored values for the element. Table values are walked cell by cell, and text
 * values go straight to the plain-text checker, which decodes the XHTML content and asks the
 * speller for misspelled words.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessEntities.Spelling;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessLogic.Spelling
{
    internal class ExtendedAttributeSpeller
    {
        internal static void SpellElement(ISpeller speller, DiagramModel model, SpellElementCollection spellingElements, GraphicalElementBase graphicalElement)
        {
            // Exclude existing elements
            spellingElements.RemoveAll(spellElement => spellElement.Element.Id.Equals(graphicalElement.Id) 
                                    && !spellElement.CheckOnDescription 
                                    && !spellElement.CheckOnPresentationAction
                                    && !spellElement.ExtendedAttributeId.Equals(Guid.Empty));

            // Get the extended attributes
            ExtendedAttributeCollection<ElementType> extattribs = ExtendedAttributeUtil.GetExtendedAttributes(model.ExtendedAttributes, graphicalElement);
            // Leaving here still leaves the earlier entries removed, so an element with no
            // applicable definitions or no stored values ends with no extended-attribute entries.
            if (extattribs == null)
                return;

            ElementAttributeValues element = model.ExtendedAttributes.GetElementValues(graphicalElement.Id);
            if (element == null || element.Values == null || element.Values.Count == 0)
                return;

            foreach (ExtendedAttribute<ElementType> extAtt in extattribs)
            {
                if (extAtt.AttributeType == ExtendedAttributeType.Text ||
                    extAtt.AttributeType == ExtendedAttributeType.Text ||
                    extAtt.AttributeType == ExtendedAttributeType.Table)
                {
                    ExtendedAttributeValue extendedAttributeValue = element.Values[extAtt.Id];

                    // A null lookup result means this attribute holds nothing for the element, so
                    // it is skipped.
                    if (extendedAttributeValue == null)
                        continue;

                    if (extAtt.AttributeType == ExtendedAttributeType.Table)
                    {
                        SpellTableRow(speller, model, spellingElements, graphicalElement, extendedAttributeValue);
                    }
                    else
                    {
                        SpellElement(speller, spellingElements, graphicalElement, extendedAttributeValue);
                    }
                }
            }
        }

        private static void SpellTableRow(ISpeller speller, DiagramModel model, SpellElementCollection spellingElements, GraphicalElementBase graphicalElement, ExtendedAttributeValue extendedAttributeValue)
        {
            foreach (TableRowValues row in extendedAttributeValue.TableValues)
            {
                foreach (ExtendedAttributeValue cellValue in row)
                {
                    // Each cell carries its own attribute id, resolved against the model's
                    // definitions; only text cells are spelled, and a cell's entries record the
                    // cell's id rather than the table's.
                    ExtendedAttribute<ElementType> extAtt = model.ExtendedAttributes.Definitions[cellValue.ExtendedAttributeId];

                    if (extAtt != null
                        && (extAtt.AttributeType == ExtendedAttributeType.Text 
                        || extAtt.AttributeType == ExtendedAttributeType.Text) )
                    {
                        SpellElement(speller, spellingElements, graphicalElement, cellValue);
                    }
                }
            }
        }

        private static void SpellElement(ISpeller speller, SpellElementCollection spellingElements, GraphicalElementBase graphicalElement, ExtendedAttributeValue extendedAttributeValue)
        {
            string content = XHTMLUtil.GetDecodedPlainText(extendedAttributeValue.Content);

            // Line breaks and tabs become spaces, so "foo\r\nbar" becomes "foo  bar" and words on
            // separate lines stay separate.
            content = content.Replace("\n", " ").Replace("\r", " ").Replace("\t", " ");

            // Whitespace-only content never reaches the speller.
            if (!string.IsNullOrWhiteSpace(content))
            {
                SpellElement(speller, spellingElements, graphicalElement, extendedAttributeValue, content);
            }
        }

        private static void SpellElement(ISpeller speller, SpellElementCollection spellingElements, GraphicalElementBase graphicalElement, ExtendedAttributeValue extendedAttributeValue, string plainText)
        {
            List<String> words = Util.GetMisspelledWords(speller, plainText);

            foreach (String word in words)
            {
                SpellElement element = new SpellElement();
                element.Element = graphicalElement;
                element.SourceText = word;
                // Each misspelled word yields one entry that ties it to the element and the
                // attribute it came from.
                element.ExtendedAttributeId = extendedAttributeValue.ExtendedAttributeId;

                // An entry is added only if the collection reports no matching entry, and the
                // collection is re-sorted by SourceText after every addition, so it stays in word
                // order.
                if (!spellingElements.ContainsElement(element))
                {
                    spellingElements.Add(element);
                    spellingElements.Sort((SpellElement x, SpellElement y) => string.Compare(x.SourceText, y.SourceText));
                }
            }
        }
    }
}
