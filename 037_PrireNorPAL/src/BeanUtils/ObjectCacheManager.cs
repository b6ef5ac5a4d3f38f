using System.Collections;

using PrireNor.Cache;

namespace PrireNor.PAL.BeanUtils
{
	/// <summary>
	/// A simple cache manager for java objects. It's main task is to ensure that all objects loaded from a given scope
	/// are always the same objects (that is they are the same instances). This is handy when mixing both objects from
	/// the XPath Can First way and the Database Way.
	/// 
	/// For example:
	/// 
	/// BASigner  signer=evaluateXPath("/signer").loadCollection();
	/// SignDocumentActivity activity=evaluateXPath("AtBaGeneric/SignDocumentActivity").load();
	/// BASigner  actSigner=activity.getSigner();
	/// 
	/// If you use hibernate to load the object arrived at activity, then you will get two unrelated objects with the same key. It will therefore be
	/// possible to modify , for instance, the set of ProfilePermissions in the actSigner object whitout affecting the signer.
	/// 
	/// Whith the use of this component, however, it will always obtain the same object for all the objects in Signer set through a
	/// XPath-based approach. So:
	/// 
	/// PMCostCenter costcenter2=activity.getCustomer();
	/// costcenter2.addAllowedProfile(newProfilePermission);
	/// 
	/// would add the permission in all the (newly) loaded objects from the same scope.
	/// </summary>
	public class ObjectCacheManager
	{
	
		//-----
		//	PROPERTIES
		//-----	
		/// <summary>
		/// The internal cached objects
		/// </summary>
		private Hashtable internalCache = new Hashtable();
	
	
		//-----
		//	CONSTRUCTORS
		//-----
		/// <summary>
		/// Constructor
		/// </summary>
		private ObjectCacheManager()
		{
		}

		//-----
		//	PUBLIC METHODS
		//-----
		/// <summary>
		/// Gets a instance for a specific id
		/// </summary>
		/// <param name="idScope">Id Scope</param>
		public static ObjectCacheManager getInstance(long idScope)
		{
			// The map from scope id to manager lives in the operation cache, so managers last only
			// as long as that cache entry. The check-then-add sequence has no lock.
			Hashtable allScopes = (Hashtable)((CCacheManagerBase)CCacheManager.OperationCache).GetData("HISTLOG","ENTITIESAPPLIED");
			if(allScopes == null) 
			{
				allScopes=new Hashtable();
				CCacheManager.OperationCache.Add("HISTLOG","ENTITIESAPPLIED",allScopes);
			}
			// Scope ids are boxed longs. A lookup with an int id would never match.
			ObjectCacheManager result=(ObjectCacheManager)allScopes[idScope];
			if(result == null)
			{
				result=new ObjectCacheManager();
				allScopes[idScope]=result;
			}
			return result;
		}
		
		/// <summary>
		/// Verifies if the object with a specific id is already saved in the cache
		/// </summary>
		/// <param name="beanClassName">Entity class name</param>
		/// <param name="id">Id</param>
		public bool containsObject(string beanClassName,int id) 
		{
		
			// internalCache mixes two kinds of value under string keys: per-class Hashtables for
			// beans and raw values for scope attributes. A scope attribute whose name equals a
			// class name would break this cast.
			Hashtable sd=(Hashtable)internalCache[beanClassName];
			if(sd == null) 
			{
				return false;
			}
			// id is an int here, but addObject stores beans under long keys. A boxed int never
			// equals a boxed long in a Hashtable, so the id is widened to long before the lookup.
			InternalCachedObject res=(InternalCachedObject)sd[(long)id];
			return (res != null);
		}

