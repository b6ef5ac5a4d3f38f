/*
 * Holds the SimpleXpathVO that gives a multi-instance loop cardinality.
 * MultiInstanceLoopCardinalityManagerVO builds it from a wrapper's ValueObject and serializes
 * LoopCardinalityXPath back.
 */
using System.Xml.Serialization;
using PrireNor.PL.Entities.Commons.XPaths.XPathSimple.VOs;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.MultiInstanceProperty.MultiInstanceLoopCardinality.VOs
{
    /// <summary>
    /// This class represent the information characteristics of the VO
    /// </summary>
	public class MultiInstanceLoopCardinalityVO : IValueObject
    {
        #region Properties

		[ReferencingMethod(ReferencingMethodType.ById)]
        private SimpleXpathVO _loopCardinalityXPath;

		[ReferencingMethod(ReferencingMethodType.ById)]
        public SimpleXpathVO LoopCardinalityXPath
        {
            get { return _loopCardinalityXPath; }
            set { _loopCardinalityXPath = value; }
        }

        #endregion
		   		
		#region Constructor methods	

		/// <summary>
		/// No parameterless constructor is declared, so every instance is created with an xpath
		/// argument, which may be null; it is stored through the property setter.
		/// </summary>
		public MultiInstanceLoopCardinalityVO(SimpleXpathVO loopCardinalityXPathValue)	
        {
			LoopCardinalityXPath = loopCardinalityXPathValue;
        }

        #endregion
	}

}
