/*
 * Builds new mutable vocabulary objects from read-only ones. A runtime type check picks the
 * constructor, so virtual entries come out as VirtualVocabularyData.
 */
using System.Collections.Generic;

using Prirenor.BusinessEntities.Rules.Policies;

namespace PrireNor.Rules
{
    internal static class VocabularyExtensions
    {
        /// <summary>
        /// Clone a vocabulary dictionary
        /// </summary>
        internal static Dictionary<string, VocabularyData> CloneVocabulary(this IReadOnlyDictionary<string, IVocabularyData> readonlyDict)
        {
            var dictionary = new Dictionary<string, VocabularyData>();

            // A null source gives an empty dictionary instead of an exception.
            if (readonlyDict != null)
            {
                foreach (var vd in readonlyDict)
                {
                    // The check is on the value's runtime type, so any other implementation
                    // becomes a plain VocabularyData.
                    VocabularyData vnew = (vd.Value is VirtualVocabularyData)
                        ? new VirtualVocabularyData(vd.Value)
                        : new VocabularyData(vd.Value);
                    dictionary.Add(vd.Key, vnew);
                }
            }

            return dictionary;
        }

        /// <summary>
        /// This is the same type choice as above, applied to one entry.
        /// </summary>
        internal static VocabularyData ToVocabularyData(this IVocabularyData vo)
        {
            return (vo is VirtualVocabularyData)
                ? new VirtualVocabularyData(vo) : new VocabularyData(vo);
        }
    }
}
