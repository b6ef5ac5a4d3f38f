/*
 * Maps keys to type bindings supplied by a subclass and resolves each bound type through the
 * injector given at construction, casting the result to TObject.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection.Factories;

namespace Prirenor.Injection.Factories
{
    public abstract class FactoryBase<TKey, TObject>
    {
        protected abstract Dictionary<TKey, Bind.TypeBinding<TObject>> Types { get; }

        private IDependencyInjector _injector;

        public FactoryBase(IDependencyInjector injector)
        {
            _injector = injector;
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown key, unlike TryGetInstance; the cast throws
        /// if the resolved object isn't a TObject.
        /// </summary>
        public TObject GetInstance(TKey key)
        {
            return (TObject) _injector.Resolve(Types[key].Type);
        }

        /// <summary>
        /// Returns false and leaves instance at its default when the key is absent, so no
        /// resolution is attempted.
        /// </summary>
        public bool TryGetInstance(TKey key, out TObject instance)
        {
            instance = default(TObject);

            bool existsKey = Types.ContainsKey(key);
            if (existsKey)
            {
                instance = (TObject)_injector.Resolve(Types[key].Type);
            }

            return existsKey;
        }

        /// <summary>
        /// Builds a new dictionary, resolving each key through GetInstance.
        /// </summary>
        public Dictionary<TKey, TObject> GetAllInstances()
        {
            Dictionary<TKey, TObject> result = new Dictionary<TKey, TObject>();
            foreach (var key in Types.Keys)
            {
                result.Add(key, GetInstance(key));
            }
            return result;
        }

        public TObject GetInstance(TKey key, params Func<object, object>[] assistedFields)
        {
            return (TObject) _injector.Resolve(Types[key].Type, assistedFields);
        }
    }
}
