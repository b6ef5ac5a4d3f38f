/*
 * Builds, for each entity id, a case-insensitive map from one-to-many fact names to related
 * attribute names, and shares it through one process-wide instance. The loaded entity list and
 * each per-entity map are both stored in the global cache region "NGEMD", so the database read and
 * the filtering run once per cache key until the cache drops that entry.
 */
using PrireNor.Cache;
using PrireNor.EntityManager.ClassGenerator.DA;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace PrireNor.EntityManager.Entities
{
	public class NonGeneratedEntityMetaDataBuilder : INonGeneratedEntityMetaDataBuilder
	{
        private const string OneToManyType = "1";
        private const string FactOwnerAttributesKey = "FactOwner.Attributes[{0}]";
        

        private static NonGeneratedEntityMetaDataBuilder singleton = null;
		protected static Mutex mutex = new Mutex();

		public static INonGeneratedEntityMetaDataBuilder GetInstance()
		{
            if (NonGeneratedEntityMetaDataBuilder.singleton == null)
            {
                try
                {
                    // The second null check under the mutex stops two threads that both saw null
                    // from each creating an instance.
                    NonGeneratedEntityMetaDataBuilder.mutex.WaitOne();
                    if (NonGeneratedEntityMetaDataBuilder.singleton == null)
                    {
                        NonGeneratedEntityMetaDataBuilder.singleton = new NonGeneratedEntityMetaDataBuilder();
                    }
                }
                finally
                {
                    NonGeneratedEntityMetaDataBuilder.mutex.ReleaseMutex();
                }
            }
            
            return NonGeneratedEntityMetaDataBuilder.singleton;
        }


        private EntityTO GetEntityTOForEntity(int idEnt)
        {
            // An id with no matching entity throws KeyNotFoundException from the dictionary
            // indexer.
            return this.GetEntityTOs()[idEnt.ToString()];
        }

        public Dictionary<string, string> BuildFactOwnerAttributes(int idEnt)
        {
            
            // For idEnt 42 the cache key is "FactOwner.Attributes[42]". Each map key is the left
            // entity name, an underscore and the fact name, and two facts whose keys differ only
            // by case make ToDictionary throw.
            return CCacheManager.GlobalCache.AddIfAbsentAndGetData("NGEMD", string.Format(FactOwnerAttributesKey, idEnt), () =>
            {
                return GetEntityTOForEntity(idEnt).getChildRightFacts()
                .FindAll((f) => OneToManyType.Equals(f.getIdFactRelationType()))
                .ToDictionary((f) => $"{f.getLeftEntity().getEntName()}_{f.getFactName()}", (f) => f.getAttribNameEntRelated(), StringComparer.OrdinalIgnoreCase);
            });
            
		}
        

        private Dictionary<string, EntityTO> GetEntityTOs()
        {
            return CCacheManager.GlobalCache.AddIfAbsentAndGetData("NGEMD", "Entity.TOs", () =>
            {
                EntityDA entityDAService = new EntityDA();

                return entityDAService.getEntitiesDS().ToDictionary((e) => e.getIdEnt());
            });
        }
        
    }
}
