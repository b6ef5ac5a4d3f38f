/*
 * Maps each MultilanguageManagerType key to the multilanguage manager implementation that the
 * inherited factory base creates through the dependency injector. Default binds to
 * DefaultResourceMultilanguageManager and Precalculated binds to
 * DBPrecalculatedResourceMultilanguageManager. The explicit IFactory members only forward to the
 * base methods of the same name, so the lookup and creation behaviour is FactoryBase's.
 */
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;

namespace PrireNor.Resources.Multilanguage
{
    /// <summary>
    /// Registered with a single-instance lifetime, so consumers share one factory object.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.SingleInstance)]
    internal class MultilanguageManagerFactory
        : FactoryBase<MultilanguageManagerType, IMultilanguageManager>,
            IMultilanguageManagerFactory
    {
        #region Constructors

        public MultilanguageManagerFactory(IDependencyInjector injector) : base(injector)
        {
        }

        #endregion

        #region Protected Properties

        /// <summary>
        /// A new dictionary is built on every read; a manager type with no entry here has no
        /// binding.
        /// </summary>
        protected override Dictionary<MultilanguageManagerType, TypeBinding<IMultilanguageManager>> Types
        {
            get
            {
                return new Dictionary<MultilanguageManagerType, TypeBinding<IMultilanguageManager>>
                {
                    {MultilanguageManagerType.Default, Bind.To<DefaultResourceMultilanguageManager>()},
                    {MultilanguageManagerType.Precalculated, Bind.To<DBPrecalculatedResourceMultilanguageManager>()},
                };
            }
        }

        #endregion

        #region IMultilanguageManagerFactory Members

        IMultilanguageManager IFactory<MultilanguageManagerType, IMultilanguageManager>.GetInstance(
            MultilanguageManagerType key)
        {
            return base.GetInstance(key);
        }

        bool IFactory<MultilanguageManagerType, IMultilanguageManager>.TryGetInstance(MultilanguageManagerType key,
            out IMultilanguageManager instance)
        {
            return base.TryGetInstance(key, out instance);
        }

        Dictionary<MultilanguageManagerType, IMultilanguageManager>
            IFactory<MultilanguageManagerType, IMultilanguageManager>.GetAllInstances()
        {
            return base.GetAllInstances();
        }

        /// <summary>
        /// The assisted fields are passed unchanged to the base overload for building the instance.
        /// </summary>
        IMultilanguageManager IFactory<MultilanguageManagerType, IMultilanguageManager>.GetInstance(
            MultilanguageManagerType key, params System.Func<object, object>[] assistedFields)
        {
            return base.GetInstance(key, assistedFields);
        }

        #endregion
    }
}
