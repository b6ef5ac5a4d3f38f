using System;
using PrireNor.EntityManager.Persistence;
using PrireNor.PAL;

namespace PrireNor.EntityManager.Entities
{
	/// <summary>
	/// Loads the built-in contexts (@Context, @Metadata, @Data, @Global, @KeyValue) by name
	/// (BAContextManager implements it).
	/// </summary>
	internal interface IBAContextManager
	{
		IBaseEntity LoadBAContext(PersistenceManager persistentManagerContext, String name);
	}
}
