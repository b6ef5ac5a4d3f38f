/*
 * Finds spelling mistakes in the texts of a diagram model's elements and manages the per-language
 * Hunspell-style dictionary files (.dic word list and .aff affix file) kept under the user's local
 * settings folder. Those files are created from embedded resources by CopyOriginalDictionary and
 * read back by Load into the ISpeller. Spell and SpellElement hand each element to four element
 * spellers, which add their findings to the shared SpellingElements collection. IgnoreWord,
 * AddToDictionary and RemoveAll later remove entries from that collection. A dictionary must be
 * loaded into the speller before spelling gives useful results.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;

using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessEntities.Spelling;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.Persistence.Preferences.Providers;
using PrireNor.PM.Resources.Dictionaries;
using BPMN20 = PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.BusinessLogic.Spelling
{
    public class SpellingManager : IDisposable
    {
        /// <summary>
        /// Created on first read of SpellingElements and set back to null by Dispose; a later read
        /// after Dispose starts a new empty collection.
        /// </summary>
        private SpellElementCollection _spellingElements;

        /// <summary>
        /// Protected so derived classes share the same speller; Load and ResetDictionary replace
        /// its content in place rather than replacing the object.
        /// </summary>
        protected ISpeller _speller;

        public SpellingManager(ISpeller speller)
        {
            this._speller = speller;
        }

        public SpellElementCollection SpellingElements
        {
            get
            {
                // Lazy creation means callers never see null, and Dispose can drop the collection
                // without breaking later reads.
                if (_spellingElements == null)
                    _spellingElements = new SpellElementCollection();
                return _spellingElements;
            }
        }

        /// <summary>
        /// Persists the word by appending it to the user's .dic file, so it survives the next Load.
        /// IgnoreWord then makes the running speller accept it now.
        /// </summary>
        public void AddToDictionary(string word, string language)
        {
            var dictionariesDirectory = Path.Combine(
                UserSettingsProvider.LocalSettingsPath,
                "Dictionaries");

            string dictionaryFileName = string.Empty;
            string affixFileName = string.Empty;

            // An unknown language code yields the en-US paths, so the word goes into the en-US
            // file.
            GetUserDictionariesFileNames(language, dictionariesDirectory, out dictionaryFileName, out affixFileName);

            // If either file is missing, nothing is written and the word is not ignored either,
            // because the early return skips IgnoreWord.
            if (String.IsNullOrEmpty(dictionaryFileName) || String.IsNullOrEmpty(affixFileName) || !File.Exists(dictionaryFileName) || !File.Exists(affixFileName))
                return;

            // The true argument opens the file in append mode, so existing entries stay and the
            // word becomes the last line.
            using (StreamWriter sw = new StreamWriter(dictionaryFileName, true))
            {
                sw.WriteLine(word);
                sw.Close();
            }

            IgnoreWord(word);
        }

        /// <summary>
        /// Rebuilds all findings from scratch for the whole model; earlier results are cleared
        /// first, so entries for deleted elements do not linger.
        /// </summary>
        public void Spell(DiagramModel model)
        {
            SpellingElements.Clear();

            List<BPMN20.GraphicalElementBase> diagramElements;
            foreach (var diagram in model.Diagrams)
            {
                // In a collaborative model only diagrams locked to the current user are checked;
                // other diagrams contribute no entries.
                if (model.ModelInfo.IsInCollaboration && !diagram.LockInfo.IsLockedToMe())
                    continue;

                // A fresh list is built per diagram, and participants, artifacts and message flows
                // are appended to it before checking.
                diagramElements = BPMN20ModelUtil.GetElements(diagram);
                //Remove the main participant not to spell the diagram name
                diagramElements.AddRange(diagram.Participants.FindAll(participant => !participant.IsMainParticipant));
                diagramElements.AddRange(diagram.Artifacts);
                diagramElements.AddRange(diagram.MessageFlows);

                CheckSpellingMistakes(model, diagramElements);
            }
        }

        /// <summary>
        /// Each of the four spellers checks one kind of text on the element (display name,
        /// description, presentation actions, extended attributes) and adds entries to
        /// SpellingElements. Earlier entries for the element are not cleared here; RemoveAll does
        /// that.
        /// </summary>
        public void SpellElement(DiagramModel model, BPMN20.GraphicalElementBase graphicalElement)
        {
            DisplayNameSpeller.SpellElement(_speller, SpellingElements, graphicalElement);
            DescriptionSpeller.SpellElement(_speller, SpellingElements, graphicalElement);
            PresentationActionSpeller.SpellElement(_speller, model, SpellingElements, graphicalElement);
            ExtendedAttributeSpeller.SpellElement(_speller, model, SpellingElements, graphicalElement);
        }

        public void IgnoreWord(string word)
        {
            // Entries are removed only when the speller accepts the word, and only the entries of
            // that word; an entry "tehx" stays when "teh" is ignored.
            if (_speller.AddWord(word))
                SpellingElements.RemoveAll((SpellElement spellElement) => spellElement.SourceText == word);
        }

        /// <summary>
        /// Seeds the user folder from the embedded resources for the nine listed languages, so Load
        /// can later find files on disk.
        /// </summary>
        public void InitializeDictionaries()
        {
            var dictionariesDirectory = Path.Combine(
                    UserSettingsProvider.LocalSettingsPath,
                    "Dictionaries");
            var dictionaryFileName = string.Empty;
            var affixFileName = string.Empty;
            var dictionaries = new List<string>() { "en-US", "en-GB", "es-ES", "de-DE", "fr-FR", "pt-BR", "ru-RU", "nl-NL", "it-IT" };

            foreach (var dict in dictionaries)
            {
                GetUserDictionariesFileNames(dict, dictionariesDirectory, out dictionaryFileName, out affixFileName);

                // Copying happens only when neither file exists; if just one of the pair is
                // present, that language is skipped and existing user files are never overwritten
                // here.
                if (!String.IsNullOrEmpty(dictionaryFileName) &&
                    !String.IsNullOrEmpty(affixFileName) &&
                    !File.Exists(dictionaryFileName) &&
                    !File.Exists(affixFileName))
                {
                    CopyOriginalDictionary(dict, dictionariesDirectory, dictionaryFileName, affixFileName);
                }
            }
        }

        /// <summary>
        /// Replaces the speller's content with the user's files for the language; if either file is
        /// missing it returns early and the current dictionary stays loaded.
        /// </summary>
        public void Load(string language)
        {
            var dictionariesDirectory = Path.Combine(
                            UserSettingsProvider.LocalSettingsPath,
                            "Dictionaries");

            string dictionaryFileName = string.Empty;
            string affixFileName = string.Empty;

            GetUserDictionariesFileNames(language, dictionariesDirectory, out dictionaryFileName, out affixFileName);

            if (String.IsNullOrEmpty(affixFileName) || String.IsNullOrEmpty(dictionaryFileName) || !File.Exists(affixFileName) || !File.Exists(dictionaryFileName))
                return;

            // The previous dictionary is disposed before the new bytes are read and passed to
            // Load.
            _speller.Dispose();
            var affBytes = File.ReadAllBytes(affixFileName);
            var dicBytes = File.ReadAllBytes(dictionaryFileName);
            _speller.Load(affBytes, dicBytes);
        }

        public void RemoveAll(BPMN20.GraphicalElementBase graphicalElementBase)
        {
            // Drops every entry for the element by comparing ids, e.g. before the element is
            // spelled again or after it is deleted.
            SpellingElements.RemoveAll((SpellElement spellingElement) => spellingElement.Element.Id.Equals(graphicalElementBase.Id));
        }

        /// <summary>
        /// Restores the embedded dictionary for the language, discarding words added through
        /// AddToDictionary, and reloads the speller.
        /// </summary>
        public void ResetDictionary(string language)
        {
            var dictionariesDirectory = Path.Combine(UserSettingsProvider.LocalSettingsPath, "Dictionaries");
            string dictionaryFileName;
            string affixFileName;
            GetUserDictionariesFileNames(language, dictionariesDirectory, out dictionaryFileName, out affixFileName);

            if (String.IsNullOrEmpty(dictionaryFileName) || String.IsNullOrEmpty(affixFileName))
                return;

            // Both files are deleted first so the copy below writes fresh files rather than
            // keeping a user-edited one.
            if (File.Exists(dictionaryFileName))
                File.Delete(dictionaryFileName);
            if (File.Exists(affixFileName))
                File.Delete(affixFileName);

            // An unknown language gets en-US paths and en-US resources, so the reset and reload
            // apply to en-US.
            CopyOriginalDictionary(language, dictionariesDirectory, dictionaryFileName, affixFileName);
            Load(language);
        }

        public List<string> Suggest(string word)
        {
            var suggestions = _speller.Suggest(word);
            return suggestions;
        }

        /// <summary>
        /// Load the dictionaries info
        /// </summary>
        public List<CultureInfo> LoadDictionariesInformation()
        {
            // Lists the languages that have a .dic file in the user folder; the folder must exist,
            // so InitializeDictionaries normally runs first.
            var dictionariesDirectory = Path.Combine(
                UserSettingsProvider.LocalSettingsPath,
                "Dictionaries");

            var dictionaries = new List<CultureInfo>();

            var dictionaryInfo = new DirectoryInfo(dictionariesDirectory);
            var files = dictionaryInfo.GetFiles("*.dic");

            foreach (FileInfo file in files)
            {
                // The file name is used as the culture name, e.g. de-DE.dic gives de-DE; .aff
                // files are not checked here.
                var cultureName = Path.GetFileNameWithoutExtension(file.Name);

                var dictionaryCultureInfo = new CultureInfo(cultureName);
                dictionaries.Add(dictionaryCultureInfo);
            }

            return dictionaries;
        }

        private void CheckSpellingMistakes(DiagramModel model, List<BPMN20.GraphicalElementBase> diagramElements)
        {
            // Entries are only added here; Spell clears the collection before this runs.
            diagramElements.ForEach((element) => SpellElement(model, element));
        }

        /// <summary>
        /// Writes the embedded .dic and .aff bytes for the language to the given paths; an unknown
        /// language falls back to the en-US resources, matching GetUserDictionariesFileNames.
        /// </summary>
        private void CopyOriginalDictionary(string language, string dictionariesDirectory, string dictionaryFileName, string affixFileName)
        {
            byte[] resourceAffixName, resourceDictionaryName;
            switch (language)
            {
                case "en-US":
                    resourceAffixName = Dictionaries.en_US;
                    resourceDictionaryName = Dictionaries.en_US_dic;
                    break;
                case "en-GB":
                    resourceAffixName = Dictionaries.en_GB;
                    resourceDictionaryName = Dictionaries.en_GB_dic;
                    break;
                case "es-ES":
                    resourceAffixName = Dictionaries.es_ES;
                    resourceDictionaryName = Dictionaries.es_ES_dic;
                    break;
                case "de-DE":
                    resourceAffixName = Dictionaries.de_DE;
                    resourceDictionaryName = Dictionaries.de_DE_dic;
                    break;
                case "fr-FR":
                    resourceAffixName = Dictionaries.fr_FR;
                    resourceDictionaryName = Dictionaries.fr_FR_dic;
                    break;
                case "pt-BR":
                    resourceAffixName = Dictionaries.pt_BR;
                    resourceDictionaryName = Dictionaries.pt_BR_dic;
                    break;
                case "ru-RU":
                    resourceAffixName = Dictionaries.ru_RU;
                    resourceDictionaryName = Dictionaries.ru_RU_dic;
                    break;
                case "nl-NL":
                    resourceAffixName = Dictionaries.nl_NL;
                    resourceDictionaryName = Dictionaries.nl_NL_dic;
                    break;
                case "it-IT":
                    resourceAffixName = Dictionaries.it_IT;
                    resourceDictionaryName = Dictionaries.it_IT_dic;
                    break;
                default:
                    resourceAffixName = Dictionaries.en_US;
                    resourceDictionaryName = Dictionaries.en_US_dic;
                    break;
            }

            // A missing resource or path writes nothing, so no half pair of files is produced.
            if (String.IsNullOrEmpty(dictionaryFileName) || String.IsNullOrEmpty(affixFileName) || resourceAffixName == null || resourceDictionaryName == null)
                return;

            // Created on demand, because InitializeDictionaries and ResetDictionary may run before
            // the folder exists.
            if (!Directory.Exists(dictionariesDirectory))
                Directory.CreateDirectory(dictionariesDirectory);

            // FileMode.Create truncates an existing file, so the written content is exactly the
            // resource bytes.
            using (var dicFile = new FileStream(dictionaryFileName, FileMode.Create, FileAccess.Write))
            {
                dicFile.Write(resourceDictionaryName, 0, resourceDictionaryName.Length);
                dicFile.Close();
            }

            using (var affixFile = new FileStream(affixFileName, FileMode.Create, FileAccess.Write))
            {
                affixFile.Write(resourceAffixName, 0, resourceAffixName.Length);
                affixFile.Close();
            }
        }

        /// <summary>
        /// Maps a language code to the pair of file paths named after it; any other code, null
        /// included, falls back to the en-US pair, so both outputs are always set.
        /// </summary>
        private static void GetUserDictionariesFileNames(string language, string dictionariesDirectory, out string dictionaryFileName, out string affixFileName)
        {
            switch (language)
            {
                case "en-US":
                    dictionaryFileName = Path.Combine(dictionariesDirectory, "en-US.dic");
                    affixFileName = Path.Combine(dictionariesDirectory, "en-US.aff");
                    break;
                case "en-GB":
                    dictionaryFileName = Path.Combine(dictionariesDirectory, "en-GB.dic");
                    affixFileName = Path.Combine(dictionariesDirectory, "en-GB.aff");
                    break;
                case "es-ES":
                    dictionaryFileName = Path.Combine(dictionariesDirectory, "es-ES.dic");
                    affixFileName = Path.Combine(dictionariesDirectory, "es-ES.aff");
                    break;
                case "de-DE":
                    dictionaryFileName = Path.Combine(dictionariesDirectory, "de-DE.dic");
                    affixFileName = Path.Combine(dictionariesDirectory, "de-DE.aff");
                    break;
                case "fr-FR":
                    dictionaryFileName = Path.Combine(dictionariesDirectory, "fr-FR.dic");
                    affixFileName = Path.Combine(dictionariesDirectory, "fr-FR.aff");
                    break;
                case "pt-BR":
                    dictionaryFileName = Path.Combine(dictionariesDirectory, "pt-BR.dic");
                    affixFileName = Path.Combine(dictionariesDirectory, "pt-BR.aff");
                    break;
                case "ru-RU":
                    dictionaryFileName = Path.Combine(dictionariesDirectory, "ru-RU.dic");
                    affixFileName = Path.Combine(dictionariesDirectory, "ru-RU.aff");
                    break;
                case "nl-NL":
                    dictionaryFileName = Path.Combine(dictionariesDirectory, "nl-NL.dic");
                    affixFileName = Path.Combine(dictionariesDirectory, "nl-NL.aff");
                    break;
                case "it-IT":
                    dictionaryFileName = Path.Combine(dictionariesDirectory, "it-IT.dic");
                    affixFileName = Path.Combine(dictionariesDirectory, "it-IT.aff");
                    break;
                default:
                    dictionaryFileName = Path.Combine(dictionariesDirectory, "en-US.dic");
                    affixFileName = Path.Combine(dictionariesDirectory, "en-US.aff");
                    break;
            }
        }

        /// <summary>
        /// Clears and drops the findings, then disposes the speller. A later read of
        /// SpellingElements creates a new empty collection.
        /// </summary>
        public void Dispose()
        {
            if (_spellingElements != null)
            {
                _spellingElements.Clear();
                _spellingElements = null;
            }

            if (_speller != null)
            {
                _speller.Dispose();
                _speller.SetNull();
            }
        }
    }
}
