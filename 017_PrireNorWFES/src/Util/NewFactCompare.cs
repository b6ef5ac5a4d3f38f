/*
 * Orders BaseEntity items for a multi-column sort, and MapFunctionExecutor.ApplySort passes it to
 * PrirenorArrayList.Sort. Each rule reads "key|order". Rules are tried in list order until one
 * tells the two items apart.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using PrireNor.EntityManager.Entities;
using PrireNor.PAL;

namespace PrireNor.WFES.Util
{
    class NewFactCompare : IComparer
    {
        private List<String> sortDataList;

        internal NewFactCompare(List<String> sortDataList)
		{
			this.sortDataList = sortDataList;
		}

		int IComparer.Compare(Object x, Object y) 
		{		
			BaseEntity newFactX = (BaseEntity) x;
			BaseEntity newFactY = (BaseEntity) y;
			
			// Starting at -1 means an empty rule list, or one whose rules all have fewer than two
			// parts, ranks every x before y. When every rule ties, the result ends at 0.
			int result = -1;

            foreach (String sortSequence in sortDataList)
            {
                // Gets attribute key and sort option
                string[] arraySortSequence = sortSequence.Split((char)'|');

                if (arraySortSequence.Length >= 2)
                {
                    // "[{dot}]" in the key is turned back into "." before the lookup.
                    String attributeKey = arraySortSequence[0].Replace("[{dot}]", ".");
                    String sortOrder = arraySortSequence[1];

                    // Gets variable values
                    object valueX = newFactX.getXPath(attributeKey);
                    object valueY = newFactY.getXPath(attributeKey);

                    // Null values are placed before non null values
                    if (valueX == null || valueY == null)
                    {
                        // In ascending order a null value sorts before a non-null one, and
                        // "Descending" flips this. Two nulls tie and fall through to the next
                        // rule.
                        if (valueX == null && valueY != null)
                            result = -1;
                        else
                            if (valueX != null && valueY == null)
                                result = 1;
                            else
                                if (valueX == null && valueY == null)
                                {
                                    result = 0;
                                    continue;
                                }

                        // Any order text other than exactly "Descending" sorts ascending.
                        if (sortOrder == "Descending")
                            result *= -1;

                        break;
                    }

                    // Compare values
                    if (!this.SameValue(valueX, valueY))
                    {
                        result = this.MyCompare(valueX, valueY);

                        if (sortOrder == "Descending")
                            result *= -1;

                        break;
                    }
                    else
                    {
                        result = 0;
                    }
                }
            }

            // Return comparison result
            return result;
		}
		
		private int MyCompare(object val1, object val2)
		{		
			// Converts val2 to val1's type first. For example, an int 5 against the string "7"
			// becomes 5 against 7, giving -1. This throws if the conversion fails or val1 is not
			// IComparable.
			object val2_converted = Convert.ChangeType(val2, val1.GetType());
			return ((IComparable) val1).CompareTo(val2_converted);
		}

		private bool SameValue(object val1, object val2)
		{		
			object val2_converted = Convert.ChangeType(val2, val1.GetType());

			return val1.Equals(val2_converted);
		}
	}
}
