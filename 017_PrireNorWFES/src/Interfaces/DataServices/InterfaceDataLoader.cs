/*
 * Loads an interface instance by id and fills in everything needed to run it. The stored instance
 * JSON is deserialized first. Its interface definition is read from the global cache, or fetched
 * from the facade and then cached. Mapping versions are recorded, and mapping JSON is loaded only
 * for Debug versions. Finally the environment is attached and error transition ids are copied. The
 * facade and mapping controller come from the constructor and are shared by every call, since the
 * class is registered as a single instance.
 */
using System;
using PrireNor.WFES.Interfaces.Model;
using PrireNor.Web.Interfaces.MappingComponent;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Services.Systems.Interfaces;
using Newtonsoft.Json;
using PrireNor.Cache;

namespace PrireNor.WFES.Interfaces.DataServices
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.SingleInstance)] 
    internal class InterfaceDataLoader : IInterfaceDataLoader
    {

        #region Fields

        private Prirenor.MD.Services.Systems.Interfaces.IInterfaceServiceFacade _interfaceServicesFacade;
        private IMappingController _mappingController;
        #endregion Fields

        #region Constructor
        
        public InterfaceDataLoader(IInterfaceServiceFacade interfaceServicesFacade, IMappingController mappingController)
        {
            _interfaceServicesFacade = interfaceServicesFacade;
            _mappingController = mappingController;
        }

        #endregion Constructor

        #region Interface Implementation
        /// <summary>
        /// Loads the interface instance data.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>InterfaceInstance with all the data loaded</returns>
        /// <exception cref="System.ArgumentException">Id must be not Empty;id</exception>
        public InterfaceInstance LoadInterfaceInstanceData(Guid id)
        {
            // An empty id is rejected before any service call is made.
            if(id.Equals(Guid.Empty)){
                throw new ArgumentException("Id must be not Empty", "id");
            }
            //Load interface instance
            var interfaceInstance = JsonConvert.DeserializeObject<InterfaceInstance>(_interfaceServicesFacade.GetInterfaceInstance(id).Json);


            //Load interface
            var interfaceId = interfaceInstance.InterfaceRef.Baref.Id;
            // The interface id as a string is the cache key, used both for the lookup and for the
            // add below.
            var keyCache = interfaceId.ToString();

            var itfEntity = (Prirenor.MD.BusinessEntities.Systems.Interfaces.Interface)CCacheManager
                .GlobalCache.GetData("ITC", keyCache);

            // On a cache miss the entity is fetched and stored, so later loads of any instance of
            // the same interface skip the facade call.
            if (itfEntity == null)
            {
                itfEntity = _interfaceServicesFacade.GetInterface(interfaceId);
                CCacheManager.GlobalCache.Add("ITC", keyCache, itfEntity);
            }

            // The cached entity's Json is deserialized on every call, so each loaded instance gets
            // its own Interface object rather than sharing one.
            interfaceInstance.Interface = JsonConvert.DeserializeObject<PrireNor.WFES.Interfaces.Model.Interface>(itfEntity.Json);

            // Load mappings
            if (interfaceInstance.InputMappingRef != null)
            {
                // The version is always recorded when a reference exists; mapping JSON is loaded
                // only for Debug, so for other versions InputMapping is not set here.
                interfaceInstance.InputMappingVersion = _mappingController.GetVersion(interfaceInstance.InputMappingRef.Baref.Id);
                if (interfaceInstance.InputMappingVersion == Web.Interfaces.MappingComponent.Model.MappingVersion.Debug)
                {
                    var mapping = _interfaceServicesFacade.GetMapping(
                        interfaceInstance.InputMappingRef.Baref.Id);
                    interfaceInstance.InputMapping = mapping.Json;
                }
            }

            if (interfaceInstance.OutputMappingRef != null)
            {
                interfaceInstance.OutputMappingVersion = _mappingController.GetVersion(interfaceInstance.OutputMappingRef.Baref.Id);
                if (interfaceInstance.OutputMappingVersion == Web.Interfaces.MappingComponent.Model.MappingVersion.Debug)
                {
                    var mapping = _interfaceServicesFacade.GetMapping(
                        interfaceInstance.OutputMappingRef.Baref.Id);
                    interfaceInstance.OutputMapping = mapping.Json;
                }
            }


            // The environment is looked up by the interface entity's id, not by the instance id.
            var interfaceEnviroment = _interfaceServicesFacade.GetInterfaceEnviromentByInterface(
                itfEntity.Id);
            
            interfaceInstance.Interface.Environment =
                JsonConvert.DeserializeObject<InterfaceEnvironment>(interfaceEnviroment.Json);

            // For every error whose TransitionRef is present with a non-empty id, that id is
            // copied into Transition; other errors keep their existing Transition value.
            foreach (var parameter in interfaceInstance.Serviceparams)
            {
                if (parameter.Error != null)
                {
                    foreach (var error in parameter.Error)
                    {
                        if (error.TransitionRef != null)
                        {
                            if (!error.TransitionRef.Baref.Id.Equals(Guid.Empty))
                            {
                                error.Transition = error.TransitionRef.Baref.Id;
                            }
                        }
                    }
                }
            }

            return interfaceInstance;
        }

        #endregion
    }
}
