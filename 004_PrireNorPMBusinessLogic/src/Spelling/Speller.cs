/*
 * Wraps an NHunspell Hunspell engine behind ISpeller and passes each call straight through to it.
 * The engine is created in the constructor. Load supplies the affix and dictionary bytes that
 * Spell, Suggest and AddWord work against, and Dispose releases the engine.
 */
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.Interfaces;
using NHunspell;

namespace PrireNor.PM.BusinessLogic.Spelling
{
    public class Speller : ISpeller
    {
        #region Private Properties

        private Hunspell _hunspell;

        #endregion

        #region ISpeller Members

        public Speller()
        {
            this._hunspell = new Hunspell();
        }

        public bool AddWord(string word)
        {
            return this._hunspell.Add(word);
        }

        public void Dispose()
        {
            this._hunspell.Dispose();
        }

        public void Load(byte[] affixFile, byte[] dictionaryFile)
        {
            this._hunspell.Load(affixFile, dictionaryFile);
        }

        public void SetNull()
        {
            // Drops the reference without disposing the engine; any call made on this Speller
            // afterwards throws NullReferenceException.
            this._hunspell = null;
        }

        public bool Spell(string word)
        {
            return this._hunspell.Spell(word);
        }

        public List<string> Suggest(string mispelledWord)
        {
            return this._hunspell.Suggest(mispelledWord);
        }
        #endregion
    }
}
