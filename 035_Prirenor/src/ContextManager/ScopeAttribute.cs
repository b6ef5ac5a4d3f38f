using System;
using System.IO;
using System.Collections;
using PrireNor.PAL.historylog;
using PrireNor.PAL;
using PrireNor.PAL.Util;
using PrireNor.PAL.BeanUtils;
using PrireNor.Util;
using PrireNor.EntityManager.Persistence;
using PrireNor.EntityManager.Entities;
using PrireNor.Defs;

namespace PrireNor.ContextManager
{
	/// 
	/// This class is used by the Scope to store their attributes
	/// 
	internal class ScopeAttribute :  BASerializable, IHistoryLogChangeable, IScopeAttribute
	{
		/// 
		/// the status of the attribute.
		/// 
		private EAttributeStatus status;
        /// 
        /// The name of the attribute.
        /// 
        private string name;
        /// 
		/// The value of the attribute.
		/// 
		private object oValue = null;
        /// 
		/// Defines the type of the attribute.
		/// PRIRENOR_ENTITY_TYPE,ARRAY,TEXT,NUMBER,etc
		/// 
		private ScopeItemDefinition itemDefinition;
        
		/// 
		/// The scope where the attribute was sent.
		/// 
		private GenericScope scope;

        /// 
        /// Necessary for redefine property in deserialization and serialization
        /// This is not serializable
        /// 
        [NonSerialized]
        private IHistoryLog historyLog;

        /// 
        /// Necessary for redefine property in deserialization and serialization
        /// This is not serializable
        /// 
        [NonSerialized]
        private PersistenceManager persistenceManager;

		#region constructors
		/// 
		/// This constructor is used in the case of deserialize
		/// 
		private ScopeAttribute()
		{
		}
		
		/// 
		/// An attribute must know who is its scope, therefore
		/// its creation must inform the scope.
		/// 
		public ScopeAttribute(GenericScope scope, ScopeItemDefinition definition)
		{
			itemDefinition = definition;
			this.scope = scope;
		}
		#endregion

		/// 
		/// getScope
		/// 
		/// el background que esta asociado a la variable.
		public GenericScope getScope()
		{
			return scope;
		}

		/// 
		/// Returns the status of the attribute.
		/// 
		public EAttributeStatus getStatus() 
		{
			return status;
		}
		
		/// 
		/// Sets the status of the attribute.
		/// 
		public void setStatus(EAttributeStatus status) 
		{
			this.status = status;
		}
		
		/// 
		/// Retorns the name of the attribute
		/// 
		public string getName() 
		{
			return name;
		}
		
		/// 
		/// Sets the name.
		/// 
		public void setName(string _name) 
		{
			this.name = _name;
		}

        /// 
        /// Gets the item definition
        /// 
        public IScopeItemDefinition getItemDefinition()
        {
            return itemDefinition;
        }
		
		/// 
		/// Sets the item definition
		/// 
		public void setItemDefinition(ScopeItemDefinition itemDefinition)
		{
			this.itemDefinition = itemDefinition;
		}

        /// 
        /// Returns the type of this attribute
        /// 
        /// The type of the attribute
        public Prirenor.DA.Defs.EDataType getDataType()
		{			
			return itemDefinition.getDataType();
		}

		/// 
		/// Returns the type of this attribute
		/// 
		/// the type of the attribute
		public int getItemType()
		{
			return itemDefinition.getItemType();
		}

		/// 
		/// Gets the Entity name
		/// 
		/// Entity name if it is an array of entities or the own entity
		public string getEntityName()
		{
			return itemDefinition.getEntityName();			
		}

		/// 
		/// Returns the value of the attribute.
		/// 
		public object getOValue()
		{
			return oValue;
		}

		public BaseEntity getBaseEntityValue()
		{
			return (BaseEntity)oValue;
		}
		
		/// 
		/// Sets the value of the attribute.
		/// 
		public void setOValue(object oValue) 
		{
			this.oValue = oValue;
			status = EAttributeStatus.MODIFIED;
		}


		/// 
		///  Creates a clone of the Prirenor entity, but loads the entity with the id and set its state in the 
		///  same way that the original node
		/// 
		private BaseEntity cloneBaseEntity(BaseEntity ent)
		{
			try
			{
                // Creates a new instance of the same entity type with the same id, then copies the
                // loaded, new and modified flags. No property values are copied.
                BaseEntity nent = (BaseEntity)BAPropertyUtils.createEntityInstance(ent.GetType().Name, ent.getId());
				nent.setLoaded(ent.isLoaded());
				nent.setNew(ent.isNew());
				nent.setModified(ent.isModified());				
				return nent;
			}
			catch(BABeanUtilsException e) 
			{
				throw new PrireNorRuntimeException(e);
			}
		}