		/// <summary>
		/// Gets the bean for the given entity and id.
		/// </summary>
		/// <param name="beanClassName">The entity name</param>
		/// <param name="id">The bean's id.</param>
		/// <returns>The bean or null, if it's not in the cache.</returns>
		public IBaseEntity getObject(string beanClassName,int id)
		{
			Hashtable classCache=(Hashtable)internalCache[beanClassName];
			if(classCache == null) 
			{
				return null;
			}
			// As in containsObject, the id is widened to long to match the keys stored by
			// addObject(IBaseEntity).
			InternalCachedObject cachedObject=(InternalCachedObject)classCache[(long)id];
			if(cachedObject == null) 
			{
				return null;
			}
			return cachedObject.getBean();
		}

		/// <summary>
		/// Gets an attribute with a specific name, this method make sense only for scope variables.
		/// </summary>
		/// <param name="name">The attribute's name.</param>
		/// <returns>The attribute's value.</returns>
		public object getObject(string name)
		{
			// Also returns per-class bean tables when the name matches a class name.
			return internalCache[name];
		}

		/// <summary>
		/// Set an attribute. This method makes sense only for scope variables, as they are not indexed as beans are.
		/// </summary>
		/// <param name="name">The attribute's name.</param>
		/// <param name="scopeAttribute">The attribute's value</param>
		public void addObject(string name,object scopeAttribute)
		{
			internalCache[name]=scopeAttribute;
		}
		
		/// <summary>
		/// Set the bean into the cache.
		/// </summary>
		/// <param name="bean">The new bean.</param>
		public void addObject(IBaseEntity bean) 
		{
		
			string className=bean.getClassName();
			Hashtable classCache;
			// A class table is created lazily on the first bean of that class.
			if(!internalCache.ContainsKey(className)) 
			{
				classCache=new Hashtable();
				internalCache[className]=classCache;
			}
			else
			{
				classCache=(Hashtable)internalCache[className];
			}
			long id=bean.getId();
			// If the id is already present, the existing entry gets the new bean, so later lookups
			// return the last instance added.
			if(classCache.ContainsKey(id)) 
			{
				InternalCachedObject tmp=(InternalCachedObject)classCache[id];
				tmp.setBean(bean);
			}
			else
			{
				InternalCachedObject tmp=new InternalCachedObject(id,bean);
				classCache[id] = tmp;
			}
		}

		/// <summary>
		/// Clean the entity with a given id.
		/// </summary>
		/// <param name="className">entity name</param>
		/// <param name="id">The bean's id.</param>
		public void removeObject(string className,int id) 
		{
			// Delegates to the bean overload, which removes the entry by the bean's own long id.
			if(containsObject(className,id))
			{
				removeObject(getObject(className,id));
			} 

		}

		/// <summary>
		/// Clean an bean.
		/// </summary>
		/// <param name="bean">The bean.</param>
		public  void removeObject(IBaseEntity  bean) 
		{
			string className=bean.getClassName();
			long id=bean.getId(); 
			if(internalCache.ContainsKey(className))
				((Hashtable)internalCache[className]).Remove(id);
		}

		/// <summary>
		/// Cleans the cache.
		/// </summary>
		public void cleanUp() 
		{
            // Each class table is cleared before the outer table, so any reference still held to a
            // table ends up empty.
            foreach (var key in internalCache.Keys)
            {
                var memEntities = internalCache[key] as Hashtable;
                if (memEntities != null)
                {
                    memEntities.Clear();
                }
            }
			internalCache.Clear();
		}

		/// <summary>
		/// Clean all the Entities applied into working memory
		/// </summary>
		public static void cleanUpAll()
		{
            // Clears every scope and then drops the managers themselves, so getInstance creates
            // fresh ones afterwards.
            Hashtable allScopes = (Hashtable)((CCacheManagerBase)CCacheManager.OperationCache).GetData("HISTLOG", "ENTITIESAPPLIED");
            if (allScopes == null) {
                return;
            }
            foreach (object idScope in allScopes.Keys)
            {
                ((ObjectCacheManager)allScopes[idScope]).cleanUp();
            }
            allScopes.Clear();
		}

	
	}
}
