// Port of PrireNor.DataServices.Rules.Policies.SerializerFactoryManager (086) to the Prirenor.BusinessEntities value objects the
// JSON policy mappers use; 086's version works on the PrireNor.BusinessEntities ones.
namespace Prirenor.Metadata.BusinessRules.Policies
{
    public class SerializerFactoryManager : ISerializerFactoryManager
    {
        private static SerializerFactoryManager _instance = new SerializerFactoryManager(); 
        
        public static SerializerFactoryManager Instance
        {
            get { return SerializerFactoryManager._instance; }
        }

        private SerializerFactoryManager()
        {
        }

        /// <summary>
        /// A null version selects the old factory; 0 and every unknown version fall back to
        /// SerializerFactory_0.
        /// </summary>
        public ISerializerFactory GetSerializerFactory(int? version)
        {
            if (!version.HasValue)
            {
                return new SerializerFactory_Old();
            }

            switch (version.Value)
            {
                case 0:
                    return new SerializerFactory_0();
            }

            return new SerializerFactory_0();
        }
    }
}
