/*
 * Loads a stored mapping by its id and returns its JSON text after Newtonsoft has parsed and
 * re-serialized it.
 */
using Prirenor.Injection.Attributes;
using Prirenor.MD.Services.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace PrireNor.MappingComponent.Services
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    class MappingDataLoaderService : IMappingDataLoaderService
    {
        IMappingServices _mappingServices;
        IMappingResourceServices _mappingResourceServices;

        public MappingDataLoaderService(IMappingServices mappingServices,
                                        IMappingResourceServices mappingResourceServices)
        {
            _mappingServices = mappingServices;
            _mappingResourceServices = mappingResourceServices;
        }

        public string LoadMapping(Guid guid)
        {
            var configMappingObject = _mappingServices.GetById(guid);
            var jsonMapping = configMappingObject.Json;
            // Parsing throws on invalid JSON, and JObject.ToString() writes the text back
            // indented.
            var mappingLoaded = JObject.Parse(jsonMapping).ToString();
            return mappingLoaded;

        }


    }
}
