/*
 * Declares a spell checker that is loaded from affix and dictionary byte arrays and offers
 * checking, suggestions and word addition.
 */
using System.Collections.Generic;

namespace PrireNor.PM.BusinessEntities.Interfaces
{
    public interface ISpeller
    {
        bool AddWord(string wordToAdd);
        /// <summary>
        /// ISpeller does not extend IDisposable, so a using statement cannot take an ISpeller
        /// variable. Dispose must be called explicitly.
        /// </summary>
        void Dispose();
        void Load(byte[] affixFile, byte[] dictionaryFile);
        void SetNull();
        bool Spell(string word);
        List<string> Suggest(string mispelledWord);
    }
}
