/*
 * Generic base that hands out one lazily created T per closed type through Instance; the Lazy is
 * thread-safe, so concurrent first calls still build only one.
 */
namespace PrireNor.Scheduler
{
    using System;

    public class Singleton<T> where T : class, new()
    {
        private class SingletonCreator
        {
            internal static readonly Lazy<T> instance;

            static SingletonCreator()
            {
                instance = new Lazy<T>(() => { return new T(); }, true);
            }
        }

        protected Singleton()
        {
            //keep it this way.
        }

        public static T Instance
        {
            get { return SingletonCreator.instance.Value; }
        }
    }
}
