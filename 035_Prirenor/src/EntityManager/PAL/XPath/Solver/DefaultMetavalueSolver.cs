/*
 * Answers metadata questions about whatever element a dotted path reaches from a starting context:
 * display name, data type, help text, related entity, ids, guids and default value. Most public
 * getters call getXpathObject, which normalises the context into a starting object and walks the
 * path one token at a time through entity attributes, facts or process-scope attributes. The walk
 * ends on a CAttribute, CFact, ScopeAttribute, CEntity or null. Each getter then branches on that
 * type, often asking the resource catalog service for localized text with the element's own value
 * as fallback. The fields are readonly, so the walk is repeated on every call.
 */
using PrireNor.ContextManager;
using PrireNor.EntityManager.Entities;
using PrireNor.PAL.BeanUtils;
using Prirenor.UtilCommon;
using System;
using System.Collections.Generic;

namespace PrireNor.EntityManager.PAL.XPath.Solver
{
	/// <summary>
	/// Resolves the element once per getter call and reads one piece of metadata from it, depending
	/// on which element type the path ended on.
	/// </summary>
	internal class DefaultMetavalueSolver : IMetavalueSolver
	{
		/// <summary>
		/// Starting point of the walk: a possibly quoted guid string, a BaseEntity, an AdminScope,
		/// or a scope or entity object used as it is.
		/// </summary>
		private readonly object _context;

		/// <summary>
		/// Dotted path walked token by token; any bracketed suffix on a token is dropped before
		/// lookup.
		/// </summary>
		private readonly string _xpath;

		private readonly string _localizableString;

		public DefaultMetavalueSolver(object context, string xpath, string localizableString)
		{
			this._context = context;
			this._xpath = xpath;
			this._localizableString = localizableString;
		}

		/// <summary>
		/// Attributes are looked up by GuidAttrib, facts by the guid found from their id, and scope
		/// attributes by their item definition guid; an entity gives its DisplayAttrib with no
		/// catalog lookup.
		/// </summary>
		public string GetDisplayName()
		{
			object xpathObject = this.getXpathObject();
			string text = "";
			CAttribute cAttribute = xpathObject as CAttribute;
			if (cAttribute != null)
			{
				int id = cAttribute.Id;
				text = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(cAttribute.GuidAttrib, "DisplayName", cAttribute.DisplayName);
			}
			else
			{
				CFact cFact = xpathObject as CFact;
				if (cFact != null)
				{
					int id2 = cFact.Id;
					Guid factGuidFromId = CEntityManager.GetFactGuidFromId(id2);
					text = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(factGuidFromId, "DisplayName", cFact.DisplayName);
				}
				else
				{
					ScopeAttribute scopeAttribute = xpathObject as ScopeAttribute;
					if (scopeAttribute != null)
					{
						// The fallback text is the item definition's DisplayName, or the scope
						// attribute's name when that is null.
						text = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(scopeAttribute.getItemDefinition().GetGuid(), "DisplayName", scopeAttribute.getItemDefinition().DisplayName ?? scopeAttribute.getName());
					}
					else
					{
						CEntity cEntity = xpathObject as CEntity;
						if (cEntity == null)
						{
							// A path that matched nothing gives null here, so it also lands in
							// this throw.
							throw new Exception("Illegal path");
						}
						text = cEntity.DisplayAttrib;
					}
				}
			}
			return text;
		}

		/// <summary>
		/// The three name checks run before any walk, so a path such as "doc.FileName" returns 15
		/// without being resolved; a matching last token hides the real attribute type.
		/// </summary>
		public int GetDataType()
		{
			if (this._xpath.Equals("filename", StringComparison.OrdinalIgnoreCase) || this._xpath.EndsWith(".filename", StringComparison.OrdinalIgnoreCase))
			{
				return 15;
			}
			if (this._xpath.Equals("data", StringComparison.OrdinalIgnoreCase) || this._xpath.EndsWith(".data", StringComparison.OrdinalIgnoreCase))
			{
				return 17;
			}
			if (this._xpath.Equals("associatedUser", StringComparison.OrdinalIgnoreCase) || this._xpath.EndsWith(".associatedUser", StringComparison.OrdinalIgnoreCase))
			{
				return 2;
			}
			object xpathObject = this.getXpathObject();
			CAttribute cAttribute = xpathObject as CAttribute;
			if (cAttribute != null)
			{
				// The attribute's Type is converted to int and returned as is.
				return Convert.ToInt32(cAttribute.Type);
			}
			if (xpathObject is CFact)
			{
				return -1;
			}
			ScopeAttribute scopeAttribute = xpathObject as ScopeAttribute;
			if (scopeAttribute != null)
			{
				return Convert.ToInt32(scopeAttribute.getDataType());
			}
			// Unlike GetDisplayName, a path ending on an entity throws here.
			throw new Exception("Illegal path");
		}

