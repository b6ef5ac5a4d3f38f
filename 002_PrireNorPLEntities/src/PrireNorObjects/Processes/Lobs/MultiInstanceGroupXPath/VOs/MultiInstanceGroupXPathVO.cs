/*
 * Holds one SimpleXpathVO for a multi-instance group. The constructor stores its argument through
 * the XPath property, and MultiInstanceGroupXpathVOWrapper pairs this VO with MultiInstanceGroup.
 */
using System.Xml.Serialization;

using PrireNor.PL.Entities.Commons.XPaths.XPathSimple.VOs;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.MultiInstanceGroupXPath.VOs
{
    /// <summary>
    /// This class represent the information characteristics of the VO
    /// </summary>
	public class MultiInstanceGroupXPathVO : IValueObject
    {
        #region Properties

		/// <summary>
		/// The field and the property carry the same ReferencingMethod ById setting, so keep them
		/// matched if either one changes.
		/// </summary>
		[ReferencingMethod(ReferencingMethodType.ById)]
        private SimpleXpathVO _xPath;

		[ReferencingMethod(ReferencingMethodType.ById)]
        public SimpleXpathVO XPath
        {
            get { return _xPath; }
            set { _xPath = value; }
        }

        #endregion
		   		
		#region Constructor methods	

		public MultiInstanceGroupXPathVO( SimpleXpathVO xpathValue)	
        {
			XPath = xpathValue;
        }

        #endregion
	}
}
