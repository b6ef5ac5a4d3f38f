using PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPreconditionDep.ManagerVO;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Policies.Lobs.CPreconditionDep.VOs
{
	/// <summary>
	/// CPreconditionDepVOWrapper
	/// </summary>
	public class CPreconditionDepVOWrapper : ValueObjectWrapper<Precondition, CPreconditionDepVO, CPreconditionDepManagerVO, byte[]>
	{
		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public CPreconditionDepVOWrapper(Precondition precondition, byte[] serializeFormat, IPersistenceManager persistenceManager)
			: base(precondition, serializeFormat, persistenceManager)
		{
		}

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="precondition"></param>
        /// <param name="cDesicionTableDepVO"></param>
        /// <param name="persistenceManager"></param>
        public CPreconditionDepVOWrapper(Precondition precondition, CPreconditionDepVO cDesicionTableDepVO, IPersistenceManager persistenceManager)
			: base(precondition, cDesicionTableDepVO, persistenceManager)
		{
		}

		#endregion
	}
}