		/// <summary>
		/// Only attributes can yield text; entities, facts and scope attributes give an empty
		/// string, and a null element throws.
		/// </summary>
		public string GetHelpText()
		{
			object xpathObject = this.getXpathObject();
			string text = "";
			CAttribute cAttribute = xpathObject as CAttribute;
			if (xpathObject is CEntity)
			{
				text = "";
			}
			else if (cAttribute != null)
			{
				// Attributes with Id below 10000 keep the empty string; for example Id 9999
				// returns "" with no catalog call.
				if (cAttribute.Id >= 10000)
				{
					text = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(cAttribute.GuidAttrib, "HelpText", cAttribute.HelpText);
				}
			}
			else if (xpathObject is CFact)
			{
				text = "";
			}
			else
			{
				if (!(xpathObject is ScopeAttribute))
				{
					throw new Exception("Illegal path");
				}
				text = "";
			}
			return text;
		}

		/// <summary>
		/// An entity result names itself; attributes and scope attributes throw when they have no
		/// related entity, while facts always read RightEntity.
		/// </summary>
		public object GetRelatedEntityName()
		{
			object xpathObject = this.getXpathObject();
			string text = "";
			CEntity cEntity = xpathObject as CEntity;
			if (cEntity != null)
			{
				text = cEntity.Name;
				return text;
			}
			CAttribute cAttribute = xpathObject as CAttribute;
			if (cAttribute != null)
			{
				CEntity relatedEntity = cAttribute.RelatedEntity;
				if (relatedEntity == null)
				{
					throw new Exception("The path does not contain a relatedEntity");
				}
				text = relatedEntity.Name;
			}
			else
			{
				CFact cFact = xpathObject as CFact;
				if (cFact != null)
				{
					text = cFact.RightEntity.Name;
				}
				else
				{
					ScopeAttribute scopeAttribute = xpathObject as ScopeAttribute;
					if (scopeAttribute == null)
					{
						throw new Exception("Illegal path");
					}
					string entityName = scopeAttribute.getEntityName();
					if (entityName == null)
					{
						throw new Exception("The path does not contain a relatedEntity");
					}
					text = entityName;
				}
			}
			return text;
		}

		/// <summary>
		/// Same branching as GetRelatedEntityName, but it returns DisplayAttrib and resolves a
		/// scope attribute's entity by name through CEntityManager.
		/// </summary>
		public object GetRelatedEntityDisplayName()
		{
			object xpathObject = this.getXpathObject();
			string text = "";
			CEntity cEntity = xpathObject as CEntity;
			if (cEntity != null)
			{
				text = cEntity.DisplayAttrib;
				return text;
			}
			CAttribute cAttribute = xpathObject as CAttribute;
			if (cAttribute != null)
			{
				text = cAttribute.RelatedEntity.DisplayAttrib;
			}
			else
			{
				CFact cFact = xpathObject as CFact;
				if (cFact != null)
				{
					text = cFact.RightEntity.DisplayAttrib;
				}
				else
				{
					ScopeAttribute scopeAttribute = xpathObject as ScopeAttribute;
					if (scopeAttribute != null)
					{
						string entityName = scopeAttribute.getEntityName();
						text = CEntityManager.GetEntity(entityName).DisplayAttrib;
					}
					else
					{
						CEntity cEntity2 = xpathObject as CEntity;
						if (cEntity2 == null)
						{
							throw new Exception("Illegal path");
						}
						text = cEntity2.DisplayAttrib;
					}
				}
			}
			return text;
		}

		/// <summary>
		/// Returns a boxed int: the attribute Id, or -1 when the path ends on anything other than
		/// an attribute.
		/// </summary>
		public object GetIdAttribute()
		{
			int num = -1;
			CAttribute cAttribute = this.getXpathObject() as CAttribute;
			if (cAttribute != null)
			{
				num = cAttribute.Id;
			}
			return num;
		}

		/// <summary>
		/// Returns 0 for any element that is not an attribute.
		/// </summary>
		public object GetAttributeMaxLength()
		{
			int num = 0;
			CAttribute cAttribute = this.getXpathObject() as CAttribute;
			if (cAttribute != null)
			{
				num = cAttribute.MaxLength;
			}
			return num;
		}

