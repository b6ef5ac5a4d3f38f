/*
 * Reads one attribute at a path joined from a context path and a relative path, and returns its
 * localized value. Admin-scope contexts skip localization and return the raw property at the full
 * path. For other contexts, the path is split at its last dot, the parent is resolved to an
 * entity, and the entity is wrapped for localization to read the final attribute.
 */
using System;
using PrireNor.EntityManager;
using PrireNor.PAL.XPath.Parser;
using PrireNor.PAL.I18N;

namespace PrireNor.PAL.XPath
{
	/// <summary>
	/// Summary description for LocalizeAttributexpression.
	/// </summary>
	public class LocalizeAttributeValueExpression: AbstractXPathExpression
	{
		private string m_xpath;
		private string m_xpathContext;

		private object m_context;
		
		public LocalizeAttributeValueExpression(object context, string xpath, string xpathContext)
		{
			m_context = context;
			m_xpath = xpath;
			m_xpathContext = xpathContext;
			CheckValidCollectionParameter(context);
		}

		private LocalizableBaseEntity GetLocalizableInstance(IBaseEntity entity)
		{
			return new LocalizableBaseEntity(entity);
		}

		private string GetLastAttribute(string xPath)
		{
			int postion= xPath.LastIndexOf('.');
			return xPath.Substring(postion+1);
		}

		private string GetParentXPath(string xPath)
		{
			int postion= xPath.LastIndexOf('.');
			if (postion < 0)
			{
				return string.Empty;
			}
			return xPath.Substring(0, postion);
		}


		/// <summary>
		/// Return the value for a localized attribut
		/// </summary>
		/// <returns></returns>
		public override object eval()
		{
			object result = null;
			string evalXpath = XPathUtil.ConcatXPath(m_xpathContext, m_xpath);
			if (m_context != null)
			{
				// The test matches on the runtime type name, so any type whose name contains
				// AdminScope takes this path.
				if(m_context.GetType().Name.Contains("AdminScope"))
				{
					return PrireNor.PAL.BeanUtils.BAPropertyUtils.getPropertyXPath(m_context, evalXpath);
				}
				// For "order.customer.name" the parent is "order.customer" and the attribute is
				// "name". A path without a dot gives an empty parent and uses the whole path as
				// the attribute.
				string parentXpath = GetParentXPath(evalXpath);
				string lastAttribute = GetLastAttribute(evalXpath);
				IBaseEntity entity = PrireNor.PAL.BeanUtils.BAPropertyUtils.getPropertyXPath(m_context, parentXpath) as IBaseEntity;
				// When the parent does not resolve to an entity, the result stays null.
				if (entity != null)
				{
					result = GetLocalizableInstance(entity).getLocalizedValue(lastAttribute, null);				
				}
			}
			
			return result;
		}
	}
}
