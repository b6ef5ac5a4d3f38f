using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.MultiInstanceGroupXPath.VOs;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.MultiInstanceGroupXPath.ManagerVO;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.MultiInstanceGroupXPath.VOs
{
    /// <summary>
    /// This class extends from the ValueObjectWrapper class
    /// </summary>
	public class MultiInstanceGroupXpathVOWrapper : ValueObjectWrapper<MultiInstanceGroup, MultiInstanceGroupXPathVO, MultiInstanceGroupXPathManagerVO, string>
    {
		#region Constructor methods

		/// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="multiInstanceGroup">MultiInstanceGroup</param>
        /// <param name="serializeFormat">Serialize Format</param>
        /// <param name="persistenceManager">Persistence Manager</param>
		public MultiInstanceGroupXpathVOWrapper(MultiInstanceGroup multiInstanceGroup, string serializeFormat, IPersistenceManager persistenceManager)
			: base(multiInstanceGroup, serializeFormat, persistenceManager)
		{
		}

		/// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="multiInstanceGroup">MultiInstanceGroup</param>
        /// <param name="multiInstanceGroupVO">MultiInstanceGroupVO</param>		
        /// <param name="persistenceManager">Persistence Manager</param>
        public MultiInstanceGroupXpathVOWrapper(MultiInstanceGroup multiInstanceGroup, MultiInstanceGroupXPathVO multiInstanceGroupVO, IPersistenceManager persistenceManager)
            : base(multiInstanceGroup, multiInstanceGroupVO, persistenceManager)
        { }

        #endregion
	}
	
}
