/*
 * Converts a boolean-expression rule between its stored XML text and a tree of XmlElementVO nodes.
 * Deserialize parses the string and walks the child nodes recursively, turning each attribute into
 * a typed value: an xPath item, a loaded function rule, a related entity, a system entity item, or
 * plain text. Serialize walks the tree the other way and writes each typed attribute back as its
 * text or its Id. Deserialize stores the rule, persistence manager and error list in fields that
 * the helper methods read, so it must run before them. Lookups that find nothing add errors to the
 * list and parsing goes on.
 */
using System;
using System.Linq;
using System.Xml;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.SystemEntities;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.VOs;
using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.Entities.PrireNorObjects.Globalization;
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.VOs;
using PrireNor.PL.Entities.Commons.XPaths.XPathSimpleWithScopes.VOs;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Constant;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.Commons.XPaths.XPathSimple.VOs;
using Location = PrireNor.PL.Entities.PrireNorObjects.Organizations.Location;
using TimeZone = PrireNor.PL.Entities.PrireNorObjects.Organizations.TimeZone;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.ManagerVOs
{
	public class BooleanExpressionManagerVO : IValueObjectManager<Rule, XmlElementVO, string>
	{
		/// <summary>
		/// These three fields are set only when Deserialize accepts a BooleanExpression rule, and
		/// the helpers reached from FillXmlElementVO read them, so each call overwrites what an
		/// earlier call left.
		/// </summary>
		private IPersistenceManager _persistenceManager;
		private Rule _rule;
		private AdviseDictionary _errorList;
		/// <summary>
		/// Set on every Deserialize call, even for rules of another type; its name carries the rule
		/// id, and it is passed to the xPath wrappers and to parse errors.
		/// </summary>
		private Information info;

		public XmlElementVO Deserialize(Rule businessEntity, string valueLob, IPersistenceManager persistenceManager, AdviseDictionary errorList)
		{
			info = new Information();
			info.Name = string.Format(PrirenorObjectsErrorMessages.BooleanExpressionInfo, businessEntity.Id);

			// Rules of any other type yield null and add no error.
			if (businessEntity.Type.Type == RuleTypeDefinition.BooleanExpression)
			{
				_rule = businessEntity;
				_persistenceManager = persistenceManager;
				_errorList = errorList;
					
				var element = new XmlElementVO();
				var xml = new XmlDocument();

				try
				{
					xml.LoadXml(valueLob);
				}
				catch (XmlException e)
				{
					// Malformed XML is reported once in the error list with the parser's message,
					// and the method returns null instead of throwing.
					var error = new Error(info);
					error.Name = string.Format(PrirenorObjectsErrorMessages.BooleanExpressionParsingError, businessEntity.Name, e.Message);
					_errorList.Add(error);
					return null;
				}
				// The root keeps only its name, because FillXmlElementVO adds attributes only to
				// descendants; Serialize writes the root the same way, with no attributes.
				element.Name = xml.FirstChild.Name;
				FillXmlElementVO(xml.FirstChild, element);
				return element;
			}
			return null;
		}

		public string Serialize(XmlElementVO valueObject)
		{
			// A null tree serializes to an empty string.
			if (valueObject != null)
			{
				var doc = new XmlDocument();
				var root = doc.CreateElement(valueObject.Name);
				doc.AppendChild(root);

				FillXml(doc, doc.FirstChild, valueObject);
				return doc.OuterXml;
			}
			return string.Empty;
		}

		private void FillXml(XmlDocument xml, XmlNode xmlNode, XmlElementVO valueObject)
		{
			// Depth first: each child element is appended, given its attributes, then filled with
			// its own children, so the order of children is kept.
			foreach (var childNode in valueObject.ChildNodes)
			{
				var newElement = xml.CreateElement(childNode.Name);
				xmlNode.AppendChild(newElement);

				FillXmlAttributes(xml, newElement, childNode);
				FillXml(xml, newElement, childNode);
			}			
		}

		private void FillXmlAttributes(XmlDocument xml, XmlNode xmlNode, XmlElementVO valueObject)
		{
			foreach (XmlAttributeVO xmlAttributeVO in valueObject.Attributes)
			{
				var attribute = xml.CreateAttribute(xmlAttributeVO.Name);

				// The specific attribute types are tested before the plain fallback. An xPath
				// value is written back as the text of its item. System entity, related entity and
				// function attributes are written as the Id of the object they hold, so a loaded
				// function rule becomes its id again.
				if (xmlAttributeVO is XmlAttributeXPathValueVO)
				{					
					attribute.Value = ((XmlAttributeXPathValueVO)xmlAttributeVO).AttributeValue.Value;
				}
				else if (xmlAttributeVO is XmlAttributeSystemEntityVO)
				{
					var xmlAttributeSystemEntity = (XmlAttributeSystemEntityVO) xmlAttributeVO;
					attribute.Value = xmlAttributeSystemEntity.AttributeValue.Id.ToString();
				}
				else if (xmlAttributeVO is XmlAttributeRelatedEntityVO)
				{
					var xmlAttributeRelatedEntity = (XmlAttributeRelatedEntityVO) xmlAttributeVO;
					attribute.Value = xmlAttributeRelatedEntity.AttributeValue.Id.ToString();
				}
				else if (xmlAttributeVO is XmlAttributeFunctionVO)
				{
					var xmlAttributeFunctionVO = (XmlAttributeFunctionVO) xmlAttributeVO;
					attribute.Value = xmlAttributeFunctionVO.AttributeValue.Id.ToString();
				}
				else
				{					
					attribute.Value = xmlAttributeVO.AttributeValue;
				}

				xmlNode.Attributes.Append(attribute);
			}
		}

		private void FillXmlElementVO(XmlNode xml, XmlElementVO element)
		{
			// Every child node is visited, not only elements, so text and comment nodes also
			// become child elements with names such as #text.
			foreach (XmlNode childNode in xml.ChildNodes)
			{
				var newElement = new XmlElementVO();
				newElement.Name = childNode.Name;

				AddAttributes(newElement, childNode);

				element.AddChildNode(newElement);
				FillXmlElementVO(childNode, newElement);
			}
		}

		private void AddAttributes(XmlElementVO newElement, XmlNode childNode)
		{
			// Attributes is null for non-element nodes such as text, so those nodes get no
			// attributes.
			if (childNode.Attributes != null)
			{
				foreach (XmlAttribute xmlAttribute in childNode.Attributes)
				{
					// Each attribute falls into the first matching case: an xPath element value, a
					// function id, an idRelatedEntity, or plain text. All name checks are exact
					// and case-sensitive.
					if (childNode.Name.Equals("xPathElement") && xmlAttribute.Name.Equals("value"))
					{
						// An empty value on xPathElement adds no attribute at all, so it is
						// dropped from the tree and from any later serialized output.
						if (!string.IsNullOrEmpty(xmlAttribute.Value))
						{
							IXPathItem xPathItem = null;							
							// The xPath context comes from the rule's context entity first, and
							// otherwise from the entity found for the rule's workflow.
							if (_rule.ContextEntity != null)
							{
								xPathItem = GetXPathItem(xmlAttribute, _rule.ContextEntity);
							}
							else if (_rule.Workflow != null)
							{								
								var contextEntity = GetContextEntity(_rule.Workflow);
								xPathItem = GetXPathItem(xmlAttribute, contextEntity);
							}
							else
							{
								//No context entity and no workflow is specified. In this case
								//it does not allow an item from workflow scope
								XPathComplexWrapper xPathComplexWrapper = new XPathComplexWrapper(xmlAttribute.Value, _persistenceManager, info, (Entity)null, (Entity)null);
								xPathItem = new BooleanXPathComplex(xPathComplexWrapper);
							}
							var xPathValue = new XmlAttributeXPathValueVO(xPathItem);
							xPathValue.Name = xmlAttribute.Name;
							newElement.AddAttributes(xPathValue);
						}
					}
					else if (childNode.Name.Equals("function") && xmlAttribute.Name.Equals("id"))
					{
						// The id text is passed unchanged to Load, and the loaded rule is kept so
						// that Serialize can write its Id back.
						var function = _persistenceManager.Load<Rule>(xmlAttribute.Value);
						var xmlFunction = new XmlAttributeFunctionVO(function);
						xmlFunction.Name = xmlAttribute.Name;
						newElement.AddAttributes(xmlFunction);
					}
					else if (xmlAttribute.Name.Equals("idRelatedEntity"))
					{
						// Convert.ToInt32 throws FormatException for non-numeric text. Ids fall
						// into three ranges: 1 to 10000 take the system branch, above 10000 the
						// business entity branch, and 0 or below are kept as plain text.
						int idEntity = Convert.ToInt32(xmlAttribute.Value);

						if (idEntity > 0)
						{
							var entity = GetRelatedEntity(idEntity);
							if (idEntity <= 10000)
							{
								var xmlRelatedEntity = new XmlAttributeRelatedEntityVO(entity);
								xmlRelatedEntity.Name = xmlAttribute.Name;
								newElement.AddAttributes(xmlRelatedEntity);

								//System Entity Type
								if (entity != null && entity.ContentType == 1 && childNode.Name.Equals("element") && childNode.Attributes["value"] != null)
								{
									int valueId = Convert.ToInt32(childNode.Attributes["value"].Value);
									var systemEntity = GetSystemEntity(idEntity, valueId);
									var xmlSystemEntity = new XmlAttributeSystemEntityVO(systemEntity);
									xmlSystemEntity.Name = "value";
									// If the value attribute of this element was already added as
									// plain text earlier in the loop, it is replaced in place,
									// which keeps the attribute order. Otherwise it is appended.
									UpdateElementValueAttribute(newElement, xmlSystemEntity);
								}
							}
							else //Business Entity
							{
								var xmlRelatedEntity = new XmlAttributeRelatedEntityVO(entity);
								xmlRelatedEntity.Name = xmlAttribute.Name;
								newElement.AddAttributes(xmlRelatedEntity);
							}
						}
						else //EntityCollection
						{
							XmlAttributeVO xmlAttributeCollectionEntity = new XmlAttributeVO();
							xmlAttributeCollectionEntity.Name = xmlAttribute.Name;
							xmlAttributeCollectionEntity.AttributeValue = xmlAttribute.Value;
							newElement.AddAttributes(xmlAttributeCollectionEntity);
						}
					}
					else if (!(xmlAttribute.Name.Equals("value") && newElement.Attributes.Any(a => a is XmlAttributeSystemEntityVO)))
					{
						var xmlAttributeVO = new XmlAttributeVO();
						xmlAttributeVO.Name = xmlAttribute.Name;
						xmlAttributeVO.AttributeValue = xmlAttribute.Value;
						newElement.AddAttributes(xmlAttributeVO);
					}
				}
			}
		}

		/// <summary>
		/// Creates an instance of boolean xpath. It can be a
		/// simple xpath, xpath containing functionality scopes or just a xpath
		/// </summary>		
		private IXPathItem GetXPathItem(XmlAttribute xmlAttribute, Entity contextEntity)
		{			
			// Any bracket or parenthesis marks a complex xPath, which receives the context entity
			// for both of its entity arguments. Otherwise a rule with a workflow gets the scoped
			// form, and all other rules get the simple one. Example: a/b[c] is complex, while a/b
			// is scoped when the rule has a workflow.
			if (xmlAttribute.Value.Contains("[") || xmlAttribute.Value.Contains("("))
			{
				var complexXPathWrapper = new XPathComplexWrapper(xmlAttribute.Value, _persistenceManager, info, contextEntity, contextEntity);
				return new BooleanXPathComplex(complexXPathWrapper);
			}
			else if(_rule.Workflow != null)
			{
				var xPathWithScopes = new XPathSimpleWithScopesWrapper(contextEntity, _rule.Workflow, xmlAttribute.Value, _persistenceManager, info);
				return new BooleanXPathSimpleWithScope(xPathWithScopes);
			}
            else
			{
				var xPathWrapper = new SimpleXpathWrapper(xmlAttribute.Value, _persistenceManager, info, contextEntity);
				return new BooleanXPathSimple(xPathWrapper);
			}
		}

		/// <summary>
		/// Replaces the first attribute named "value". If there is none, the new attribute is
		/// appended.
		/// </summary>
		private void UpdateElementValueAttribute(XmlElementVO newElement, XmlAttributeSystemEntityVO newSystemAttribute)
		{
			// i counts the attributes before the first one named value; when none matches, it ends
			// equal to Count. Example: [idRelatedEntity, value] gives i = 1, so index 1 is
			// replaced.
			int i = 0;
			foreach (var attribute in newElement.Attributes)
			{
				if(attribute.Name.Equals("value"))
				{
					break;
				}
				i++;
			}
			if (i < newElement.Attributes.Count)
				newElement.Attributes[i] = newSystemAttribute;
			else
				newElement.AddAttributes(newSystemAttribute);
		}

		private IPrireNorSystemEntityInstance GetSystemEntity(int idSystemEntity, int value)
		{
			// idSystemEntity is matched against the SystemEntityType values, and value is the id
			// of the instance to load. When a load finds nothing, an error is added and the item
			// is still built around the null result. Ids with no matching case return null.
			switch (idSystemEntity)
			{
				case (int)SystemEntityType.User:
					var user = _persistenceManager.Load<User>(value, false);
					if (user == null)
					{
						_errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.SystemEntityHelper_WfUserNotFoundError, idSystemEntity)));
					}
					return new WfUserItem(user);

				case (int)SystemEntityType.Location:
					var location = _persistenceManager.Load<Location>(value, false);										
					if (location == null)
					{
						_errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.SystemEntityHelper_LocationNotFoundError, idSystemEntity)));
					}
					return new LocationItem(location);

				case (int)SystemEntityType.Area:
					var area = _persistenceManager.Load<Area>(value, false);					
					if (area == null)
					{
						_errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.SystemEntityHelper_AreaNotFoundError, idSystemEntity)));
					}
					return new AreaItem(area);

				case (int)SystemEntityType.Role:
					var role = _persistenceManager.Load<Role>(value, false);					
					if (role == null)
					{
						_errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.SystemEntityHelper_RoleNotFoundError, idSystemEntity)));
					}
					return new RolItem(role);

				case (int)SystemEntityType.Skill:
					var skill = _persistenceManager.Load<Skill>(value, false);
					if (skill == null)
					{
						_errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.SystemEntityHelper_SkillNotFoundError, idSystemEntity)));
					}
					return new SkillItem(skill);

				case (int)SystemEntityType.OrgPosition:
					var orgPosition = _persistenceManager.Load<OrganizationPosition>(value, false);
					if (orgPosition == null)
					{
						_errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.SystemEntityHelper_OrgPositionNotFoundError, idSystemEntity)));
					}
					return new OrgPositionItem(orgPosition);

				case (int)SystemEntityType.WorkingTimeSchema:
					var timeSchema = _persistenceManager.Load<WorkingTimeSchema>(value, false);
					if (timeSchema == null)
					{
						_errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.SystemEntityHelper_WorkingTimeSchemaNotFoundError, idSystemEntity)));
					}
					return new WorkingTimeSchemaItem(timeSchema);

				case (int)SystemEntityType.WorkListProcessType:
					// This case throws instead of returning, which ends the whole Deserialize
					// call.
					throw new Exception("WorkListProcessType was deprecated and not longer exists");

				case (int)SystemEntityType.Organization:
					var organization = _persistenceManager.Load<Organization>(value, false);
					if (organization == null)
					{
						_errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.SystemEntityHelper_OrganizationNotFoundError, idSystemEntity)));
					}
					return new OrgItem(organization);

				case (int)SystemEntityType.BaTimeZone:
					var timeZone = _persistenceManager.Load<TimeZone>(value, false);					
					if (timeZone == null)
                    {
						_errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.SystemEntityHelper_TimeZoneNotFoundError, idSystemEntity)));
					}
					return new BaTimeZoneItem(timeZone);

				case (int)SystemEntityType.Language:
					var localizationLanguage = _persistenceManager.Load<LocalizationLanguage>(value, false);					
					if (localizationLanguage == null)
					{
						_errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.SystemEntityHelper_LanguageNotFoundError, idSystemEntity)));
					}
					return new LanguageItem(localizationLanguage);
				default:
					return null;
			}
		}

		private Entity GetContextEntity(Workflow workflow)
		{
			// The entity is looked up by the application name, reached through the rule's workflow
			// class and category.
			var strEntityName = _rule.Workflow.WorkflowClass.Category.Application.Name;
			// A null name becomes empty, and single quotes are doubled so that the name stays
			// inside the quoted filter; the first row the query returns is used.
			var escapedEntityName = (strEntityName ?? string.Empty).Replace("'", "''");
			return _persistenceManager.Query<Entity>(string.Format("entName = '{0}'", escapedEntityName))[0];			
		}

		private Entity GetRelatedEntity(int idRelatedEntity)
		{
			// A missing entity records an error and returns null. AddAttributes still wraps the
			// null, but skips the system entity step for it.
			var relatedEntity = _persistenceManager.Load<Entity>(idRelatedEntity, false);			
			if (relatedEntity == null)
			{
				_errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.BooleanExpresion_RelatedEntityNotFound, idRelatedEntity)));
			}

			return relatedEntity;
		}
	}
}
