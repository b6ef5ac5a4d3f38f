using System;
namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.VocabularyXPathItem
{
    /// <summary>
    /// Object to manage the necessary data on value
    /// </summary>
    public interface IVocabularyXPathItem
    {  
        /// <summary>
        /// Read and write; null or empty is not ruled out here.
        /// </summary>
        string Value { get; set; }    
    }
}