		/// 
		/// Clones the ScopeAttribute and returns the object caste as a object
		/// also is clonned the value inside the scope attribute
		/// 
		/// Hashtable for avoid cicles while cloning
		/// object
		public object clone(Hashtable reentrance)
		{			
			try
			{
				// Uses the private constructor, so the history log and persistence manager are not
				// copied and are null on the clone.
				ScopeAttribute oscope = new ScopeAttribute();
				oscope.itemDefinition = this.itemDefinition;				
				oscope.scope = this.scope;
				oscope.name = this.name;
				object value = oValue;
 
				BaseEntity bizentity = value as BaseEntity;
				if (bizentity != null)
				{
					// An entity value is replaced by a flag-only copy made with the same id.
					value = this.cloneBaseEntity(bizentity);
				}
				else if(value is ArrayList)
				{
					Type col = value.GetType();
					// The new list has the same runtime type as the source list, so an ArrayList
					// subclass keeps its type.
					ArrayList voldcol =  (ArrayList) System.Activator.CreateInstance(col);
					ArrayList vcol = (ArrayList)value;
					for(int i = 0; i < vcol.Count; i++)
					{
						BaseEntity be = vcol[i] as BaseEntity;
						if (be != null)
						{
							// The copy is written back into the source list at the same index,
							// while the new list receives the original item `be`. A non-entity
							// item gives `be` as null, so null is added in its place.
							vcol[i] = this.cloneBaseEntity(be);
						}
						voldcol.Add(be);
					}
					value = voldcol;
				}

				oscope.oValue = value;
				oscope.status = status;
                
				return oscope;
			}
			catch(Exception e)
			{
				// Every failure during cloning, including a failed list construction, is rethrown
				// as a RuntimeException that keeps the message.
				throw new PrireNor.Defs.RuntimeException(e.Message, e);
			}
		}
		
		/// 
		/// Loads a state of the attribute internally.
		/// 
		/// input stream where is stored the state
		public void deserialize(BAObjectInputStream ois, Hashtable serializeContext)
		{
			try
			{
				// Read order is status, name, entity flag, value and item definition; it must
				// match the order in which they were written.
				this.status = (EAttributeStatus)ois.readInt();
				this.name = (string)ois.readObject();

				// The flag is read only to advance the stream; its value is not used afterwards.
				bool isBaseEntity = ois.readBoolean();
                object tmpObj = ois.readObject();
				if (tmpObj != null)
				{
					// A marker string tells the reader that an entity or a collection follows in
					// the stream and must be read with the matching helper.
					if (tmpObj.Equals("<BASEENTITY>"))
					{
                        tmpObj = BASerializationUtil.deserializeBaseEntity(ois, serializeContext);
					}
					else if (tmpObj.Equals("<COLLECTION>"))
					{
                        tmpObj = BASerializationUtil.deserializeCollection(ois, serializeContext);
					}
				}
				// The value read into tmpObj is never assigned to oValue, so a deserialized
				// attribute starts with a null value.
				this.itemDefinition = ScopeItemDefinition.ndeserialize (ois);
			}
			catch(System.IO.IOException e)
			{
				throw new BASerializationException(e.Message, e);
			}
			catch(System.TypeLoadException e)
			{
				throw new BASerializationException(e.Message, e);
			}
		}
		
		/// 
		/// read an specific FactScopeAttribute from a input stream
		/// 
		/// Input stream where is the serializated FactScopeAttribute
		public static ScopeAttribute ndeserialize(BAObjectInputStream ois, Hashtable serializeContext)
		{
			ScopeAttribute des =  new ScopeAttribute();
			des.deserialize(ois, serializeContext);
			return des;
		}
		
		#region IHistoryLogChangeable Members
		
		/// 
		/// Applies an action to this scopeattribute
		/// 
		public void applyChange(ScopeAction action)
		{
            this.applyChange(action, false);
		}

