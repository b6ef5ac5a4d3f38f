/*
 * Holds a GraphicalElement together with a source text for spell checking, set either through the
 * two properties or through the two-argument constructor.
 */
using System;
using PrireNor.PM.BusinessEntities.BPMN;

namespace PrireNor.PM.UI.Controls.Property.Controls
{
    public class CheckSpellElement
    {
        private GraphicalElement _element;

        public string SourceText
        {
            get
            {
                return _sourceText;
            }
            set
            {
                _sourceText = value;
            }
        }

        public GraphicalElement Element
        {
            get
            {
                return _element;
            }
            set
            {
                _element = value;
            }
        }

        /// <summary>
        /// With the parameterless constructor, SourceText reads as an empty string rather than
        /// null, while Element stays null.
        /// </summary>
        private string _sourceText = String.Empty;

        public CheckSpellElement()
        {

        }

        /// <summary>
        /// Stores both arguments as given, nulls included.
        /// </summary>
        public CheckSpellElement(GraphicalElement Element, string SourceText)
        {
            this.Element = Element;
            this.SourceText = SourceText;
        }
    }
}
