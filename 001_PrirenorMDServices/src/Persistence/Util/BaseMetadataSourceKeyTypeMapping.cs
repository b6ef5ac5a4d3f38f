/*
 * Shared helper for key-type maps. Register creates a throwaway metadata object only to read its
 * Type, then binds that key to the given source class, so every registered entity needs a public
 * parameterless constructor.
 */
using System;

using Prirenor.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Injection.MapFactory;
using Prirenor.MD.Persistence;

namespace Prirenor.MD.Services.Persistence.Util
{
    internal class BaseMetadataSourceKeyTypeMapping
    {
        protected void Register<TMetadataObject, TMetadataSource>(KeyTypeMap<Objects, 
            IMetadataSource> keyTypeMap)
            where TMetadataObject : IMetadataObject
            where TMetadataSource : class, IMetadataSource<TMetadataObject>
        {
            TMetadataObject metaobject = System.Activator.CreateInstance<TMetadataObject>();
            keyTypeMap.Add<TMetadataSource>(metaobject.Type, Bind.To<TMetadataSource>());
        }
    }
}
