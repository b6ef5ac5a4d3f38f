/*
 * Pairs an interface parameter with a value object that carries one SOA simple XPath with scopes.
 * InterfaceParameterEntityXPathVo only stores the wrapper it is given and exposes it through
 * XPath. InterfaceParamEntityXPathVoWrapper ties that value object to its InterfaceParameter and
 * persistence manager through ValueObjectWrapper.
 */
using System.Xml.Serialization;

using PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.ManagerVOs;
using PrireNor.PL.Entities.Commons.XPaths.SOAXPathSimpleWithScopes.VOs;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.VOs
{
    public class InterfaceParameterEntityXPathVo : IValueObject{

        private readonly SOAXPathSimpleWithScopesWrapper _wrapper;

        /// <summary>
        /// The wrapper is fixed at construction, since the field is readonly and XPath has no
        /// setter.
        /// </summary>
        public InterfaceParameterEntityXPathVo(SOAXPathSimpleWithScopesWrapper wrapper)
        {
            _wrapper = wrapper;
        }

        public SOAXPathSimpleWithScopesWrapper XPath
        {
            get { return _wrapper; }
        }
    }

    public class InterfaceParamEntityXPathVoWrapper : ValueObjectWrapper<InterfaceParameter, InterfaceParameterEntityXPathVo, InterfaceParameterEntityXPathManagerVo, string>
    {
        /// <summary>
        /// This constructor gives the base class serialized text, and the one below an already
        /// built value object, each with the owning parameter and persistence manager.
        /// </summary>
        public InterfaceParamEntityXPathVoWrapper(InterfaceParameter bussinessEntity, string formatSerialize, IPersistenceManager persistenceManager)
            : base(bussinessEntity, formatSerialize, persistenceManager)
        {
        }

        public InterfaceParamEntityXPathVoWrapper(InterfaceParameter bussinessEntity, InterfaceParameterEntityXPathVo valueObject, IPersistenceManager persistenceManager)
            : base(bussinessEntity, valueObject, persistenceManager) { }
    }
}
