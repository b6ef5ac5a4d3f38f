/*
 * Turns a metadata type string into a MetadataPropertyType, ignoring case. Known spellings, mostly
 * hyphenated, are matched first; any other string goes to Enum.Parse, and one that fails there
 * raises ApplicationException.
 */
using System;

namespace PrireNor.Defs.Validations
{
	/// <summary>
	/// 
	/// </summary>
	public class MetadataUtil
	{
		/// <summary>
		/// 
		/// </summary>
		/// <param name="stringType"></param>
		/// <returns></returns>
		public static MetadataPropertyType ParsePropertyType(string stringType)
		{
			MetadataPropertyType ret;
            // Explicit checks cover names that differ from enum member names; for example,
            // XPath-Value matches xpath-value here and returns XPATHVALUE, and both datetime and
            // date give DATE.
            if (string.Compare(stringType,
                Definitions.PROPERTYTYPE_XPATHVALUE, true) == 0)
                ret = MetadataPropertyType.XPATHVALUE;
            else if (string.Compare(stringType, 
				Definitions.PROPERTYTYPE_XPATHLIST, true) == 0)
				ret = MetadataPropertyType.XPATHLIST;
		    else if (string.Compare(stringType, 
				Definitions.PROPERTYTYPE_BOOL, true) == 0)
				ret = MetadataPropertyType.BOOLEAN;
            else if (string.Compare(stringType,
                Definitions.PROPERTYTYPE_DATE, true) == 0 || 
                string.Compare(stringType,
                "date", true) == 0)
                ret = MetadataPropertyType.DATE;
            else if (string.Compare(stringType,
                Definitions.PROPERTYTYPE_JSONLIST, true) == 0)
                ret = MetadataPropertyType.JSONLIST;
			else if (string.Compare(stringType, 
				Definitions.PROPERTYTYPE_USERFIELDCODE, true) == 0)
				ret = MetadataPropertyType.USERFIELDCODE;
			else if (string.Compare(stringType, 
				Definitions.PROPERTYTYPE_WORKITEMID, true) == 0)
				ret = MetadataPropertyType.WORKITEM_ID;
			else if (string.Compare(stringType, 
				Definitions.PROPERTYTYPE_CASEID, true) == 0)
				ret = MetadataPropertyType.CASE_ID;
            else if (string.Compare(stringType,
                Definitions.PROPERTYTYPE_XPATHMULTIPLE, true) == 0)
                ret = MetadataPropertyType.XPATHMULTIPLE;
			else
			{				
				// Enum.Parse matches member names case-insensitively, so a name already spelled
				// like a member, in any case, resolves here; it also accepts numeric strings.
				try
				{
					ret = (MetadataPropertyType) Enum.Parse( typeof(MetadataPropertyType), stringType, true );
				}
				catch( Exception)
				{
                    // Any parse failure, including a null input that no Compare above matches,
                    // becomes an ApplicationException carrying the offending text.
                    throw new ApplicationException("Invalid metadata type:" + stringType);
				}			
			}
			return ret;
		}
	}
}