		/// <summary>
		/// A missing IdContentType is passed to the content manager as 0 through GetValueOrDefault;
		/// non-attributes give false.
		/// </summary>
		public bool GetAttributeIsAsync()
		{
			CAttribute cAttribute = this.getXpathObject() as CAttribute;
			if (cAttribute != null)
			{
				return Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.ContentManager.IContentManagerFacade>.Service.GetIsAsyncParamByAttribute(cAttribute.IdContentType.GetValueOrDefault());
			}
			return false;
		}

		/// <summary>
		/// Returns the related entity id as a string, for example "42", not as an int; an entity
		/// result gives its own id.
		/// </summary>
		public object GetRelatedEntityId()
		{
			object xpathObject = this.getXpathObject();
			string text = "";
			CAttribute cAttribute = xpathObject as CAttribute;
			if (cAttribute != null)
			{
				text = cAttribute.RelatedEntity.Id.ToString();
			}
			else
			{
				CFact cFact = xpathObject as CFact;
				if (cFact != null)
				{
					text = cFact.RightEntity.Id.ToString();
				}
				else
				{
					ScopeAttribute scopeAttribute = xpathObject as ScopeAttribute;
					if (scopeAttribute != null)
					{
						CEntity entity = CEntityManager.GetEntity(scopeAttribute.getEntityName());
						if (entity == null)
						{
							// Thrown when the scope attribute's entity name does not resolve
							// through CEntityManager.GetEntity.
							throw new Exception("The path does not contain a relatedEntity");
						}
						text = entity.Id.ToString();
					}
					else
					{
						CEntity cEntity = xpathObject as CEntity;
						if (cEntity == null)
						{
							throw new Exception("Illegal path");
						}
						text = cEntity.Id.ToString();
					}
				}
			}
			return text;
		}

		/// <summary>
		/// Only attributes and facts give a guid; any other element, including null, gives an empty
		/// string rather than null.
		/// </summary>
		public object GetGuidEntity()
		{
			object xpathObject = this.getXpathObject();
			CAttribute cAttribute = xpathObject as CAttribute;
			CFact cFact = xpathObject as CFact;
			string text = "";
			if (cAttribute != null)
			{
				text = cAttribute.RelatedEntity.GuidEnt.ToString();
			}
			else if (cFact != null)
			{
				text = cFact.RightEntity.GuidEnt.ToString();
			}
			return text;
		}

