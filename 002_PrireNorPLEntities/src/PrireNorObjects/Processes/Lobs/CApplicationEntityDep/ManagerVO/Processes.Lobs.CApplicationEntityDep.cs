/*
 * Converts an Application's stored string into a value object that points to an Entity, and back
 * again. Deserialize looks the string up as an entity name through the persistence manager,
 * records problems in the caller's error list instead of throwing, and passes the found entity
 * through the wrapper before returning it. Serialize writes out that entity's Name, so a value
 * that deserialized can round-trip to the same string. The wrapper class only forwards its two
 * constructor forms, a serialized string or a ready value object, to its generic base.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CApplicationEntityDep.ManagerVO
{
    using System;
    using System.Collections.Generic;
	using PrireNor.PL.PersistenceEngine;
	using PrireNor.PL.Entities.Validations;
	using PrireNor.PL.Entities.Validations.Advise;
	using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CApplicationEntityDep.VOs;
	using PrireNor.PL.Entities.PrireNorObjects.Entities;


	/// <summary>
	/// Managers VO CApplicationEntityDepAppName
	/// </summary>
	public class CApplicationEntityDepAppNameManagerVO : Interfaces.IValueObjectManager<Application, CApplicationEntityDepAppNameVO, String>
    {

		#region IValueObjectManager Members
		
		/// <summary>
		/// Deserialize a CApplicationEntityDepAppNameVO
		/// </summary>
		/// <param name="businessEntity">Business Entity</param>
		/// <param name="valueLob">Value Serialized</param>
		/// <param name="persistenceManager">Conexion Artifact</param>
		/// <param name="errorList">Validation Error List.</param>
		public CApplicationEntityDepAppNameVO Deserialize( Application businessEntity, String valueLob, IPersistenceManager persistenceManager, AdviseDictionary errorList )
		{
			// Null, empty and whitespace-only strings such as "   " all count as missing. The
			// trimmed form is only used for this check, so the lookup below uses the value
			// untrimmed.
			if (valueLob == null || valueLob.Trim().Length == 0)
			{
				// The message is formatted with the business entity's Id and Name, so the error
				// says which application holds the bad value.
				errorList.Add(new Error(String.Format(PrirenorObjectsErrorMessages.ApplicationEntityDepAppName_ObjectInvalidError, businessEntity.Id, businessEntity.Name)));
				return null;
			}

			// Single quotes are doubled before the value goes inside the quoted filter, so a
			// stored value Sales'Q becomes the condition entName = 'Sales''Q'.
			List<Entity> application = persistenceManager.Query<Entity>(string.Format("entName = '{0}'", valueLob.Replace("'", "''")));
			if (application.Count == 0)
			{
				// A missing match records a different error from the blank case and also returns
				// null, so callers must check for null and read errorList.
				errorList.Add(new Error(String.Format(PrirenorObjectsErrorMessages.ApplicationEntityDepAppName_ApplicationEntityError, businessEntity.Id, businessEntity.Name)));
				return null;
			}

			// If several entities share the name, only the first one the query returns is used.
			CApplicationEntityDepAppNameVO valueObject = new CApplicationEntityDepAppNameVO(application[0]);
			// The value object is passed through the wrapper together with the business entity and
			// persistence manager, and the wrapper's ValueObject is what the caller receives.
			CApplicationEntityDepAppNameVOWrapper wrapper = new CApplicationEntityDepAppNameVOWrapper(businessEntity, valueObject, persistenceManager);
			return wrapper.ValueObject;
		}

		/// <summary>
		/// Serialize
		/// </summary>
		/// <param name="valueObject">Value Object.</param>
		public string Serialize( CApplicationEntityDepAppNameVO valueObject )
		{
			// Expects a value object whose related entity is set. The name written here is what
			// Deserialize later matches against entName.
			return valueObject.EntityRelated.Name;
		}

		#endregion
	}
}

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CApplicationEntityDep.VOs
{
    using System;
	using PrireNor.PL.PersistenceEngine;
	using PrireNor.PL.PersistenceEngine.Attributes;
	using PrireNor.PL.Entities.Validations;
	using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CApplicationEntityDep.ManagerVO;
	using PrireNor.PL.Entities.PrireNorObjects.Entities;
   
    
	/// <summary>
	/// VO CApplicationEntityDepAppName
	/// </summary>
	public class CApplicationEntityDepAppNameVO : Interfaces.IValueObject
	{
		#region Constructors

		/// <summary>
		/// CApplicationEntityDepAppNameVO for CApplicationEntityDepAppName
		/// </summary>
		public CApplicationEntityDepAppNameVO(Entity entityRelated)
		{
			// The entity is stored as given; a null argument is not rejected here.
			this._entityRelated = entityRelated;
		}

		#endregion

		#region RelatedVoProperties

		/// <summary>
		/// Variables for EntityRelated
		/// </summary>
		private Entity _entityRelated;

		/// <summary>
		/// Gets or Sets EntityRelated
		/// </summary>
		[ReferencingMethod(ReferencingMethodType.ById)]
		[ReferenceRelationUsed(false)]
		public Entity EntityRelated
		{
			get { return this._entityRelated; }
			set { this._entityRelated = value; }
		}

		#endregion
	}
}

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CApplicationEntityDep.VOs
{
	using System;
	using System.Collections.Generic;
	using PrireNor.PL.PersistenceEngine;
	using PrireNor.PL.PersistenceEngine.Attributes;
	using PrireNor.PL.Entities.Validations;
	using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CApplicationEntityDep.ManagerVO;
	using PrireNor.PL.Entities.Validations.Advise;
	using PrireNor.PL.Entities.PrireNorObjects.Entities;

	/// <summary>
	/// CApplicationEntityDepAppName
	/// </summary>
	public class CApplicationEntityDepAppNameVOWrapper : Interfaces.ValueObjectWrapper<Application, CApplicationEntityDepAppNameVO, CApplicationEntityDepAppNameManagerVO, String>
	{
		/// <summary>
		/// CApplicationEntityDepAppNameVOWrapper
		/// </summary>
		public CApplicationEntityDepAppNameVOWrapper(Application bussinessEntity, String serializeFormat, IPersistenceManager persistenceManager) : base (bussinessEntity, serializeFormat, persistenceManager)
		{
		}

		/// <summary>
		/// CApplicationEntityDepAppNameVOWrapper
		/// </summary>
		public CApplicationEntityDepAppNameVOWrapper(Application bussinessEntity, CApplicationEntityDepAppNameVO valueObject, IPersistenceManager persistenceManager) : base (bussinessEntity, valueObject, persistenceManager)
		{
		}
	}
}
