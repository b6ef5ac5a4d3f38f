using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.MultiInstanceProperty.MultiInstanceLoopCardinality.ManagerVO;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.MultiInstanceProperty.MultiInstanceLoopCardinality.VOs
{
    /// <summary>
    /// This class extends from the ValueObjectWrapper class
    /// </summary>
	public class MultiInstanceLoopCardinalityVOWrapper : ValueObjectWrapper<PrireNor.PL.Entities.PrireNorObjects.Processes.MultiInstanceProperty, MultiInstanceLoopCardinalityVO, MultiInstanceLoopCardinalityManagerVO, string>
    {
		#region Constructor methods

		/// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="multiInstanceProperty">MultiInstanceProperty</param>
        /// <param name="serializeFormat">Serialize Format</param>
        /// <param name="persistenceManager">Persistence Manager</param>
		public MultiInstanceLoopCardinalityVOWrapper(PrireNor.PL.Entities.PrireNorObjects.Processes.MultiInstanceProperty multiInstanceProperty, string serializeFormat, IPersistenceManager persistenceManager)
			: base(multiInstanceProperty, serializeFormat, persistenceManager)
		{
		}

		/// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="multiInstanceProperty">MultiInstanceProperty</param>
        /// <param name="multiInstanceLoopCardinalityVO">MultiInstanceLoopCardinalityVO</param>		
        /// <param name="persistenceManager">Persistence Manager</param>
        public MultiInstanceLoopCardinalityVOWrapper(PrireNor.PL.Entities.PrireNorObjects.Processes.MultiInstanceProperty multiInstanceProperty, MultiInstanceLoopCardinalityVO multiInstanceLoopCardinalityVO, IPersistenceManager persistenceManager)
            : base(multiInstanceProperty, multiInstanceLoopCardinalityVO, persistenceManager)
        { }        

        #endregion
	}
	
}
