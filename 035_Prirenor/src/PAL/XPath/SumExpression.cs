/*
 * Sums numeric values, converting them with the invariant culture, but counts entities instead: a
 * list containing an entity yields its item count, and a lone entity yields 1.
 */
using System;
using PrireNor.EntityManager;
using System.Collections;
using System.Globalization;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.PAL.XPath
{
	/// <summary>
	/// Summary description for sumExpression.
	/// </summary>
	public class SumExpression: AbstractXPathExpression
	{
		private object element;

		public SumExpression(object element)
		{
			this.element = element;
			if (!(element is ArrayList) && !(element is IBaseEntity))
			{
				bool convertedSucessfully = true;
				try
				{
					Nullable<double> doubleValue = new Nullable<double>(0);
					doubleValue = new Nullable<double>(Convert.ToDouble(element, CultureInfo.InvariantCulture));
					ArrayList tmpArray = new ArrayList();
					tmpArray.Add(doubleValue);
					this.element = tmpArray;
				}
				catch
				{
					convertedSucessfully = false;
				}
				if (!convertedSucessfully)
				{
					throw new Exception("Invalid argument");
				}
			}
		}

		public override object eval()
		{
			if (element is ArrayList)
			{
				ArrayList arrayObjects = (ArrayList)element;
				Double totalItems = 0;

				foreach (object elem in arrayObjects)
				{
					// The first entity met stops the summing and returns Count as an int: [3,
					// entity] yields 2, while ["1.5", 2] sums to 3.5.
					if (elem is IBaseEntity)
					{
						return arrayObjects.Count;
					}

					Double doubleValue = Convert.ToDouble(elem, CultureInfo.InvariantCulture);
					totalItems += doubleValue;
				}
				return totalItems;
			}
			if (element is IBaseEntity)
			{
				return 1;
			}
			return 0;
		}
	}
}
