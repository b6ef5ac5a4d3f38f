/*
 * Builds a document template's mapping XML from a JSON mapping and lists the cells that hold tags.
 * ConvertToMappingInfoAndLayoutXml is the entry point. When the functions text mentions CaseNumber
 * or CaseId, UpdateMapping first folds those functions into one CaseInfo function and rewrites the
 * layout. The rewrite slices strings and never parses the XML. Each link then becomes a Map
 * element. Field paths without a function are resolved by GenerateMappingString, which walks
 * entity, fact and attribute metadata through two caches that live only for one conversion.
 */
using Prirenor.Injection;
using Prirenor.Metadata;
using Prirenor.Metadata.Entities;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Interop.DocumentTemplates;
using Prirenor.Settings;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace Prirenor.MD.BusinessLogic.DocumentTemplates
{
	public static class Util
	{
		/// <summary>
		/// Placeholder that a SortFunction value can contain; GetSpecialFunctionValue replaces it
		/// with the link's function xpath.
		/// </summary>
		private const string SPECIAL_FUNCTION_VALUE_XPATH_MASK = "{{xpath}}";

		/// <summary>
		/// Returns an empty string when the mapping has no links. Otherwise it returns
		/// "&lt;doc&gt;" with the layout inserted as is, followed by the Mapping element.
		/// </summary>
		public static string ConvertToMappingInfoAndLayoutXml(TemplateMappingJson mapping, string contextEntityName, string documentRootName)
		{
			// LEGACY_MAPPING carries the functions text. NEW_MAPPING is used when no functions
			// remain and emits an empty Functions element.
			const string LEGACY_MAPPING = "<Mapping><Functions>{0}</Functions><Links fromPrireNor=\"True\" toPrireNor=\"False\">{1}</Links></Mapping>";
			const string NEW_MAPPING = "<Mapping><Functions /><Links fromPrireNor=\"True\" toPrireNor=\"False\">{0}</Links></Mapping>";
			const string FUNCTION_CaseNumber = "CaseNumber";
			const string FUNCTION_CaseId = "CaseId";

			var completeXml = string.Empty;
			var mappingXml = string.Empty;
			var linksXml = string.Empty;
			string FUNCTIONS = null;
			string LAYOUT = null;
			// Stays -1 unless UpdateMapping merged case functions. The link loop tests it before
			// redirecting links to the merged id.
			int idToReuse = -1;

			List<int> idsCaseNumber = new List<int>();
			List<int> idsCaseId = new List<int>();

			if (mapping.Links != null && mapping.Links.Count > 0)
			{
				var requestLink = contextEntityName;
				// Contains is a plain substring test on the raw functions XML, so any occurrence
				// of either name starts the rewrite.
				if (mapping.Functions != null && (mapping.Functions.Contains(FUNCTION_CaseNumber) || mapping.Functions.Contains(FUNCTION_CaseId)))
				{
					UpdateMapping(out idsCaseNumber, out idsCaseId, mapping, out FUNCTIONS, out LAYOUT, out idToReuse);
				}
				else
				{
					FUNCTIONS = mapping.Functions;
					LAYOUT = mapping.Layout;
				}

				// The metadata caches are built for each call, so lookups are shared only within
				// one conversion and concurrent calls share nothing.
				var factIndex = new Dictionary<System.Guid,List<Fact>>();
				var attribIndex = new Dictionary<System.Guid,List<Attrib>>();

				foreach (var link in mapping.Links)
				{
					if (link.IdFunction != -1)
					{
						// Links that pointed at a removed CaseNumber or CaseId function are
						// redirected to the single CaseInfo id. Their fromField is fixed by which
						// list held the old id.
						if (idToReuse != -1 && (idsCaseNumber.Contains((link.IdFunction) ) || idsCaseId.Contains(link.IdFunction)))
						{
							string contextXpath = (idsCaseNumber.Contains(System.Convert.ToInt32(link.IdFunction))) ? "2RI:CaseNumber" : "1RI:CaseID";
							linksXml += string.Format("<Map fromField=\"{0}\" fromId=\"{1}\" ", contextXpath, idToReuse);
						}
						else
						{
							if (link.SpecialFunctionValue != null && !link.SpecialFunctionValue.Equals (string.Empty))
							{
								// fromField is the position (default "1"), then "RI:", then the
								// escaped special value. For example, a null FromPosition with
								// value x gives fromField="1RI:x".
								linksXml += string.Format("<Map fromField=\"{0}RI:{1}\" fromId=\"{2}\" ",link.FromPosition == null ? "1" : link.FromPosition, GetSpecialFunctionValue (link, true), link.IdFunction);
							}
							else
							{
								// With no special value the field is "RI: ", with a trailing
								// space.
								linksXml += string.Format("<Map fromField=\"{0}RI: \" fromId=\"{1}\" ",link.FromPosition == null ? "1" : link.FromPosition, link.IdFunction);
							}
						}
					}
					else
					{
						// Plain field link. With contextEntityName "Case" and a resolved path
						// "Client.Name", this gives fromField="1RI:Case.Client.Name".
						linksXml += string.Format("<Map fromField=\"{0}RI:{1}.{2}\" ",link.FromPosition == null ? "1" : link.FromPosition, requestLink, GenerateMappingString(link.FromField.Xpath.Xpath, contextEntityName, factIndex, attribIndex));
					}
					// The from part leaves the Map element open and the to part closes it with "
					// />", so both parts must run for every link.
					if (link.IdFunctionTo != -1)
					{
						if (link.SpecialFunctionValueTo != null && !link.SpecialFunctionValueTo.Equals (string.Empty))
						{
							linksXml += string.Format("toField=\"{0}RI:{1}\" toId=\"{2}\" />",link.ToPosition == null ? "1" : link.ToPosition, GetSpecialFunctionValue (link, false), link.IdFunctionTo);
						}
						else
						{
							linksXml += string.Format("toField=\"{0}RI: \" toId=\"{1}\" />",link.ToPosition == null ? "1" : link.ToPosition, link.IdFunctionTo);
						}
					}
					else
					{
						// The target path is ToField.Xpath, used without resolution and prefixed
						// by documentRootName.
						linksXml += string.Format("toField=\"{0}RI:{1}.{2}\" />",link.ToPosition == null ? "1" : link.ToPosition, documentRootName, link.ToField.Xpath);
					}
				}

				if (FUNCTIONS != null && !FUNCTIONS.Equals(string.Empty))
				{
					mappingXml += string.Format(LEGACY_MAPPING, FUNCTIONS, linksXml);
				}
				else
				{
					mappingXml += string.Format(NEW_MAPPING, linksXml);
				}

				// A null LAYOUT formats as empty, leaving only the mapping inside doc.
				completeXml = string.Format("<doc>{0}{1}</doc>", LAYOUT, mappingXml);
				completeXml = completeXml.Trim();
			}
			return completeXml;
		}

		/// <summary>
		/// Precondition: at least one CaseNumber or CaseId id must be parseable, or idsCaseId[0]
		/// throws. The first CaseNumber id wins over CaseId ids. All matching Function elements are
		/// removed and one CaseInfo function with that id is appended. The matching layout nodes
		/// are also removed.
		/// </summary>
		private static void UpdateMapping(out List<int> idsCaseNumber, out List<int> idsCaseId, TemplateMappingJson mapping, out string functions, out string Layout, out int idToReuse)
		{
			idsCaseNumber = GetIdFromFunction(mapping.Functions, "CaseNumber");
			idsCaseId = GetIdFromFunction(mapping.Functions, "CaseId");
			idToReuse = (idsCaseNumber.Count > 0 ? idsCaseNumber[0] : idsCaseId[0]);
			functions = RemoveIdFromFunction(mapping.Functions, "CaseNumber");
			functions = RemoveIdFromFunction(functions, "CaseId");
			functions = functions + string.Format("<Function name=\"CaseInfo\" id=\"{0}\" />", idToReuse);
			Layout = RemoveIdFromLayout(mapping.Layout, idsCaseId);
			Layout = RemoveIdFromLayout(Layout, idsCaseNumber);
			// Substring(8) drops the first 8 characters, which assumes the layout starts with
			// "<Layout>". The reused id's node, copied from the original layout, is then placed
			// first inside it.
			Layout = string.Format("<Layout>{0}{1}", GetIdFromLayout(mapping.Layout, idToReuse), Layout.Substring(8));
		}

		private static List<int> GetIdFromFunction(string mappingFunctions, string functionName)
		{
			List<int> Ids = new List<int>();
			while (mappingFunctions.Contains(functionName))
			{
				// 21 is the length of `Function name="` plus `" id="`, so idNumber lands on the
				// first digit. For example, in `<Function name="CaseId" id="7" />` the parsed id
				// is 7.
				int idNumber = (mappingFunctions.IndexOf("Function name=\"" + functionName + "\" id=\"")) + 21 + functionName.Length;
				int id1 = mappingFunctions.Substring(idNumber).IndexOf("\"");
				Ids.Add(System.Convert.ToInt32(mappingFunctions.Substring(idNumber, id1)));
				// Skips past the id, its closing quote and one more character, so the next search
				// starts after this element.
				mappingFunctions = mappingFunctions.Substring(idNumber + id1 + 2);
			}
			return Ids;
		}

		private static string RemoveIdFromFunction (string xmlString, string functionName)
		{
			string newXmlString = xmlString;
			while (newXmlString.Contains(functionName))
			{
				// The -1 moves back to the '<' so the whole element is cut.
				int firstIndex = newXmlString.IndexOf("Function name=\"" + functionName + "\"") - 1;
				// 17 + name length covers `<Function name="X"`. The rest runs to the first "/"
				// plus 2 for "/>". For `<Function name="CaseId" id="7" />` this gives 23 + 8 + 2 =
				// 33, the full element.
				int lenghtToRemove = newXmlString.Substring(firstIndex+17+functionName.Length).IndexOf("/")+17+functionName.Length+2;
				newXmlString = newXmlString.Substring(0, firstIndex) + newXmlString.Substring(firstIndex + lenghtToRemove);
			}
			return newXmlString;
		}

		/// <summary>
		/// Cuts each self-closing CollapsingRecordNode with a listed id, from its '&lt;' to the
		/// first "/&gt;". An id with no node makes firstIndex -2, and Substring throws.
		/// </summary>
		private static string RemoveIdFromLayout(string xmlString, List<int> idToRemove)
		{
			string newXmlString = xmlString;
			foreach (int id in idToRemove)
			{
				int firstIndex = newXmlString.IndexOf("CollapsingRecordNode id=\"" + id + "\"") - 1;
				int lenghtToRemove = newXmlString.Substring(firstIndex).IndexOf("/") + 2;
				newXmlString = newXmlString.Substring(0, firstIndex) + newXmlString.Substring(firstIndex + lenghtToRemove);
			}
			return newXmlString;
		}

		/// <summary>
		/// Returns the text of one self-closing node so that UpdateMapping can put it back after
		/// the removals.
		/// </summary>
		private static string GetIdFromLayout(string xmlString, int id)
		{
			string newXmlString = xmlString;
			int firstIndex = newXmlString.IndexOf("CollapsingRecordNode id=\"" + id + "\"") - 1;
			int lenght = newXmlString.Substring(firstIndex).IndexOf("/") + 2;
			return newXmlString.Substring(firstIndex, lenght);
		}

		/// <summary>
		/// Looks up a fact by catalog name in the per-entity cache and falls back to the metadata
		/// manager. Only found facts are cached, so a missing name queries the manager every time.
		/// </summary>
		private static Fact GetFact(Dictionary<System.Guid,List<Fact>> factIndex, System.Guid entityId, string factName)
		{
			List<Fact> facts;
			Fact f = null;
			if ((factIndex.TryGetValue (entityId, out facts)))
			{
				f = (facts ?? new List<Fact>()).Find(delegate(Fact a) {return a.CatalogName == factName;});
				if (f == null)
				{
					f = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetByName<Fact>(factName, entityId, LoadType.FullLoad);
				}
			}
			else
			{
				facts = new List<Fact>();
				f = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetByName<Fact>(factName, entityId, LoadType.FullLoad);
			}
			if (f != null)
			{
				if (! facts.Contains(f))
				{
					facts.Add(f);
				}
				factIndex[entityId] = facts;
			}
			return f;
		}

		/// <summary>
		/// Works like GetFact, but for attributes.
		/// </summary>
		private static Attrib GetAtrribute(Dictionary<System.Guid,List<Attrib>> AttribIndex, System.Guid entityId, string attributeName)
		{
			List<Attrib> attribs;
			Attrib a = null;
			if (AttribIndex.TryGetValue (entityId, out attribs))
			{
				a =(attribs ?? new List<Attrib>()).Find(delegate(Attrib b) {return b.CatalogName == attributeName;});
				if (a == null)
				{
					a = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetByName<Attrib>(attributeName, entityId, LoadType.FullLoad);
				}
			}
			else
			{
				attribs = new List<Attrib>();
				a = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetByName<Attrib>(attributeName, entityId, LoadType.FullLoad);
			}
			if (a != null)
			{
				if (! attribs.Contains(a))
				{
					attribs.Add(a);
				}
				AttribIndex[entityId] = attribs;
			}
			return a;
		}

		/// <summary>
		/// Walks the dotted path from the context entity. A fact segment is followed by its right
		/// entity's catalog name, and the walk moves to that entity. An attribute segment moves to
		/// its related entity if it has one. For example, if Owner is a fact to Person, then
		/// "Owner.Name" gives "Owner.Person.Name", and "Owner" alone gives "Owner.Person", which
		/// the trailing check trims back to "Owner".
		/// </summary>
		private static string GenerateMappingString(string catalogXpath, string contextEntityName, Dictionary<System.Guid, List<Fact>> factIndex, Dictionary<System.Guid, List<Attrib>> AttribIndex)
		{
			var toReturn = string.Empty;
			var relationCatalogIdentifier = string.Empty;
			bool isFact = false;
			string requestLink = contextEntityName;
			// Only the part before the first '|' is resolved.
			if (catalogXpath.Contains("|")) catalogXpath = catalogXpath.Split('|')[0];

			Entity entity;
			Fact fact;
			Attrib attrib;
			string attrCatalogName = string.Empty;
			// If the context entity is not found, toReturn stays empty and Substring(1) below
			// throws.
			if ((entity = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetByName<Entity>(requestLink, null, LoadType.FullLoad)) != null)
			{
				foreach (var indexedValue in catalogXpath.Split('.'))
				{
					if ((fact = GetFact (factIndex, entity.Id.Value, indexedValue)) != null)
					{
						isFact = true;
					}
					else if ((attrib = GetAtrribute (AttribIndex, entity.Id.Value, indexedValue)) != null)
					{
						attrCatalogName = attrib.CatalogName;
						if (attrib.RelatedEntity.HasValue)
							entity = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetById<Entity>(attrib.RelatedEntity.Value, LoadType.FullLoad);
					}
					requestLink = string.Format("{0}.{1}", requestLink, indexedValue);
					toReturn = string.Format("{0}.{1}", toReturn, indexedValue);
					if (isFact)
					{
						entity =ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetById<Entity>(fact.RightEntity, LoadType.FullLoad);
						relationCatalogIdentifier = entity.CatalogName;
						toReturn = string.Format("{0}.{1}", toReturn, relationCatalogIdentifier);
						isFact = false;
					}
				}
			}
			// Removes the leading dot added by the first format.
			toReturn = toReturn.Substring(1);
			var splitResult = toReturn.Split('.');

			// Drops a trailing entity name that the last fact appended, unless the last attribute
			// has the same name.
			if (!string.IsNullOrEmpty(relationCatalogIdentifier) && splitResult[splitResult.Count() - 1].Equals(relationCatalogIdentifier)
			                                                     && attrCatalogName != relationCatalogIdentifier)
			{
				toReturn = toReturn.Substring(0, toReturn.LastIndexOf('.'));
			}
			return toReturn;
		}
		/// <summary>
		/// Reads the from or to set of special-function fields. For SortFunction values that
		/// contain the mask, it inserts the xpath with dots encoded and then encodes every quote.
		/// For example, xpath "Case.Date" and value sort('{{xpath}}') give
		/// sort([{quote}]Case[{dot}]Date[{quote}]). The result is XML-escaped.
		/// </summary>
		private static string GetSpecialFunctionValue(TemplateMappingItemJson item, bool isFrom)
		{
			const string XPATH_PARAMETERS = SPECIAL_FUNCTION_VALUE_XPATH_MASK;

			string value = string.Empty;
			string specialFunction=string.Empty;
			string xpath = null;

			if (isFrom)
			{
				specialFunction = item.SpecialFunction;
				value = item.SpecialFunctionValue;
				xpath = item.FunctionXpath != null ? item.FunctionXpath.Xpath : null;
			}
			else
			{
				specialFunction = item.SpecialFunctionTo;
				value = item.SpecialFunctionValueTo;
				xpath = item.FunctionXpathTo != null ? item.FunctionXpathTo.Xpath : null;
			}

			if (specialFunction != null) {
				switch (specialFunction) {
				case "SortFunction":
					value = value.Contains (XPATH_PARAMETERS) ? value.Replace (XPATH_PARAMETERS, xpath.Replace (".", "[{dot}]")).Replace ("'", "[{quote}]") : value;
					break;
				}
			}

			return ToXmlString(value);
		}

		public static string ToXmlString(string value)
		{
			// Ampersands are replaced first so that the entities added by the later replacements
			// are not escaped again. Apostrophes are left as is because the generated attributes
			// use double quotes.
			return value.Replace("&", "&amp;")
				.Replace("<", "&lt;")
				.Replace(">", "&gt;")
				.Replace("\"", "&quot;");
		}

		/// <summary>
		/// Indicates if the application is configured to allow the processing of docm files.
		/// </summary>
		/// <returns>Returns true when is enabled, false otherwise.</returns>
		public static bool IsEnableDocmExtension()
		{
			return CSettingsFactory.Settings.GetBoolean("ENABLE_DOCM_FILE", false);
		}
	}
}
