// Stand-in for NHunspell's Hunspell class (a wrapper over the native Hunspell library): the same calls,
// done by WeCantSpell.Hunspell, a managed port of Hunspell that reads the same .aff/.dic files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WeCantSpell.Hunspell;

namespace NHunspell
{
    public class Hunspell : IDisposable
    {
        private WordList _wordList;

        public Hunspell()
        {
        }

        public Hunspell(byte[] affixFileData, byte[] dictionaryFileData)
        {
            Load(affixFileData, dictionaryFileData);
        }

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Loads the affix and dictionary data (the contents of the .aff and .dic files).
        /// </summary>
        public void Load(byte[] affixFileData, byte[] dictionaryFileData)
        {
            if (affixFileData == null) throw new ArgumentNullException("affixFileData");
            if (dictionaryFileData == null) throw new ArgumentNullException("dictionaryFileData");
            using (MemoryStream dictionary = new MemoryStream(dictionaryFileData))
            using (MemoryStream affix = new MemoryStream(affixFileData))
            {
                _wordList = WordList.CreateFromStreams(dictionary, affix);
            }
        }

        public bool Add(string word)
        {
            return Loaded.Add(word);
        }

        public bool Spell(string word)
        {
            return Loaded.Check(word);
        }

        public List<string> Suggest(string word)
        {
            return Loaded.Suggest(word).ToList();
        }

        private WordList Loaded
        {
            get
            {
                if (_wordList == null) throw new InvalidOperationException("Dictionary is not loaded");
                return _wordList;
            }
        }

        public void Dispose()
        {
            _wordList = null;
            IsDisposed = true;
        }
    }
}