		/// <summary>
		/// Attributes give their related entity's guid, facts their own GuidFact rather than
		/// RightEntity's, and entities their GuidEnt; anything else gives null.
		/// </summary>
		public object GetReference()
		{
			string result = null;
			object xpathObject = this.getXpathObject();
			CAttribute cAttribute = xpathObject as CAttribute;
			if (cAttribute != null)
			{
				result = cAttribute.RelatedEntity.GuidEnt.ToString();
			}
			else
			{
				CFact cFact = xpathObject as CFact;
				if (cFact != null)
				{
					result = cFact.GuidFact.ToString();
				}
				else
				{
					CEntity cEntity = xpathObject as CEntity;
					if (cEntity != null)
					{
						result = cEntity.GuidEnt.ToString();
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Matches GetReference: attributes and entities both report "ENTITY" because their
		/// reference is an entity guid, facts report "FACT", and scope attributes or null give
		/// null.
		/// </summary>
		public object GetReferenceType()
		{
			string result = null;
			object xpathObject = this.getXpathObject();
			if (xpathObject is CAttribute)
			{
				result = "ENTITY";
			}
			else if (xpathObject is CFact)
			{
				result = "FACT";
			}
			else if (xpathObject is CEntity)
			{
				result = "ENTITY";
			}
			return result;
		}

		/// <summary>
		/// Resolves the element with getXpathObjectDefaultValue and returns DefaultValue only when
		/// UtilCommons.IsNull rejects it.
		/// </summary>
		public object GetAttributeDefaultValue()
		{
			object result = null;
			CAttribute cAttribute = this.getXpathObjectDefaultValue() as CAttribute;
			if (cAttribute != null && !UtilCommons.IsNull(cAttribute.DefaultValue))
			{
				result = cAttribute.DefaultValue;
			}
			return result;
		}

		/// <summary>
		/// result holds the last element reached and obj the context the next token is looked up
		/// in; a token that matches nothing leaves result at the previous element.
		/// </summary>
		private object getXpathObject()
		{
			object obj = this._context;
			PropertyTokenizer propertyTokenizer = new PropertyTokenizer(this._xpath);
			object result = null;
			string text = obj as string;
			// A string context is read as a guid: quotes are removed, and new Guid throws
			// FormatException if the text is not in guid format.
			if (text != null)
			{
				text = global::PrireNor.PAL.XPath.XPathUtil.removeQuotes(text);
				obj = CEntityManager.GetEntityForMetadata(CEntityManager.GetEntityIdFromGuid(new Guid(text)));
			}
			else
			{
				BaseEntity baseEntity = obj as BaseEntity;
				if (baseEntity != null)
				{
					obj = CEntityManager.GetEntityForMetadata(baseEntity.getIdEnt());
					// Only a BaseEntity context seeds result, so an empty path returns its
					// metadata entity; string and AdminScope contexts return null for an empty
					// path.
					result = obj;
				}
				else
				{
					AdminScope adminScope = obj as AdminScope;
					if (adminScope != null)
					{
						obj = CEntityManager.GetEntityForMetadata(adminScope.IdEntity);
					}
				}
			}
			while (propertyTokenizer.hasMoreTokens())
			{
				string text2 = propertyTokenizer.nextToken();
				// For example "items[2]" becomes "items"; the index plays no part in the lookup.
				int num = text2.IndexOf("[");
				if (num > -1)
				{
					text2 = text2.Substring(0, num);
				}
				CaseScope caseScope = obj as CaseScope;
				InitialProcessScope initialProcessScope = obj as InitialProcessScope;
				// If the token is not a scope attribute the returned dictionary is empty, and the
				// indexer throws KeyNotFoundException.
				if (caseScope != null)
				{
					Dictionary<string, object> contextScopeAttribute = this.GetContextScopeAttribute(text2, caseScope);
					result = contextScopeAttribute["currentElement"];
					obj = contextScopeAttribute["currentContext"];
				}
				else
				{
					if (initialProcessScope != null)
					{
						Dictionary<string, object> contextScopeAttribute2 = this.GetContextScopeAttribute(text2, initialProcessScope);
						// An InitialProcessScope falls back to its root entity's attributes and
						// facts when the token is not one of its scope attributes.
						if (contextScopeAttribute2.Count < 1)
						{
							obj = initialProcessScope.GetRootEntity();
							// Attributes are tried before facts, so an attribute wins when both
							// share the token's name.
							CAttribute attributeByKey = CEMUtil.GetAttributeByKey((CEntity)obj, text2);
							if (!UtilCommons.IsNull(attributeByKey))
							{
								result = attributeByKey;
								obj = attributeByKey.RelatedEntity;
							}
							else
							{
								CFactsHashTable facts = ((CEntity)obj).Facts;
								if (facts.ContainsKey(text2))
								{
									result = facts[text2];
									obj = ((CFact)result).RightEntity;
								}
							}
						}
						else
						{
							result = contextScopeAttribute2["currentElement"];
							obj = contextScopeAttribute2["currentContext"];
						}
					}
					else
					{
						// A MetadataScope is replaced by its root entity; any other object must be
						// a CEntity or the cast throws InvalidCastException.
						MetadataScope metadataScope = obj as MetadataScope;
						if (metadataScope != null)
						{
							obj = metadataScope.GetRootEntity();
						}
						CEntity cEntity = (CEntity)obj;
						// The Type read throws when obj is null, for example after an attribute
						// whose RelatedEntity is null; the "associatedUser" match here is
						// case-sensitive, unlike in GetDataType.
						if (cEntity.Type == Prirenor.Interfaces.Entities.EntityType.Files && "associatedUser".Equals(text2))
						{
							// Entity 1 becomes both the element and the context for the next
							// token.
							CEntity result2 = CEntityManager.GetEntity(1);
							result = result2;
							obj = result2;
						}
						else
						{
							CAttribute attributeByKey2 = CEMUtil.GetAttributeByKey(cEntity, text2);
							if (!UtilCommons.IsNull(attributeByKey2))
							{
								result = attributeByKey2;
								obj = attributeByKey2.RelatedEntity;
							}
							else
							{
								CFactsHashTable facts2 = ((CEntity)obj).Facts;
								if (facts2.ContainsKey(text2))
								{
									result = facts2[text2];
									// A fact moves the walk on to its RightEntity.
									obj = ((CFact)result).RightEntity;
								}
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Returns an empty dictionary when the scope has no attribute of that name, otherwise both
		/// "currentContext" and "currentElement".
		/// </summary>
		private Dictionary<string, object> GetContextScopeAttribute(string property, AbstractProcessScope contextAsCaseScope)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			ScopeAttribute scopeAttribute = contextAsCaseScope.FindScopeAttribute(property);
			if (scopeAttribute != null)
			{
				object obj = scopeAttribute;
				object value = null;
				ScopeItemDefinition scopeItemDefinition = (ScopeItemDefinition)scopeAttribute.getItemDefinition();
				int itemType = scopeItemDefinition.getItemType();
				bool flag = scopeItemDefinition.isTemporalValue();
				string application = scopeItemDefinition.getScopeDefinition().getApplication();
				// currentContext stays null unless the item type is 1 or 3, so a further token
				// after other item types meets a null context.
				if (itemType == 1 || itemType == 3)
				{
					value = CEntityManager.GetEntityForMetadata(Convert.ToInt32(scopeItemDefinition.getIdEntity()));
					if (!flag && itemType == 1)
					{
						// For item type 1 without a temporal value, the element becomes the
						// CAttribute of the same name on the application's entity instead of the
						// ScopeAttribute.
						obj = CEMUtil.GetAttributeByKey(CEntityManager.GetEntityForMetadata(application), ((ScopeAttribute)obj).getName());
					}
				}
				dictionary.Add("currentContext", value);
				dictionary.Add("currentElement", obj);
			}
			return dictionary;
		}

		/// <summary>
		/// Walks the path exactly as getXpathObject does; a change to one walk does not reach the
		/// other.
		/// </summary>
		private object getXpathObjectDefaultValue()
		{
			object obj = this._context;
			PropertyTokenizer propertyTokenizer = new PropertyTokenizer(this._xpath);
			object result = null;
			string text = obj as string;
			if (text != null)
			{
				text = global::PrireNor.PAL.XPath.XPathUtil.removeQuotes(text);
				obj = CEntityManager.GetEntityForMetadata(CEntityManager.GetEntityIdFromGuid(new Guid(text)));
			}
			else
			{
				BaseEntity baseEntity = obj as BaseEntity;
				if (baseEntity != null)
				{
					obj = CEntityManager.GetEntityForMetadata(baseEntity.getIdEnt());
					result = obj;
				}
				else
				{
					AdminScope adminScope = obj as AdminScope;
					if (adminScope != null)
					{
						obj = CEntityManager.GetEntityForMetadata(adminScope.IdEntity);
					}
				}
			}
			while (propertyTokenizer.hasMoreTokens())
			{
				string text2 = propertyTokenizer.nextToken();
				int num = text2.IndexOf("[");
				if (num > -1)
				{
					text2 = text2.Substring(0, num);
				}
				CaseScope caseScope = obj as CaseScope;
				InitialProcessScope initialProcessScope = obj as InitialProcessScope;
				if (caseScope != null)
				{
					Dictionary<string, object> contextScopeAttribute = this.GetContextScopeAttribute(text2, caseScope);
					result = contextScopeAttribute["currentElement"];
					obj = contextScopeAttribute["currentContext"];
				}
				else
				{
					if (initialProcessScope != null)
					{
						Dictionary<string, object> contextScopeAttribute2 = this.GetContextScopeAttribute(text2, initialProcessScope);
						if (contextScopeAttribute2.Count < 1)
						{
							obj = initialProcessScope.GetRootEntity();
							CAttribute attributeByKey = CEMUtil.GetAttributeByKey((CEntity)obj, text2);
							if (!UtilCommons.IsNull(attributeByKey))
							{
								result = attributeByKey;
								obj = attributeByKey.RelatedEntity;
							}
							else
							{
								CFactsHashTable facts = ((CEntity)obj).Facts;
								if (facts.ContainsKey(text2))
								{
									result = facts[text2];
									obj = ((CFact)result).RightEntity;
								}
							}
						}
						else
						{
							result = contextScopeAttribute2["currentElement"];
							obj = contextScopeAttribute2["currentContext"];
						}
					}
					else
					{
						MetadataScope metadataScope = obj as MetadataScope;
						if (metadataScope != null)
						{
							obj = metadataScope.GetRootEntity();
						}
						CEntity cEntity = (CEntity)obj;
						if (cEntity.Type == Prirenor.Interfaces.Entities.EntityType.Files && "associatedUser".Equals(text2))
						{
							CEntity result2 = CEntityManager.GetEntity(1);
							result = result2;
							obj = result2;
						}
						else
						{
							CAttribute attributeByKey2 = CEMUtil.GetAttributeByKey(cEntity, text2);
							if (!UtilCommons.IsNull(attributeByKey2))
							{
								result = attributeByKey2;
								obj = attributeByKey2.RelatedEntity;
							}
							else
							{
								CFactsHashTable facts2 = ((CEntity)obj).Facts;
								if (facts2.ContainsKey(text2))
								{
									result = facts2[text2];
									obj = ((CFact)result).RightEntity;
								}
							}
						}
					}
				}
			}
			return result;
		}
	}
}
