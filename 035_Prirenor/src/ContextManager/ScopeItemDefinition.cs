/*
 * Carries one scope item's settings through Java-style get/set pairs. The static ndeserialize
 * rebuilds an instance by reading fields one after another from a BAObjectInputStream, in a fixed
 * order.
 */
using System;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using Prirenor.DA.Defs;

namespace PrireNor.ContextManager
{
	/// <summary>
	/// Definition of one item (attribute) of a scope, as ScopeDA reads it from BAScopeItemDef.
	/// </summary>
	public class ScopeItemDefinition : IScopeItemDefinition
	{
		private int id;
		private string name;
		private int itemType;
		private EDataType dataType;
		/// <summary>
		/// Nullable; ndeserialize reads it as an object, so a null value read from the stream is
		/// kept.
		/// </summary>
		private int? idEntity;
		private int idScopeDefinition;
		/// <summary>
		/// Filled only through setScopeDefinition; ndeserialize leaves it null.
		/// </summary>
		private ScopeDefinition scopeDefinition;
		private bool temporalValue;
		private string entityName;
		private Guid guid;
		private EAttributeType displayType;

		/// <summary>
		/// Not read by ndeserialize, so deserialized items have a null DisplayName until it is set.
		/// </summary>
		public string DisplayName { get; set; }

		public int getId() { return id; }
		public void setId(int id) { this.id = id; }

		public string getName() { return name; }
		public void setName(string name) { this.name = name; }

		public int getItemType() { return itemType; }
		public void setItemType(int itemType) { this.itemType = itemType; }

		public EDataType getDataType() { return dataType; }
		public void setDataType(EDataType dataType) { this.dataType = dataType; }

		public int? getIdEntity() { return idEntity; }
		public void setIdEntity(int? idEntity) { this.idEntity = idEntity; }

		public int getIdScopeDefinition() { return idScopeDefinition; }
		public void setIdScopeDefinition(int idScopeDefinition) { this.idScopeDefinition = idScopeDefinition; }

		public ScopeDefinition getScopeDefinition() { return scopeDefinition; }
		public void setScopeDefinition(ScopeDefinition scopeDefinition) { this.scopeDefinition = scopeDefinition; }

		public bool isTemporalValue() { return temporalValue; }
		public void setTemporalValue(bool temporalValue) { this.temporalValue = temporalValue; }

		public string getEntityName() { return entityName; }
		public void setEntityName(string entityName) { this.entityName = entityName; }

		public Guid GetGuid() { return guid; }
		public void SetGuid(Guid guid) { this.guid = guid; }

		public EAttributeType getDisplayType() { return displayType; }
		public void setDisplayType(EAttributeType displayType) { this.displayType = displayType; }

		/// <summary>
		/// Reads a definition written field by field in declaration order. No writer of this
		/// format is in the tree; the order follows the fields above.
		/// </summary>
		public static ScopeItemDefinition ndeserialize(BAObjectInputStream ois)
		{
			ScopeItemDefinition item = new ScopeItemDefinition();
			// Each read consumes the next value in the stream, so moving any of these lines
			// misassigns every field after it.
			item.id = ois.readInt();
			item.name = (string)ois.readObject();
			item.itemType = ois.readInt();
			// Casting an int to the enum never fails, even for numbers the enum does not define.
			item.dataType = (EDataType)ois.readInt();
			// The cast succeeds for null or a boxed int; any other boxed type, a long included,
			// throws InvalidCastException.
			item.idEntity = (int?)ois.readObject();
			item.idScopeDefinition = ois.readInt();
			item.temporalValue = ois.readBoolean();
			// guid, displayType, scopeDefinition and DisplayName are not read and stay at their
			// defaults.
			item.entityName = (string)ois.readObject();
			return item;
		}
	}
}
