/*
 * Turns the entity constructors available to a credential for an entity and case into a list of
 * fixed-position string rows for XPath callers. The tag filter and the extra xpaths arrive as JSON
 * string arrays, which eval cleans of backslashes and deserializes before asking the constructors
 * manager for matches. Every constructor is then flattened by GetActions into one row.
 */
using Prirenor.Metadata.Entities.Constructors;
using PrireNor.PAL.XPath;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using PrireNor.Defs;
using Prirenor.Injection.ServiceLocator;
using PrireNor.Web.Interfaces.Rest.EntityConstructors;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.EntityManager.PAL.XPath
{
	public class EntityConstructorsExpression : AbstractXPathExpression
	{
		private readonly Guid _guidEntity;
		private readonly int _idCase;
		private string _tags;
		private string _additionalXpath;
		private readonly ICredential _credential;

		public EntityConstructorsExpression(Guid guidEntity, int idCase, string additionalXpath, string tags, ICredential credential)
		{
			_guidEntity = guidEntity;
			_idCase = idCase;
			_credential = credential;
			_tags = tags;
			_additionalXpath = additionalXpath;
		}

		public override object eval()
		{
			// Every backslash is removed before parsing, and the fields are overwritten, so later
			// evals see the stripped text; stripping again changes nothing.
			_tags = _tags.Replace(@"\", "");
			_additionalXpath = _additionalXpath.Replace(@"\", "");

			var filterTags = JsonConvert.DeserializeObject<List<string>>(_tags);
			var additionalXpathList = JsonConvert.DeserializeObject<List<string>>(_additionalXpath);

			var constructors = GlobalLazyComponentForLegacyCode<IConstructorsManager>.Service
				.GetConstructors(_credential, _guidEntity, _idCase, filterTags, additionalXpathList);

			var constructorsResult = new System.Collections.ArrayList();

			// No constructors gives an empty list, not null.
			if (constructors == null)
			{
				return constructorsResult;
			}
			
			foreach (EntityConstructor constructor in constructors)
			{
				constructorsResult.Add(GetActions(constructor));
			}

			return constructorsResult;
		}

		/// <summary>
		/// Gets the actions.
		/// </summary>
		/// <param name="constructor">The constructor.</param>
		/// <returns></returns>
		private System.Collections.ArrayList GetActions(EntityConstructor constructor)
		{
			var constructorsResult = new System.Collections.ArrayList();

			constructorsResult.Add(constructor.ParentId.HasValue ? constructor.ParentId.ToString() : string.Empty);
			constructorsResult.Add(constructor.DisplayNameEntity);
			constructorsResult.Add(constructor.NameEntity);

			if (constructor.Creator != null)
			{
				constructorsResult.Add(constructor.Creator.Type);
				constructorsResult.Add(constructor.Creator.Reference.ToString());
			}
			else
			{
				constructorsResult.Add(string.Empty);
				constructorsResult.Add(string.Empty);
			}

			constructorsResult.Add(constructor.Id.HasValue ? constructor.Id.ToString() : string.Empty);
			constructorsResult.Add(constructor.InheritEntity.HasValue ? constructor.InheritEntity.ToString() : string.Empty);

			return constructorsResult;
		}


	}
}
