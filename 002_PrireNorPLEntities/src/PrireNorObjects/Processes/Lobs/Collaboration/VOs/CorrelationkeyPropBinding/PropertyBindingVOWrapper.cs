/*
 * Binds a CorrelationPropertyBinding to its PropertyBindingVO through ValueObjectWrapper, with
 * PropertyBindingManagerVO as the manager and string as the stored form.
 */
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.ManagerVOs.CorrelationkeyPropBinding;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.CorrelationkeyPropBinding
{
	/// <summary>
	/// PropertyBindingVOWrapper.
	/// </summary>
	public class PropertyBindingVOWrapper : ValueObjectWrapper<CorrelationPropertyBinding, PropertyBindingVO, PropertyBindingManagerVO, string>
	{
		/// <summary>
		/// Takes a string form, which the base class receives unchanged.
		/// </summary>
		public PropertyBindingVOWrapper(CorrelationPropertyBinding correlationPropBinding, string serializeFormat, IPersistenceManager persistenceManager) : base(correlationPropBinding, serializeFormat, persistenceManager)
		{}

		/// <summary>
		/// Takes a ready PropertyBindingVO, passed unchanged to the base class.
		/// </summary>
		public PropertyBindingVOWrapper(CorrelationPropertyBinding correlationPropBinding, PropertyBindingVO propertyBindingVO, IPersistenceManager persistenceManager) : base(correlationPropBinding, propertyBindingVO, persistenceManager)
		{}
	}
}
