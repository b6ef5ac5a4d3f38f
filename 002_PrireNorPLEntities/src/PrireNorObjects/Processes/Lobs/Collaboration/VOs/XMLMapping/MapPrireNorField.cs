/*
 * IMapField that addresses a PrireNor field by path. MapDataBuilder walks XPath.Items one level
 * per item, matching each item's ValueItem against child names below the root. MapDataBuilder does
 * not read CompleteXpath, Prefix or PV.
 */
using PrireNor.PL.Entities.Commons.XPaths.SOAXPathSimpleWithScopes.VOs;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XMLMapping
{
	/// <summary>
	/// MapPrireNorField.
	/// </summary>
	public class MapPrireNorField : IMapField
	{
		private string _prefix;
		private SOAXPathWithScopes _xpath;
		private string _completeXpath;
		private string _pv;
		
		public string PV
		{
			get { return _pv; }
			set { _pv = value; }
		}

		public string Prefix 
		{
			get 
			{
				return _prefix;
			}
			set 
			{
				_prefix = value;
			}
		}

		public string CompleteXpath
		{
			get
			{
				return _completeXpath;
			}
			set
			{
				_completeXpath = value;
			}
		}

		public SOAXPathWithScopes XPath
		{
			get
			{
				return _xpath;
			}
			set
			{
				_xpath = value;
			}
		}
        
		/// <summary>
		/// Sets all four values without checks; a null XPath is stored as given.
		/// </summary>
		public MapPrireNorField(string prefix, string completeXpath, SOAXPathWithScopes xPath, string pv)
		{
			this.Prefix = prefix;
			this.XPath= xPath;
			this.CompleteXpath = completeXpath;
			this.PV = pv;
		}
	}
}
