/*
 * Wraps entities in LocalizableBaseEntity so that later path reads return localized values. A list
 * yields a new list in the same order, with each entity wrapped and every other item copied as is,
 * which leaves the caller's list untouched. A single entity is wrapped, and any other value, null
 * included, is returned unchanged.
 */
using PrireNor.EntityManager;
using System.Collections;
using PrireNor.PAL.XPath.Parser;
using PrireNor.PAL.I18N;

namespace PrireNor.PAL.XPath
{
	/// <summary>
	/// Summary description for LocalizeExpression.
	/// </summary>
	public class LocalizeExpression: AbstractXPathExpression
	{
		private object element;

		public LocalizeExpression(object collection)
		{
			this.element = collection;
			CheckValidCollectionParameter(collection);
		}

		private LocalizableBaseEntity GetLocalizableInstance(IBaseEntity entity)
		{
			return new LocalizableBaseEntity(entity);
		}

		public override object eval()
		{
			if (element is ArrayList)
			{
				ArrayList newArray = new ArrayList();
				foreach(object item in ((ArrayList)element))
				{
					if (item is IBaseEntity)
					{
						newArray.Add(GetLocalizableInstance((IBaseEntity)item));	
					}
					else
					{
						newArray.Add(item);
					}
				}
				return newArray;
			}
			else
			{
				if (element is IBaseEntity)
				{
					return GetLocalizableInstance((IBaseEntity)element);
				}
				return element;
			}
		}
	}
}
