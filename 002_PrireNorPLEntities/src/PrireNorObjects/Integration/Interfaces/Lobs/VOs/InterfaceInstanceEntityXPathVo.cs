/*
 * Pairs an interface instance with a value object that carries one SOA simple XPath with scopes.
 * InterfaceInstanceEntityXPathVo only stores the wrapper it is given and exposes it through XPath.
 * InterfaceInstanceEntityXPathVoWrapper ties that value object to its InterfaceInstance and
 * persistence manager through ValueObjectWrapper.
 */
using System.Xml.Serialization;

using PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.ManagerVOs;
using PrireNor.PL.Entities.Commons.XPaths.SOAXPathSimpleWithScopes.VOs;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.VOs{
    public class InterfaceInstanceEntityXPathVo : IValueObject{

        private readonly SOAXPathSimpleWithScopesWrapper _wrapper;

        /// <summary>
        /// The wrapper is set once here and cannot be replaced, since the field is readonly and
        /// XPath has no setter.
        /// </summary>
        public InterfaceInstanceEntityXPathVo(SOAXPathSimpleWithScopesWrapper wrapper){
            _wrapper = wrapper;
        }

        public SOAXPathSimpleWithScopesWrapper XPath
        {
            get { return _wrapper; }
        }
    }

    public class InterfaceInstanceEntityXPathVoWrapper : ValueObjectWrapper<InterfaceInstance, InterfaceInstanceEntityXPathVo, InterfaceInstanceEntityXPathManagerVo, string>
    {
        /// <summary>
        /// This constructor hands the base class serialized text, and the one below an already
        /// built value object. Both also pass the owning instance and the persistence manager.
        /// </summary>
        public InterfaceInstanceEntityXPathVoWrapper(InterfaceInstance bussinessEntity, string formatSerialize, IPersistenceManager persistenceManager)
            : base(bussinessEntity, formatSerialize, persistenceManager){
        }

        public InterfaceInstanceEntityXPathVoWrapper(InterfaceInstance bussinessEntity, InterfaceInstanceEntityXPathVo valueObject, IPersistenceManager persistenceManager)
            : base(bussinessEntity, valueObject, persistenceManager){}
    }
}
