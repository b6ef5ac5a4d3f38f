/*
 * Hands out IKeyGenerator implementations chosen by key data type, through one factory instance
 * created when the type loads.
 */
namespace Prirenor.Persistence.KeyGenerator
{
    using System;
    using Prirenor.DA;
    using Prirenor.DA.Defs;

    public class KeyGeneratorFactory
    {
        private static KeyGeneratorFactory _instance = new KeyGeneratorFactory();

        public static KeyGeneratorFactory Instance()
        {
            return _instance;
        }

        private KeyGeneratorFactory()
        {
        }

        public IKeyGenerator GetKeyGenerator(EDataType keyType)
        {
            switch (keyType)
            {
                case EDataType.Int:
                    // A new adapter on each call holds no state; integer key state lives in
                    // CKeyGenerator's static fields.
                    return new IntKeyGenerator();
                case EDataType.Guid:
                    return new GuidKeyGenerator();
                default:
                    // Any other type, BigInt included, throws, so key columns must map to Int or
                    // Guid.
                    throw new Exception("Unsupported Key DataType: " + keyType.ToString());
            }
        }

    }
}
