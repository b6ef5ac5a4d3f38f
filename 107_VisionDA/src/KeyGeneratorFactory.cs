/*
 * Singleton factory that picks a key generator by data type: Int gives a new IntKeyGenerator, Guid
 * a new GuidKeyGenerator, and any other type throws. The single instance is created at static
 * initialization, and the private constructor prevents any other.
 */
namespace Vision.DA
{
    using System;
    using Vision.Defs;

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
                    return new IntKeyGenerator();
                case EDataType.Guid:
                    return new GuidKeyGenerator();
                default:
                    throw new Exception("Unsupported Key DataType: " + keyType.ToString());
            }
        }
    }
}
