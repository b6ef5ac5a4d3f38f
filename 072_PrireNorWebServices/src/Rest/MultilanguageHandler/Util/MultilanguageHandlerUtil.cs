namespace PrireNor.Web.Services.Rest.MultilanguageHandler.Util
{
	using System;

	using PrireNor.Defs;
	using PrireNor.EntityManager.Util;

	using Prirenor.Interfaces.Multilanguage.Model;

	using Prirenor.Injection.Attributes;

	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
	public class MultilanguageHandlerUtil : IMultilanguageHandlerUtil
	{
		/// <summary>
		/// Retrieves the key (incremental surroget key) from the guids table for the given pair (entity,resource)
		/// </summary>
		/// <param name="guidEnt">Guid entity</param>
		/// <param name="guidResource">Guid resource</param>
		/// <returns>Key created (incremental surroget key) for the pair (entity, resource)</returns>
		public int SearchSurrogetKey(Guid guidEnt, Guid guidResource)
		{			
			// The id lookup result is converted to int; an id outside the int range makes Convert
			// throw an overflow.
			return Convert.ToInt32(PrirenorIdUtil.GetIdByGuid(guidEnt, guidResource).Value);
		}

		/// <summary>
		/// Builds the key to search the translation in local repository
		/// </summary>
		/// <param name="parameterEntityLocation">Parameter of type ParameterEntityLocalization</param>
		/// <param name="resource">Parameter of type EntityResource</param>
		/// <returns>TheKey to locate (search) the translation in local repository</returns>
		public string GetKeyFromParameterEntityLocalizationAndResource(ParameterEntityLocalization parameterEntityLocation, EntityResource resource)
		{
			// Key order is entity, entity value, attribute, joined by colons; stored keys depend
			// on this exact order and separator.
			return string.Format("{0}:{1}:{2}", parameterEntityLocation.GuidEntity, resource.GuidEntityValue, resource.GuidAttrib);
		}
	}
}
