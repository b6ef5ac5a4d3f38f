/*
 * Maps each ECryptType to the encryptor class that handles it, so callers can get an IEncryptBase
 * by type. Types supplies the binding table to the FactoryBase base class, and the injector
 * reaches that base through the constructor. ECryptType values missing from the table, NONE among
 * them, have no binding here.
 */
using PrireNor.Commons.Encrypt.Implementation.CryptographyOptions;
using PrireNor.Commons.Encrypt.Implementation.Hashing.Algorithm;
using PrireNor.Commons.Encrypt.Implementation.Symmetrical.Algorithm;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using System.Collections.Generic;

namespace PrireNor.Commons.Encrypt
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class EncryptFactory : FactoryBase<ECryptType, IEncryptBase>, IEncryptFactory
    {
        public EncryptFactory(IDependencyInjector dependencyInjector)
            : base(dependencyInjector) { }

        /// <summary>
        /// The getter builds a new dictionary on every read. Adding an algorithm means adding both
        /// an ECryptType member and an entry here.
        /// </summary>
        protected override Dictionary<ECryptType, Bind.TypeBinding<IEncryptBase>> Types
        {
            get
            {
                return new Dictionary<ECryptType, Bind.TypeBinding<IEncryptBase>>
                {
                    { ECryptType.CRYPT_1_PRIRENOR, Bind.To<SymmetricalDES>() },
                    { ECryptType.CRYPT_2_PRIRENOR, Bind.To<HasingSHA512>() },
                    { ECryptType.CRYPT_3_PRIRENOR, Bind.To<CryptographyOptionsAlgorithm>() },
                    { ECryptType.CRYPT_4_PRIRENOR, Bind.To<SymmetricalAES>() },
                    { ECryptType.CRYPT_5_PRIRENOR, Bind.To<SymmetricalAESGCM>() }
                };
            }
        }
    }
}
