using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace PrireNor.Commons.Cloning
{
    public static class CloningExtention
    {
        /// <summary>
        /// Clones the object serializable. 
        /// </summary>
        /// <typeparam name="T">The type</typeparam>
        /// <param name="obj">The object to clone</param>
        /// <returns>The object cloned</returns>
        public static T CloneObjectSerializable<T>(this T obj) where T : class
        {
            // Deep copy through binary serialization. Every object in the graph must be
            // [Serializable], or Serialize throws SerializationException.
            using (var ms = new MemoryStream())
            {
                var bf = new BinaryFormatter();
                bf.Serialize(ms, obj);
                // The stream is rewound so Deserialize reads from the start and not from the end
                // of what was just written.
                ms.Position = 0;
                var returnObject = bf.Deserialize(ms);
                ms.Close();
                return (T)returnObject;
            }
        }
    }
}
