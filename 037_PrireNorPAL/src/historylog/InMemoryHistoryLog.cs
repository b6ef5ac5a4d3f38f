/*
 * Keeps a scope's changes in memory instead of storage. Each recorded action is paired with the
 * entity it touches, and the latest instance of that entity is held in a dictionary keyed by
 * getIdEnt and getId. applyHistoryLog and applyChangesByScope return that cached instance. commit
 * hands the log to the persistence manager and then calls the base clear, while rollback also
 * empties the entity cache. HistoryLogManager registers one of these per scope through
 * useInMemoryHistoryLog.
 */
using System.Collections.Generic;

using PrireNor.PAL;
using PrireNor.PAL.historylog;
using PrireNor.EntityManager.Persistence;

namespace PrireNor.PAL.historylog
{
	/// <summary>
	/// Represents an in-memory historylog. This class is NOT thread safe.
	/// </summary>
	public class InMemoryHistoryLog : HistoryLog
	{
		private PersistenceManager persistenceManager;

		// Entity Cache to improve performance
		private Dictionary<string, IBaseEntity> cache;

		public InMemoryHistoryLog(long idScope, EScopeType scopeType, PersistenceManager pm) : base(idScope, scopeType)
		{
			this.persistenceManager = pm;

			this.cache = new Dictionary<string, IBaseEntity>();
		}

		public override void add(IScopeAction action)
		{
			base.add(action);
		}

		/// <summary>
		/// A later entity with the same key replaces the earlier one. For actions implementing
		/// IEntityActionForExistingEntity, EntityExist is set to the opposite of entity.isNew().
		/// </summary>
		public virtual void add(IBaseEntity entity, IScopeAction action)
		{
			var key = getCacheKey(entity);
			if (!this.cache.ContainsKey(key))
			{
				this.cache.Add(key, entity);
			}
			else
			{
				this.cache[key] = entity;
			}

			var existingEntityAction = action as IEntityActionForExistingEntity;
			if (existingEntityAction != null)
			{
				existingEntityAction.EntityExist = !entity.isNew();
			}

			this.add(action);
		}

		public override void clear()
		{
			base.clear();
		}

		public override void commit()
		{
			// The entity cache survives commit; only rollback empties it.
			this.persistenceManager.apply(this);

			base.clear();
		}

		public override void rollback()
		{
			this.cache.Clear();
			
			base.clear();
		}

		public override void serialize()
		{
			// nothing to do here
		}

		public override void applyChanges(IBaseEntity entity)
		{
			var key = getCacheKey(entity);
			if (this.cache.ContainsKey(key))
			{
				entity = this.cache[key];
			}
		}

		public override void applyChange(IBaseEntity entity, IScopeAction action)
		{
			var key = getCacheKey(entity);
			if (this.cache.ContainsKey(key))
			{
				entity = this.cache[key];
			}
		}

		public override void applyFactChanges(IBaseEntity entity, string factName)
		{
			var key = getCacheKey(entity);
			if (this.cache.ContainsKey(key))
			{
				entity = this.cache[key];
			}
		}

		/// <summary>
		/// Prefers the cached instance, then attaches the given persistence manager and the scope's
		/// current log from HistoryLogManager. That log is this object when the scope matches its
		/// registration.
		/// </summary>
		public override IBaseEntity applyHistoryLog(IScopeable scope, IBaseEntity entity, PersistenceManager pm)
		{
			var key = getCacheKey(entity);
			if (this.cache.ContainsKey(key))
			{
				entity = this.cache[key];
			}

			entity.setPersistenceManager(pm);
			entity.setHistoryLog(HistoryLogManager.getCurrentLogHistory(scope.Id, scope.ScopeType));

			return entity;
		}

		public override IBaseEntity applyChangesByScope(IBaseEntity entity, IScopeable scope, string factName)
		{
			var key = getCacheKey(entity);
			if (this.cache.ContainsKey(key))
			{
				entity = this.cache[key];
			}

			return entity;
		}

		private string getCacheKey(IBaseEntity entity)
		{
			// Example: getIdEnt 12 and getId 345 give "12-345".
			return string.Format("{0}-{1}", entity.getIdEnt(), entity.getId());
		}
	}
}
