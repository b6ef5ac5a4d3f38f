/*
 * Contract for getting objects by key, one at a time, all at once, or with assisted-field
 * callbacks passed to resolution.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection.Factories;

namespace Prirenor.Injection.Factories
{
    public interface IFactory<TKey, TObject>
    {
        TObject GetInstance(TKey key);
        bool TryGetInstance(TKey key, out TObject instance);
        Dictionary<TKey, TObject> GetAllInstances();
        TObject GetInstance(TKey key, params Func<object, object>[] assistedFields);
    }
}