		/// 
		/// Applies an action to this scopeattribute
		/// 
		public void applyChange(ScopeAction action, bool applyFactChanges)
		{
			// Names are compared ignoring case, and actions that are not AttributeActions are
			// ignored without error. This check runs before the unsupported-type throw, so that
			// throw happens only for actions aimed at this attribute.
			if ((action is AttributeAction) && ((AttributeAction)action).getAttributeName().Equals(this.getName(), StringComparison.OrdinalIgnoreCase)) 
			{
				if (action is SetXPathAction) 
				{
					
					object newValue = ((SetXPathAction)action).getNewValue();
					// An ArrayList given as a new value is ignored; collections change only
					// through relation actions.
					if(newValue is ArrayList)
						return;
					BaseEntity be = newValue as BaseEntity;
					if (be != null)
					{
						// An entity value is bound to this attribute's log and persistence manager
						// before it is stored.
						be.setHistoryLog(this.getHistoryLog());
						be.setPersistenceManager(this.getPersistenceManager());
					}
					this.setOValue(newValue);
				}
				    //cuando el atributo es tipo relacion 
					// add records toy/or update the inserted record 
					// if child are modified, the same instance of added records are changed
				else if (action is AddRelationAction) 
				{
					// Without applyFactChanges, relation actions are skipped, so the
					// single-argument overload only replays set-value changes.
					if (applyFactChanges)
					{
						this.applyAddRelationAction(action, this.getHistoryLog(), this.getPersistenceManager());
					}
				}
					// cuando el atributo es tipo relacion 
					// elimina lso registros qeu ya tiene agregados en el atributo
                    //if child are deleted, this method delete the instanced records
				else if (action is DeleteRelationAction) 
				{
					if (applyFactChanges)
					{
						this.applyDeleteRelationAction(action, this.getHistoryLog());
					}
				}
					//cuando el atributo es tipo relacion agrega entidad existentes
                    // a la coleccion de datos
				else if (action is AttachCollectionItemAction) 
				{
					if (applyFactChanges)
					{
						this.applyAttachCollectionItemAction(action, this.getHistoryLog(), this.getPersistenceManager());
					}
				}
				else
				{
					throw new System.NotSupportedException("Action: " + action.GetType().FullName);
				}				
			}
		}
		
		
		/// 
		/// Each of the scopeAttribute has its own history log, therefore we try 
		/// to ube able to find its log and retrieves their values.
		/// 
		public void applyChanges(IHistoryLog histLog)
		{
			// Replays this attribute's actions in the order the log returns them, including
			// relation changes.
			foreach (ScopeAction action in histLog.getAttributeActions(name))
			{
                this.applyChange(action, true);
			}
		}				

		/// 
		/// applyDeleteRelationAction
		/// (ScopeManagerV1)
		/// Delete action over a relation, this supose that the entity render
		/// is instancied, and this method only remove from the parents collection
		/// 
		private void applyDeleteRelationAction(ScopeAction action, IHistoryLog histLog)
		{
			DeleteRelationAction dAction = (DeleteRelationAction)action;
			if (this.getOValue() == null)
			{
				throw new System.ArgumentException("The DeleteRelation was made over an null relation. HistoryLog Error");
			}
			System.Collections.ArrayList vcol;
			if (this.getOValue() is System.Collections.ArrayList)
			{
				vcol = (System.Collections.ArrayList) this.getOValue();
			}
			else
			{
				throw new System.ArgumentException("The DeleteRelation was made over an attribute that is not a collection. HistoryLog Error");
			}
			
			int indexToRemove = -1;
			int index = -1;
			
			foreach (BaseEntity item in vcol)
			{
                index++;
                // Matches the first item whose id equals the deleted key. An item that is not a
                // BaseEntity makes the foreach cast throw InvalidCastException.
                if (dAction.getEntityPkDeleted() == item.getId())
                {
                    indexToRemove = index;
                    break;
                }
			}

			if (indexToRemove == -1)
			{
                throw new System.ArgumentException("The element id: " + dAction.getEntityPkDeleted() + " was not found in the relation: " + dAction.getAttributeName());
			}
		    else
			{
				// Only the first match is removed; an id that appears twice leaves the later copy
				// in place.
				vcol.RemoveAt(indexToRemove);
			}
			
		}
		
