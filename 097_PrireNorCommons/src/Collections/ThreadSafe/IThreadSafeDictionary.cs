/*
 * Declares a dictionary contract adding Safe-suffixed operations; AddIfNotExistsSafe returns a
 * TValue and can take a delegate that produces the new value.
 */
using System.Collections.Generic;

namespace PrireNor.Commons.Collections.ThreadSafe
{
    public delegate TValue DGetNewValue<TValue>();

    public interface IThreadSafeDictionary<TKey, TValue> : 
        IDictionary<TKey, TValue>
    {
        TValue AddIfNotExistsSafe(TKey key, DGetNewValue<TValue> dGetNewValue);
        TValue AddIfNotExistsSafe(TKey key, TValue newValue);
        void MergeSafe(TKey key, TValue newValue);
        void RemoveSafe(TKey key);
    }
}
