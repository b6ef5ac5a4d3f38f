/*
 * Backs IVocabularyData.Use; values start at one, so default zero names neither.
 */
namespace Prirenor.BusinessEntities.Rules.Policies
{
    public enum EDestinationUse
    {
        Get = 1,
        Set = 2
    }
}