		/// 
		/// applyAddRelationAction
		/// 
		/// (ScopeManagerV1)
		/// AÒade a una coleccion de registros, un registro  temporalmente, en el caso que
		/// este previamente creado en los datos de sesion, crea la relacion con el
		/// registro que existe en session, caso de no existir, crea un registro nuevo
		/// (claro esta con todas las propiedades fijadas)
		/// 
		private void applyAddRelationAction(ScopeAction action, IHistoryLog histLog, PersistenceManager persistenceManager)
		{
			try
			{
				AddRelationAction aAction = (AddRelationAction)action;
				ArrayList vcol;
				if (this.getOValue() != null)
				{
                    System.Collections.ArrayList tmpVarCol = this.getOValue() as System.Collections.ArrayList;
                    if (tmpVarCol != null)
					{
                        vcol = tmpVarCol;
					}
					else
					{
						throw new System.ArgumentException("The AddRelation was made over an attribute that is not a collection. HistoryLog Error");
					}                     
				}
                else
                {
                    // A null value gets a new list, but that list is never stored back into
                    // oValue, so the added entity is lost in that case.
                    vcol = new System.Collections.ArrayList();
                }
				string entityName;

                var renderType = this.getItemDefinition().getDisplayType();
                // File upload, signature and multiline upload fields always hold FileUploadRecord
                // entities, whatever entity name the definition gives.
                if (renderType.Equals(Prirenor.BusinessEntities.Forms.RenderType.Upload) || renderType.Equals(Prirenor.BusinessEntities.Forms.RenderType.signature) || renderType.Equals(Prirenor.BusinessEntities.Forms.RenderType.MULTILINE_FILE_UPLOAD))
                {
                    entityName = "PrireNor.EntityManager.Entities.FileUploadRecord";
                }
                else
				{
					entityName = this.getItemDefinition().getEntityName();
 				}

                IBaseEntity entity;

                if (!entityName.EndsWith("FileUploadRecord"))
                {
                    // The id is passed to the factory and then set again on the next line, so both
                    // construction paths end with the same id.
                    entity = BAPropertyUtils.createEntityInstance(entityName, aAction.getEntityPkAdded());
                }
                else
                {
                    entity = new FileUploadRecord();
                }

                entity.setId(aAction.getEntityPkAdded());
                // Marked as not loaded and not retrieved, so its data comes from the replayed log
                // and not from an earlier load.
                entity.setLoaded(false);
                entity.setRetrieved(false);

				//se debe actualizar el history log, y el presistenceManager de la variable
				//miembro que estoy recorriendo
                entity.setHistoryLog(histLog);
                entity.setPersistenceManager(persistenceManager);
                // The new entity replays its own actions from the same log before it is added to
                // the list.
                entity.applyChanges(histLog);

                vcol.Add(entity);

			}
			catch(PrireNor.PAL.BeanUtils.BABeanUtilsException e)
			{
				throw new PrireNorRuntimeException(e);
			}
			catch(MissingMethodException e)
			{
				throw new PrireNorRuntimeException(e);
			}

		}
		
		/// 
        /// applyAttachCollectionItemAction
		/// 
        /// (ScopeManagerV1)
        /// Adds the specified entity to the collection, if the entity doesn't exist
        /// then create a new entity and sets the id previously assigned by webscope
        /// 

		private void applyAttachCollectionItemAction(ScopeAction action, IHistoryLog histLog, PersistenceManager persistenceManager)
		{
			try
			{
				AttachCollectionItemAction aAction = (AttachCollectionItemAction)action;
				ArrayList vcol;
                if (this.getOValue() != null)
                {
                    System.Collections.ArrayList tmpVarCol = this.getOValue() as System.Collections.ArrayList;
                    if (tmpVarCol != null)
                    {
                        vcol = tmpVarCol;
                    }
                    else
                    {
                        throw new System.ArgumentException("The AttachCollectionItem was made over an attribute that is not a collection. HistoryLog Error");
                    }
				}
				else
				{
					// The same applies here: a new list created for a null value is not kept on
					// the attribute.
					vcol = new ArrayList();
				}
				
				// Create prirenor entity and sets the id previously assigned by webscope
				IBaseEntity entity = BAPropertyUtils.createEntityInstance(this.getItemDefinition().getEntityName(), aAction.getEntityPkAdded());
                entity.setId(aAction.getEntityPkAdded());
                entity.setLoaded(false);
                entity.setRetrieved(false);

				//se debe actualizar el history el persistenceManager de la variable
				//miembro que estoy recorriendo
				entity.setHistoryLog(histLog);
				entity.setPersistenceManager(persistenceManager);
				entity.applyChanges(histLog);

				vcol.Add(entity);
			}
			catch(PrireNor.PAL.BeanUtils.BABeanUtilsException e)
			{
				throw new PrireNorRuntimeException(e);
			}
			catch(MissingMethodException e)
			{
				throw new PrireNorRuntimeException(e);
			}
		}

		#endregion
		
		/// 
		/// Gets the persistenceManager of this ScopeAttribute
		/// This persistenceManager have only one connection
		/// to database for the context
		/// 
		/// persistenceManager of this ScopeAttribute
		public PersistenceManager getPersistenceManager()
		{
			return persistenceManager;
		}

		/// 
		/// Sets the persistenceManager of the ScopeAttribute
		/// 
		/// the persistence manager for this ScopeAttribute
		public void setPersistenceManager(PersistenceManager persistenceManager)
		{
			this.persistenceManager = persistenceManager;
		}

		/// 
		/// Gets the history log of this ScopeAttribute
		/// This historyLog comes from the previous ScopeAttribute
		/// 
		/// historyLog of this ScopeAttribute
		public IHistoryLog getHistoryLog()
		{
			return historyLog;
		}

		/// 
		/// Sets the historyLog of the ScopeAttribute
		/// This historyLog should be the same HistoryLog of Scope who 
		/// owns this ScopeAttribute
		/// 
		/// the history log for this ScopeAttribute
		public void setHistoryLog(IHistoryLog historyLog)
		{
			this.historyLog = historyLog;
		}
	}
}
