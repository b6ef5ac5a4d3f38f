using LanguageExt;
using LanguageExt.Common;
using System;

namespace Prirenor.Interfaces.Vocabulary
{
    /// <summary>
    /// Interfaz to comunicate with prirenor vocabulary library
    /// </summary>
    public interface IVocabularyManager
    {
        /// <summary>
        /// Gets the guid of a definition by its parent vocabulary and its name
        /// </summary>
        /// <param name="parent">Vocabulary guid</param>
        /// <param name="name">Definition name</param>
        /// <returns>The definition guid</returns>
        Guid? GetDefinitionGuidByParent(Guid? parent, string name);

        /// <summary>
        /// Gets the parent guid of a definition
        /// </summary>
        /// <param name="guidDefinition">Guid defintion</param>
        /// <returns>The parent guid</returns>
        Guid? GetDefinitionGuidById(Guid? guidDefinition);

        /// <summary>
        /// This fucntion Search in the defintions list of the work space and return the defintion name that correspond 
        /// to the element whit guid param 
        /// </summary>
        /// <param name="guidVocabulary">The guid to compare in the definitions list</param>
        /// <returns>if the defintion exist when return the definition name, else null.</returns>
        string VocabularyName(Guid guidVocabulary);
    }
}
