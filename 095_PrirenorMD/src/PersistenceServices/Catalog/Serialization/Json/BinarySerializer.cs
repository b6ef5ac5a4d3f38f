namespace Prirenor.MD.PersistenceServices.Catalog.Serialization.Json
{
    using System;
    using System.Reflection;

    using Prirenor.Catalog;
    using Prirenor.Catalog.BackwardCompatibility.Interfaces;
    using Prirenor.MD.Catalog.Serialization;

    /// <summary>
    /// Provides as functionality for Serialize/Deserialize process
    /// </summary>
    internal class BinarySerializer : ISerializer
    {
        /// <summary>
        /// Deserializes the specified object.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T Deserialize<T>(CatalogObject obj) where T : IMetadataObject
        {
            // T needs a public parameterless constructor because the instance is created through
            // Activator.
            T result = Activator.CreateInstance<T>();
            result.Id = obj.Id;
            result.ParentId = obj.ParentId;
            result.DeployOnParent = obj.DeployOnParent;
            result.Name = obj.Name;

            // Content must be valid Base64, or Convert throws FormatException.
            byte[] value = Convert.FromBase64String(obj.Content);
            PropertyInfo[] properties = typeof(T).GetProperties();
            
            foreach (var property in properties)
            {
                // Only the first public property marked BinaryField receives the bytes, and any
                // later marked properties are never filled.
                if (property.GetCustomAttributes(typeof(BinaryField), false).Length > 0)
                {
                    property.SetValue(result, value);
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Serializes the specified object.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj">The object.</param>
        /// <returns></returns>
        public CatalogObject Serialize<T>(T obj) where T : IMetadataObject
        {
            // Binary objects are stored with version 0, since no schema is loaded for them.
            CatalogObject result = new CatalogObject(obj.Id, obj.ParentId, obj.Name, obj.Type, obj.DeployOnParent, 0);
            PropertyInfo[] properties = obj.GetType().GetProperties();

            foreach (var property in properties)
            {
                if (property.GetCustomAttributes(typeof(BinaryField), false).Length > 0)
                {                    
                    // If no property is marked, Content stays unset, and a null byte array makes
                    // ToBase64String throw.
                    var content = (byte[])property.GetValue(obj);
                    result.Content = Convert.ToBase64String(content);
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Set Custom Properties this method is not use now, because this serialization
        /// it not save "properties" for object
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <param name="be"></param>
        public void SetCustomProperties<T>(CatalogObject obj, T be)
            where T : IMetadataObject
        {
        }
    }
}
