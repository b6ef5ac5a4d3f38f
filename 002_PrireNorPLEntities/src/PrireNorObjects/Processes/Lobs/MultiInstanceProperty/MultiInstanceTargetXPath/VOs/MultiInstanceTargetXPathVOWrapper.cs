using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.MultiInstanceProperty.MultiInstanceTargetXPath.ManagerVO;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.MultiInstanceProperty.MultiInstanceTargetXPath.VOs
{
    /// <summary>
    /// This class extends from the ValueObjectWrapper class
    /// </summary>
	public class MultiInstanceTargetXPathVOWrapper : ValueObjectWrapper<PrireNor.PL.Entities.PrireNorObjects.Processes.MultiInstanceProperty, MultiInstanceTargetXPathVO, MultiInstanceTargetXPathManagerVO, string>
    {
		#region Constructor methods

		/// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="multiInstanceProperty">MultiInstanceProperty</param>
        /// <param name="serializeFormat">Serialize Format</param>
        /// <param name="persistenceManager">Persistence Manager</param>
		public MultiInstanceTargetXPathVOWrapper(PrireNor.PL.Entities.PrireNorObjects.Processes.MultiInstanceProperty multiInstanceProperty, string serializeFormat, IPersistenceManager persistenceManager)
			: base(multiInstanceProperty, serializeFormat, persistenceManager)
		{
		}

		/// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="multiInstanceProperty">MultiInstanceProperty</param>
        /// <param name="multiInstanceTargetXPathVO">MultiInstanceTargetXPathVO</param>		
        /// <param name="persistenceManager">Persistence Manager</param>
        public MultiInstanceTargetXPathVOWrapper(PrireNor.PL.Entities.PrireNorObjects.Processes.MultiInstanceProperty multiInstanceProperty, MultiInstanceTargetXPathVO multiInstanceTargetXPathVO, IPersistenceManager persistenceManager)
            : base(multiInstanceProperty, multiInstanceTargetXPathVO, persistenceManager)
        { }        

        #endregion
	}
	
}
