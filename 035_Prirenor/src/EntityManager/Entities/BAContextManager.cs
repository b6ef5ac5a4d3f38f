/*
 * Hands out context entities by reserved name, creating each one on first request and keeping it
 * in the operation cache for reuse. LoadBAContext tries the cache first. Otherwise it builds the
 * context, attaches the caller's persistence manager and stores the result. Each cache key is
 * "BAContext" + name + "CUS", used as both arguments of the cache calls.
 */
using System;
using System.Collections.Generic;
using PrireNor.Cache;
using PrireNor.EntityManager.Persistence;
using PrireNor.PAL;

namespace PrireNor.EntityManager.Entities
{
	internal class BAContextManager : IBAContextManager
	{

        /// <summary>
        /// The five reserved context names, in the order context, metadata, data, global and
        /// key-value.
        /// </summary>
        public static List<string> ReservedWords = new List<string>()
        {
            BAContext,
            MetadataContext,
            DataContext,
            GlobalContext,
            KeyValueContext
        };


		#region Fields

		internal const string BAContext = "@Context";
		internal const string MetadataContext = "@Metadata";
		internal const string GlobalContext = "@Global";
        internal const string DataContext = "@Data";
        internal const string BAContextKeyPrefix = "BAContext";

        internal const string KeyValueContext = "@KeyValue";
		#endregion

        public BAContextManager()
        {            
        }


		/// <summary>
		/// A null persistence manager is rejected even when a cached context exists, because the
		/// check runs before the cache lookup.
		/// </summary>
		public IBaseEntity LoadBAContext( PersistenceManager persistentManagerContext, String name )
		{
			if ( persistentManagerContext == null )
			{
				throw new ArgumentNullException();
			}
			// A cached context is returned as is, keeping whatever persistence manager was
			// attached when it was first created.
			return LoadBAContextCache( name ) ?? 
                   CreateBAContext( persistentManagerContext, name);
		}

        private IBaseEntity CreateBAContext( PersistenceManager persistentManagerContext, String name)
        {
            // For the name "@Data" the key is "BAContext@DataCUS".
            var keyCUS = GetContextCacheKey(name) + "CUS";            
            var context = GetBAContext( name );
            context.setPersistenceManager( persistentManagerContext );
            CCacheManager.OperationCache.Add( keyCUS, keyCUS, context );
            return context;
        }


        private string GetContextCacheKey(string name)
        {
            return BAContextKeyPrefix + name;
        }


        private IBaseEntity LoadBAContextCache( String name )
		{
            var keyCUS = GetContextCacheKey(name) + "CUS";
		    return (IBaseEntity) CCacheManager.OperationCache.GetData(keyCUS, keyCUS);
		}

        private IBaseEntity GetBAContext(string name)
        {
            IBaseEntity context = null;
            // "@Context" and "@Data" both yield a BAContext, and "@Metadata" and "@Global" both
            // yield a MetadataContext, yet each name is cached under its own key; any other name
            // leaves context null.
            switch (name)
            {
                case BAContext:
                case DataContext:                    
                    int idUser = 0;
                    // The user id is read from key "BAContextCUS" with "CUS" as the second
                    // argument, and it stays 0 when nothing is stored there.
                    Object post = CCacheManager.OperationCache.GetData(GetContextCacheKey("") + "CUS", "CUS"); 
                    if (post != null) 
                        idUser = (int)post;
                    context = new BAContext(idUser);
                    break;
                case MetadataContext:
                case GlobalContext:
                    context = new MetadataContext();
                    break;
                case KeyValueContext:
                    context = new KeyValueContext();
                    break;
            }
            return context;
        }

    }
}
