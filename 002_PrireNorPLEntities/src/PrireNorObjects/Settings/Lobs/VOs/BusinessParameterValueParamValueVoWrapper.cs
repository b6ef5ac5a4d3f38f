/*
 * Binds a BusinessParameterValue entity, its value object and
 * BusinessParameterValueParamValueManagerVo into the ValueObjectWrapper base, with string as the
 * stored form. It adds no logic of its own.
 */
using System.Diagnostics.CodeAnalysis;
using PrireNor.PL.Entities.PrireNorObjects.Settings.Lobs.ManagerVOs;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Settings.Lobs.VOs
{
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    public class BusinessParameterValueParamValueVoWrapper : ValueObjectWrapper<BusinessParameterValue, BusinessParameterValueParamValueVo, BusinessParameterValueParamValueManagerVo, string>
    {
        /// <summary>
        /// Builds the wrapper from the stored string form.
        /// </summary>
        public BusinessParameterValueParamValueVoWrapper(BusinessParameterValue bussinessEntity, string formatSerialize, IPersistenceManager persistenceManager)
            : base(bussinessEntity, formatSerialize, persistenceManager)
        {
        }

        /// <summary>
        /// Builds the wrapper from an existing value object instead of a string.
        /// </summary>
        public BusinessParameterValueParamValueVoWrapper(BusinessParameterValue bussinessEntity, BusinessParameterValueParamValueVo valueObject, IPersistenceManager persistenceManager)
            : base(bussinessEntity, valueObject, persistenceManager)
        {
        }
    }
}
