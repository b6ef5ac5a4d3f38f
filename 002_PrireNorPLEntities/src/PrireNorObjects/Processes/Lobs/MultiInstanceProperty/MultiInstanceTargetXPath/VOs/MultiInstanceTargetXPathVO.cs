/*
 * Holds the SimpleXpathVO for a multi-instance target. MultiInstanceTargetXPathManagerVO creates
 * it from a wrapper's ValueObject and serializes TargetXPath back.
 */
using System.Xml.Serialization;

using PrireNor.PL.Entities.Commons.XPaths.XPathSimple.VOs;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.MultiInstanceProperty.MultiInstanceTargetXPath.VOs
{
    /// <summary>
    /// This class represent the information characteristics of the VO
    /// </summary>
	public class MultiInstanceTargetXPathVO : IValueObject
    {
        #region Properties

		/// <summary>
		/// The field and the property both carry ReferencingMethod ById. The only constructor takes
		/// the value, which may be null.
		/// </summary>
		[ReferencingMethod(ReferencingMethodType.ById)]
        private SimpleXpathVO _targetXPath;

		[ReferencingMethod(ReferencingMethodType.ById)]
        public SimpleXpathVO TargetXPath
        {
            get { return _targetXPath; }
            set { _targetXPath = value; }
        }

        #endregion
		   		
		#region Constructor methods	

		public MultiInstanceTargetXPathVO(SimpleXpathVO targetXPathValue)	
        {
			TargetXPath = targetXPathValue;
        }

        #endregion
	}

}
