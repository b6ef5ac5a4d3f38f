/*
 * Parses precondition XML text into a list of condition items and reports the root element name
 * and the integer operator of the conditions element. LoadRule takes the document's first child as
 * the root and the root's first child as the conditions element. Each child of that element
 * becomes an item, built by ConditionFactory from its conditionType attribute and filled by
 * position through AbstractUtil. For normal conditions whose second argument points at a metadata
 * entity with an id from 1 to 9999, the stored value is replaced by a SystemEntityInstance loaded
 * through the persistence manager. Lookup failures are added to the error list given at
 * construction instead of being thrown.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;

using PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPreconditionDep.PreconditionItem.Interfaces;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem.SystemEntities;
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
using PrireNor.PL.Entities.PrireNorObjects.Globalization;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem;
using PrireNor.PL.Entities.Util.Rules;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;
using TimeZone = PrireNor.PL.Entities.PrireNorObjects.Organizations.TimeZone;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPreconditionDep.PreconditionItem
{
	/// <summary>
	/// Only the parser itself is serializable. Both fields are marked NonSerialized, so they are
	/// null in a deserialized copy.
	/// </summary>
	[Serializable]
	public class PreconditionCodeParser
	{
		#region variables

		/// <summary>
		/// Per instance; the loader methods use the persistence manager and error list passed to
		/// this instance's constructor.
		/// </summary>
		[NonSerialized]
		private IPersistenceManager _persistenceManager;
		/// <summary>
		/// The error list is the caller's own dictionary, so advises added here are visible to
		/// whoever passed it in, such as the manager checking its count.
		/// </summary>
		[NonSerialized]
		private AdviseDictionary _errorList;

		#endregion
		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="persistenceManager">persistence manager</param>
		/// <param name="errorList">error list</param>
		public PreconditionCodeParser(IPersistenceManager persistenceManager, AdviseDictionary errorList)
		{
			// save the persistence manager and the error list.
			_persistenceManager = persistenceManager;
			_errorList = errorList;
		}

		#endregion
		#region Methods

		/// <summary>
		/// Load Rule
		/// </summary>
		/// <param name="code"></param>
		/// <param name="rootElement"></param>
		/// <param name="conditionsOperator"></param>
		public List<IConditionItem> LoadRule(string code, out string rootElement, out int conditionsOperator)
		{
			XmlDocument xmlDoc = new XmlDocument();
			// A null resolver stops the document from fetching external resources, such as a DTD,
			// while loading.
			xmlDoc.XmlResolver = null;
			TextReader txtReader = new StringReader(code);
			// Malformed text makes Load throw an exception, which leaves LoadRule without being
			// converted into an advise.
			xmlDoc.Load(txtReader);

			//Root element
			XmlNode conditions = xmlDoc.ChildNodes[0];
			// The text must begin with the root element, because ChildNodes[0] is taken as the
			// root and a leading XML declaration or comment would be read as the root instead.
			rootElement = conditions.Name;

			// The conditions element is expected as the root's first child, matching the layout
			// that BuildXmlCode writes.
			XmlNode conditionsNode = conditions.ChildNodes[0];

			conditionsOperator = LoadConditionsOperator(conditionsNode);
			List<IConditionItem> conditionsVO = LoadConditions(conditionsNode);

			return conditionsVO;
		}

		/// <summary>
		/// Load Conditions Operator
		/// </summary>
		/// <param name="conditionsNode"></param>
		/// <returns></returns>
		private int LoadConditionsOperator(XmlNode conditionsNode)
		{
			// A missing operator attribute throws NullReferenceException, and non-numeric text
			// throws FormatException. For operator="1" the result is 1.
			return Convert.ToInt32(conditionsNode.Attributes["operator"].Value);
		}

		/// <summary>
		/// Load Conditions
		/// </summary>
		/// <param name="conditionsNode"></param>
		private List<IConditionItem> LoadConditions(XmlNode conditionsNode)
		{
			List<IConditionItem> conditionsCollection = new List<IConditionItem>();
			IConditionItem condition;

			// Every child node becomes an item in document order, so the list order matches the
			// XML and is kept when the XML is written back.
			foreach (XmlNode conditionNode in conditionsNode.ChildNodes)
			{
				condition = LoadCondition(conditionNode);
				conditionsCollection.Add(condition);
			}

			return conditionsCollection;
		}

		/// <summary>
		/// Load Condition
		/// </summary>
		/// <param name="conditionNode"></param>
		private IConditionItem LoadCondition(XmlNode conditionNode)
		{
			//Get condition type value
			EConditionType conditionTypeValue = GetConditionType(conditionNode);

			// The factory returns an empty item of the matching class, which the switch then
			// fills. A type value other than Normal or OneParameter gets the factory's default
			// normal item, which is returned unfilled.
			IConditionItem condition = ConditionFactory.createCondition(conditionTypeValue);
			switch (conditionTypeValue)
			{
				case EConditionType.Normal:
					// The cast holds because the factory returns a NormalConditionItem for this
					// type.
					condition = LoadNormalCondition((NormalConditionItem)condition, conditionNode);
					break;
				case EConditionType.OneParameter:
					condition = LoadOneParameterCondition((OneParameterConditionItem)condition, conditionNode);
					break;
			}

			return condition;
		}

		/// <summary>
		/// Loads the data for a precondition of type NormalCondition
		/// </summary>
		/// <param name="conditionVO">PreconditionItem where data will be stored</param>
		/// <param name="conditionNode">xml node where the data is</param>
		private IConditionItem LoadNormalCondition(NormalConditionItem conditionVO, XmlNode conditionNode)
		{
			//Load Argument1
			conditionVO.Argument1 = AbstractUtil.LoadArgument(conditionNode.ChildNodes[0], _persistenceManager, _errorList);
			//Load Operator
			conditionVO.Operator = AbstractUtil.LoadOperator(conditionNode.ChildNodes[1]);
			//Load Argument2
			conditionVO.Argument2 = AbstractUtil.LoadArgument(conditionNode.ChildNodes[2], _persistenceManager, _errorList);

			//Checks if a value is in identifiers range
			if (conditionVO.Argument2.RelatedEntity != null)
			{
				// Only a second argument bound to an entity is considered, and that entity's Id
				// decides whether the value is treated as an identifier to resolve.
				int idEntity = conditionVO.Argument2.RelatedEntity.Id;

				// The value is resolved only for metadata entities with ids from 1 to 9999. A
				// metadata entity with id 42 qualifies, while id 0 or 10000 leaves the argument's
				// value as loaded.
				if ((idEntity > 0) && (idEntity < 10000) && (conditionVO.Argument2.RelatedEntity.ContentType == (int)EntityContentType.Metadata))
				{
					// The stored value must convert to an integer, otherwise Convert throws. The
					// integer is then passed on as a string key for the lookup.
					int Id_ = Convert.ToInt32(conditionVO.Argument2.Value.Value);
					IPrireNorSystemEntityInstance systemEntity = ReturnCorrespondentSystemEntity(conditionVO.Argument2.RelatedEntity, _persistenceManager, Id_.ToString(), _errorList);
					ICustomValue customValue = null;
					// The instance is built even when the lookup returned null after adding an
					// error, so the argument keeps the numeric id alongside a null system entity.
					customValue = new SystemEntityInstance(Id_, systemEntity);
					conditionVO.Argument2.Value = customValue;
				}
			}

			// The same item passed in is returned, now filled, so LoadCondition's reassignment
			// does not change which object is stored.
			return conditionVO;
		}

		/// <summary>
		/// Loads the data for a precondition of type OneParameter
		/// </summary>
		/// <param name="conditionVO">PreconditionItem where data will be stored</param>
		/// <param name="conditionNode">xml node where the data is</param>
		private IConditionItem LoadOneParameterCondition(OneParameterConditionItem conditionVO, XmlNode conditionNode)
		{
			//Load Argument1
			conditionVO.Argument1 = AbstractUtil.LoadArgument(conditionNode.ChildNodes[0], _persistenceManager, _errorList);
			//Load Operator
			conditionVO.Operator = AbstractUtil.LoadOperator(conditionNode.ChildNodes[1]);
			// Only the first two child nodes are read, the argument and then the operator; any
			// further children are ignored.
			return conditionVO;
		}

		/// <summary>
		/// Gets the conditon type of a conditionNode
		/// </summary>
		/// <param name="conditionNode">The condition node</param>
		/// <returns>The condition type value</returns>
		private EConditionType GetConditionType(XmlNode conditionNode)
		{
			// A condition element without a conditionType attribute is treated as normal.
			XmlAttribute conditionType = conditionNode.Attributes["conditionType"];

			if (conditionType == null)
			{
				return EConditionType.Normal;
			}

			// The attribute text is cast to the enum without a range check. An undefined number
			// therefore reaches the factory and yields an unfilled normal item.
			return (EConditionType)Convert.ToInt32(conditionType.Value);
		}

		/// <summary>
		/// Retrieves an system entity instance for a given id.
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="persistenceManager"></param>
		/// <param name="valueLob"></param>
		/// <param name="errorList"></param>
        /// <returns></returns>
		private static IPrireNorSystemEntityInstance ReturnCorrespondentSystemEntity(Entity entity, IPersistenceManager persistenceManager, string valueLob, AdviseDictionary errorList)
		{
			// A non-metadata entity gets an error naming its source and the id, and a null result.
			if (entity.ContentType != (int)EntityContentType.Metadata)
			{
				errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.PreconditionDep_EntityNotMetadata, entity.Source, valueLob)));
				return null;
			}

			// The entity's Source string picks the entity class to load and the system entity item
			// to wrap it in. Each case formats its own not-found message with the id.
			switch (entity.Source)
			{
				case "AREA":
					return GetSystemEntity<Area, AreaItem>(persistenceManager, valueLob, errorList, string.Format(PrirenorObjectsErrorMessages.PreconditionDep_PreconditionItem_AreaNotFoundError, valueLob));
				case "LOCATION":
					return GetSystemEntity<Location, LocationItem>(persistenceManager, valueLob, errorList, string.Format(PrirenorObjectsErrorMessages.PreconditionDep_PreconditionItem_LocationNotFoundError, valueLob));
				case "ORGPOSITION":
					return GetSystemEntity<OrganizationPosition, OrgPositionItem>(persistenceManager, valueLob, errorList, string.Format(PrirenorObjectsErrorMessages.PreconditionDep_PreconditionItem_OrgPositionNotFoundError, valueLob));
				case "ROLE":
					return GetSystemEntity<Role, RolItem>(persistenceManager, valueLob, errorList, string.Format(PrirenorObjectsErrorMessages.PreconditionDep_PreconditionItem_RoleNotFoundError, valueLob));
				case "WFUSER":
					return GetSystemEntity<User, WfUserItem>(persistenceManager, valueLob, errorList, string.Format(PrirenorObjectsErrorMessages.PreconditionDep_PreconditionItem_WfUserNotFoundError, valueLob));
				case "BATIMEZONE":
					return GetSystemEntity<TimeZone, BaTimeZoneItem>(persistenceManager, valueLob, errorList, string.Format(PrirenorObjectsErrorMessages.PreconditionDep_PreconditionItem_TimeZoneNotFoundError, valueLob));
				case "LGLANGUAGE":
					return GetSystemEntity<LocalizationLanguage, LanguageItem>(persistenceManager, valueLob, errorList, string.Format(PrirenorObjectsErrorMessages.PreconditionDep_PreconditionItem_LanguageNotFoundError, valueLob));
				case "ORG":
					return GetSystemEntity<Organization, OrgItem>(persistenceManager, valueLob, errorList, string.Format(PrirenorObjectsErrorMessages.PreconditionDep_PreconditionItem_OrganizationNotFoundError, valueLob));
				case "WORKINGTIMESCHEMA":
					return GetSystemEntity<WorkingTimeSchema, WorkingTimeSchemaItem>(persistenceManager, valueLob, errorList, string.Format(PrirenorObjectsErrorMessages.PreconditionDep_PreconditionItem_WorkingTimeSchemaNotFoundError, valueLob));
				case "SKILL":
					return GetSystemEntity<Skill, SkillItem>(persistenceManager, valueLob, errorList, string.Format(PrirenorObjectsErrorMessages.PreconditionDep_PreconditionItem_SkillNotFoundError, valueLob));
				// An unlisted source adds an error naming the source and the id, and returns null.
				default:
					{
						IPrireNorSystemEntityInstance _systemEntity = null;
						errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.PreconditionDep_PreconditionItem_ClassTypeNotImplementedError, entity.Source, valueLob)));
						return _systemEntity;
					}
			}
		}

		/// <summary>
		/// Retrieve the system entity instance
		/// </summary>
		private static IPrireNorSystemEntityInstance GetSystemEntity<TEntityType, TSystemEntity>(IPersistenceManager persistenceManager, string valueLob, AdviseDictionary errorList, string typeOfError) where TEntityType : class
		{
			IPrireNorSystemEntityInstance _systemEntity;
			// The entity is requested by its id string. A null result counts as not found and adds
			// the prepared message as an Error.
			TEntityType _entity = persistenceManager.Load<TEntityType>(valueLob, false);

			if (_entity == null)
			{
				errorList.Add(new Error(typeOfError));
				_systemEntity = null;
			}
			else
			{
				// The item is created by reflection with the loaded entity as its single
				// constructor argument. Each TSystemEntity must therefore have a public
				// constructor that accepts that entity and must implement
				// IPrireNorSystemEntityInstance, or this throws at run time.
				_systemEntity = (IPrireNorSystemEntityInstance)System.Activator.CreateInstance(typeof(TSystemEntity), _entity);
			}

			return _systemEntity;
		}

		/// <summary>
		/// SetError2
		/// </summary>
		/// <param name="strError"></param>
		private void SetError2(string strError)
		{
			// Wraps the message in an Error advise and adds it to the list supplied at
			// construction.
			IAdvise advise = new Error();
			advise.Name = strError;
			_errorList.Add(advise);
		}

		#endregion
	}
}
