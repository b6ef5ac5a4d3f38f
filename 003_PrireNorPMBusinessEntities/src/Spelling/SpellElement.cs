using System;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.BusinessEntities.Spelling
{
    /// <summary>
    /// A misspelled word found on an element: in its display name, its description, a
    /// presentation action or an extended attribute value.
    /// </summary>
    public class SpellElement
    {
        /// <summary>
        /// The element the word was found on.
        /// </summary>
        public GraphicalElementBase Element { get; set; }

        /// <summary>
        /// The misspelled word.
        /// </summary>
        public string SourceText { get; set; }

        /// <summary>
        /// The extended attribute the word was found in (Guid.Empty when it is not in one).
        /// </summary>
        public Guid ExtendedAttributeId { get; set; }

        /// <summary>
        /// Whether the word was found in the element's description.
        /// </summary>
        public bool CheckOnDescription { get; set; }

        /// <summary>
        /// Whether the word was found in a presentation action.
        /// </summary>
        public bool CheckOnPresentationAction { get; set; }
    }
}
