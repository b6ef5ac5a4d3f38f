using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using PrireNor.Commons.CryptographyServices;
using System.Collections.Generic;

namespace PrireNor.EntityManager.Cryptography
{
    /// <summary>
    /// Registered as a singleton, so every request for this factory shares one mapping and one
    /// injector.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class CryptographyParametersFactoryKeyTypeMapping : FactoryBase<ECryptographyParameters, ICryptographyParametersLoader>, ICryptographyParametersFactory
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CryptographyParametersFactoryKeyTypeMapping"/> class.
        /// </summary>
        /// <param name="injector">The injector to instantiate the object dependencies.</param>
        public CryptographyParametersFactoryKeyTypeMapping(Prirenor.Injection.IDependencyInjector injector)
            : base(injector)
        {
        }

        /// <summary>
        /// Gets the key-type mapping. This defines what is the actual type of the instance that is constructed when a type name is passed.
        /// </summary>
        /// <value>The key-type mapping.</value>
        protected override Dictionary<ECryptographyParameters, TypeBinding<ICryptographyParametersLoader>> Types
        {
            get
            {
                // A new dictionary is built on every read, so each lookup sees a fresh mapping. An
                // enum value missing from it has no loader bound to it.
                var mapping = new Dictionary<ECryptographyParameters, TypeBinding<ICryptographyParametersLoader>>
                {
                    { ECryptographyParameters.AttributeParameters, Bind.To<AttributeCryptographyParameters>() },
                    { ECryptographyParameters.PasswordParameters, Bind.To<PasswordCryptographyParameters>() }
                };
                return mapping;
            }
        }
    }
}
