/*
 * Declares CRUD services for Vocabulary, plus two ways to fetch the global vocabulary, with or
 * without its guid.
 */
using System;
using Prirenor.MD.BusinessEntities.Policies;

namespace Prirenor.MD.Services.Policies
{
    public interface IVocabularyServices : ICrudServices<Vocabulary>
    {
        Vocabulary GetGlobalVocabulary();

        Vocabulary GetGlobalVocabulary(Guid guidVocabularyGlobal);
    }
}
