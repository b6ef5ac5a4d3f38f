/*
 * Describes one definition by Guid, name and description, with its data type held as text and an
 * untyped value.
 */
using System;

namespace PrireNor.Web.Interfaces.Vocabulary.Model
{
    public class DefinitionInfo
    {
        public Guid Id { get; set; }
        public string DisplayName { get; set; }  
        public string Description { get; set; }
        public string DataType { get; set; }
        public object Value { get; set; }
    }
}
