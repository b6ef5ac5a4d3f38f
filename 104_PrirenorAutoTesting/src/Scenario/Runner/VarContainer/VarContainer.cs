/*
 * Per-thread variable store. Each key gets the calling thread's managed id appended, so
 * "ScenarioVersion" on thread 7 is kept as "ScenarioVersion7", and threads sharing one container
 * see separate values. A lock guards the dictionary. Variables marked Step are removed on their
 * first read; others stay until overwritten or read with dispose set.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Prirenor.Injection.Attributes;

namespace Prirenor.AutoTesting.Scenario.Runner.VarContainer
{
    [DefaultLifetimeScope(LifetimeScopeType.Transient)]
    class VarContainer : IVarContainer
    {
        /// <summary>
        /// Keys are stored with the thread id appended, so each thread sees only its own values;
        /// access to the dictionary itself is locked.
        /// </summary>
        readonly Dictionary<string, Var> _vars = new Dictionary<string, Var>();

        /// <summary>
        /// Value paired with its lifetime; both are fixed at creation.
        /// </summary>
        private class Var
        {
            readonly object _obj;
            readonly VarType _life;
            public Var(object obj, VarType life)
            {
                _obj = obj;
                _life = life;
            }

            public object Obj { get { return _obj; } }
            public VarType Life { get { return _life; } }
        }

        /// <summary>
        /// Adding an existing key replaces its value and lifetime.
        /// </summary>
        public void Add<T>(string key, T obj, VarType life)
        {
            key = key + Thread.CurrentThread.ManagedThreadId.ToString();
            lock (_vars)
            {
                if (_vars.ContainsKey(key))
                    _vars.Remove(key);
                _vars.Add(key, new Var(obj, life));
            }
        }

        /// <summary>
        /// Checks the key under the lock, then calls Get, which locks again. A Step variable found
        /// here is therefore removed by that read.
        /// </summary>
        public bool TryGet<T>(string key, out T t)
        {
            t = default(T);
            bool result;
            lock (_vars)
                result = _vars.ContainsKey(key + Thread.CurrentThread.ManagedThreadId.ToString());

            if (result)
                t = Get<T>(key);

            return result;
        }

        public T Get<T>(string key)
        {
            return Get<T>(key, false);
        }

        /// <summary>
        /// A missing key throws ArgumentException. A stored value of another type fails at the cast
        /// after the lock is released. Passing dispose removes the entry even when its life is not
        /// Step.
        /// </summary>
        public T Get<T>(string key, bool dispose)
        {
            key = key + Thread.CurrentThread.ManagedThreadId.ToString();

            object result;
            lock (_vars)
            {
                if (!_vars.ContainsKey(key))
                    throw new ArgumentException();
                Var r = _vars[key];

                result = r.Obj;
                if (r.Life == VarType.Step || dispose)
                    _vars.Remove(key);
            }

            return (T)result;
        }
    }
}
