using PrireNor.EntityManager;
using PrireNor.PAL.XPath.Parser;
using PrireNor.PAL.I18N;

namespace PrireNor.PAL.XPath
{
	/// <summary>
	/// Summary description for XpathExpression.
	/// </summary>
	public class XpathExpression: AbstractXPathExpression
	{
		private string m_xpath;
		private string m_xpathContext;
		private IXPathable _context;
		
		
		public XpathExpression(IXPathable context, string xpath):this(context, xpath, "")
		{
		}
		
		public XpathExpression(IXPathable context, string xpath, string xpathContext)
		{
			m_xpath = xpath;
			_context = context;
			m_xpathContext = xpathContext;
		}

		/// <summary>
		/// Gets the value from Xpath
		/// </summary>
		/// <returns></returns>
		public override object eval()
		{
			object result = null;

			if (_context != null)
			{
				// Evaluates the xpath depending in the context type
				// First, evaluation of the localizable instances
				if (_context is LocalizableBaseEntity)
				{
					string evalXpath = XPathUtil.ConcatXPath(m_xpathContext, m_xpath);
					// Localizable contexts are read with the joined evalXpath.
					result = InstanceLocalizationUtil.GetLocalizedValue((LocalizableBaseEntity)_context, evalXpath);
					if (result is IBaseEntity)
					{
						// Referenced entities are wrapped again so further steps stay localized.
						result = new LocalizableBaseEntity((IBaseEntity)result);
					}
				}
				else
				{
					// Replaces the surrounded Xpath for the instances
					string replacedExpression = CEMUtil.replaceFilter(m_xpath, _context, m_xpathContext);

					// Searchs for a current xpathable object in to the xpath expression
					IXPathable contextToEval = null;

					if (!string.IsNullOrEmpty(m_xpathContext))
					{
						// When xpathContext resolves to an IXPathable, the expression is evaluated
						// against it relative to that point.
						contextToEval = XPathUtil.EvaluateXPath(_context, m_xpathContext, "", null) as IXPathable;
					}

					// No context by XPath, Evaluates against the whole context
					if (contextToEval == null)
					{
						contextToEval = _context;
						replacedExpression = XPathUtil.ConcatXPath(m_xpathContext, replacedExpression);
					}

					result = PrireNor.PAL.BeanUtils.BAPropertyUtils.getPropertyXPath(contextToEval, replacedExpression);
				}
			}
			return result;
		}
	}
}
