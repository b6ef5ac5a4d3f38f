/*
 * Gives callers one entry point for interfaces, interface instances, environments, resources and
 * mappings, each handled by its own typed service passed in through the constructor. Most methods
 * reject a null object or an empty Guid and then forward to the matching service. Deleting an
 * instance cascades: the mappings named in its JSON and the resources parented to it are removed
 * first, then the instance itself. DeleteInterfaceInstanceByParentId and DeleteOrphanedInstances
 * both reuse that cascade. Several getters list children by parent id and then reload each child
 * by id, so callers get the GetById form of each item.
 */
using System;
using System.Collections.Generic;
using Prirenor.MD.BusinessEntities.Common;
using Prirenor.MD.BusinessEntities.Forms;
using Prirenor.MD.BusinessEntities.Systems.Interfaces;
using Prirenor.MD.Catalog;
using Prirenor.Injection.Attributes;
using Newtonsoft.Json.Linq;

namespace Prirenor.MD.Services.Systems.Interfaces
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class InterfaceServicesFacade : IInterfaceServiceFacade
    {
        private readonly IInterfaceServices<Interface> _interfaceServices;
        private readonly IInterfaceServices<InterfaceInstance> _interfaceServicesInstance;
        private readonly IInterfaceServices<InterfaceEnvironment> _interfaceServicesEnvironment;
        private readonly IInterfaceServices<InterfaceResource> _interfaceServicesResources;
        private readonly IInterfaceServices<Mapping> _mappingService;
        /// <summary>
        /// Used only by IsFormParent, to test whether a Guid names a Form or a SearchForm in the
        /// catalog.
        /// </summary>
        private readonly ICatalogServices _catalogServices;

        /// <summary>
        /// All six dependencies are stored as given, with no null checks.
        /// </summary>
        public InterfaceServicesFacade(
            IInterfaceServices<Interface> interfaceServices,
            IInterfaceServices<InterfaceInstance> interfaceServicesInstance,
            IInterfaceServices<InterfaceEnvironment> interfaceServicesEnvironment,
            IInterfaceServices<InterfaceResource> interfaceServicesResources, 
            IInterfaceServices<Mapping> mappingService,ICatalogServices catalogServices)
        {
            _interfaceServices = interfaceServices;
            _interfaceServicesInstance = interfaceServicesInstance;
            _interfaceServicesEnvironment = interfaceServicesEnvironment;
            _interfaceServicesResources = interfaceServicesResources;
            this._mappingService = mappingService;
            _catalogServices = catalogServices;
        }


        public void AddInterface(Interface interfaceToAdd)
        {
            if (interfaceToAdd == null)
            {
                throw new ArgumentNullException("interfaceToAdd");
            }

            _interfaceServices.Add(interfaceToAdd);
        }

        /// <summary>
        /// Unlike the getters, an empty Guid is not rejected here; it goes straight to ExistsById.
        /// </summary>
        public bool ExistsInterface(Guid idInterface)
        {
            return _interfaceServices.ExistsById(idInterface);
        }

        public void UpdateInterface(Interface interfaceToUpadate)
        {
            if (interfaceToUpadate == null)
            {
                throw new ArgumentNullException("interfaceToUpadate");
            }

            _interfaceServices.Update(interfaceToUpadate);
            
        }

        /// <summary>
        /// Removes only the interface record; instances, environments and resources under it are
        /// not touched by this method.
        /// </summary>
        public void DeleteInterface(Guid idInterface)
        {
            if (idInterface == Guid.Empty)
            {
                throw new ArgumentException("Argument must be not empty", "idInterface");
            }

            _interfaceServices.Delete(idInterface);
        }

        /// <summary>
        /// Returns only the first instance listed under the parent, or null when there is none; any
        /// further instances under the same parent are ignored.
        /// </summary>
        public InterfaceInstance GetInterfaceInstanceByParentId(Guid id)
        {
            if (id == Guid.Empty)
            {
                throw new ArgumentException("Argument must be not empty", "id");
            }


            Guid? parentId = id;

            List<InterfaceInstance> instances = _interfaceServicesInstance.GetByParentId(parentId);

            if (instances.Count > 0)
            {
                return instances[0];
            }

            return null;
        }

        public Interface GetInterface(Guid id)
        {
            if (id == Guid.Empty)
            {
                throw new ArgumentException("Argument must be not empty", "id");
            }

            return _interfaceServices.GetById(id);
        }

        /// <summary>
        /// Bridges an integer system id from the older data context to the Guid-keyed metadata: the
        /// old system record supplies the Guid that is used as the parent id of its interfaces.
        /// </summary>
        public List<Interface> GetBySystem(int idSystem)
        {
            PrireNor.BusinessEntities.Systems.PrireNorSystem oldSystem = PrireNor.DataServices.DataContext.Systems.GetObjectById<PrireNor.BusinessEntities.Systems.PrireNorSystem>(idSystem);
            var interfaces = _interfaceServices.GetByParentId(oldSystem.Guid);

            var aux = new List<Interface>();
            // Each listed interface is reloaded by id, so the result holds the GetById form of
            // every item, in listing order.
            foreach (var inteface in interfaces)
            {
                aux.Add(_interfaceServices.GetById(inteface.Id));
            }

            return aux;
        }

        public List<Interface> GetAllInterfaces()
        {
            return _interfaceServices.GetAll();
        }

        public bool ExistsInterfaceInstance(Guid idInterfaceInstance)
        {
            return _interfaceServicesInstance.ExistsById(idInterfaceInstance);
        }

        public void AddInterfaceInstance(InterfaceInstance instanceToAdd)
        {
            if (instanceToAdd == null)
            {
                throw new ArgumentNullException("instanceToAdd");
            }

            _interfaceServicesInstance.Add(instanceToAdd);
        }

        public void UpdateInterfaceInstance(InterfaceInstance instanceToUpadate)
        {
            if (instanceToUpadate == null)
            {
                throw new ArgumentNullException("instanceToUpadate");
            }

            _interfaceServicesInstance.Update(instanceToUpadate);
        }

        public void DeleteInterfaceInstance(Guid id)
        {
            if (id == Guid.Empty)
            {
                throw new ArgumentException("Argument must be not empty", "id");
            }

            // Delete interface instance Mapping

            InterfaceInstance instanceToDelete = GetInterfaceInstance(id);
            // The instance JSON may name an input mapping at inputmapping.baref.ref and an output
            // mapping at outputmapping.baref.ref. SelectToken returns null when a path is absent,
            // and that mapping is then skipped.
            JObject instanceJson = JObject.Parse(instanceToDelete.Json);
            JToken inputMappingJson = instanceJson.SelectToken("inputmapping.baref.ref");
            JToken outputMappingJson = instanceJson.SelectToken("outputmapping.baref.ref");
            // Only a scalar JValue counts as a mapping id. Its value is turned into text and
            // parsed with Guid.Parse, so text that is not a Guid throws a FormatException and
            // stops the cascade at that point.
            if (inputMappingJson != null && inputMappingJson is JValue)
            {
                DeleteMapping(Guid.Parse(((inputMappingJson as JValue).Value).ToString()));
            }
            if (outputMappingJson != null && outputMappingJson is JValue)
            {
                DeleteMapping(Guid.Parse(((outputMappingJson as JValue).Value).ToString()));
            }
            instanceToDelete = null;

            // Delete Interface Resources
            List<InterfaceResource> resourceList =  GetInterfaceResourceByInterfaceInstance(id);
            // Resources parented to this instance are removed one at a time through
            // DeleteInterfaceResource, before the instance itself.
            foreach (var resource in resourceList)
            {
                DeleteInterfaceResource(resource.Id);
            }


            

            // The instance is deleted last; an exception in any earlier step, such as a bad
            // mapping id, leaves the instance in place.
            _interfaceServicesInstance.Delete(id);
        }

        /// <summary>
        /// No empty-Guid check is made here. Each child instance goes through the full
        /// DeleteInterfaceInstance cascade, so its mappings and resources are removed as well.
        /// </summary>
        public void DeleteInterfaceInstanceByParentId(Guid id)
        {
            List<InterfaceInstance> instancesToRemove = _interfaceServicesInstance.GetByParentId(id);

            foreach (var interfaceInstance in instancesToRemove)
            {
                DeleteInterfaceInstance(interfaceInstance.Id);
            }
        }

        /// <summary>
        /// Also used by DeleteInterfaceInstance to read the JSON that holds the mapping references.
        /// </summary>
        public InterfaceInstance GetInterfaceInstance(Guid id)
        {
            if (id == Guid.Empty)
            {
                throw new ArgumentException("Argument must be not empty", "id");
            }

            return _interfaceServicesInstance.GetById(id);
        }

        public void AddInterfaceEnvironment(InterfaceEnvironment environmentToAdd)
        {
            if (environmentToAdd == null)
            {
                throw new ArgumentNullException("environmentToAdd");
            }

            _interfaceServicesEnvironment.Add(environmentToAdd);
        }

        public void UpdateInterfaceEnvironment(InterfaceEnvironment environmentToUpadate)
        {
            if (environmentToUpadate == null)
            {
                throw new ArgumentNullException("environmentToUpadate");
            }

            _interfaceServicesEnvironment.Update(environmentToUpadate);
        }

        public void DeleteInterfaceEnvironment(Guid id)
        {
            if (id == Guid.Empty)
            {
                throw new ArgumentException("Argument must be not empty", "id");
            }

            _interfaceServicesEnvironment.Delete(id);
        }

        /// <summary>
        /// Takes the first environment listed under the interface, if any, and reloads it by id.
        /// For example, with two environments listed, only environments[0] is reloaded and
        /// returned; with none, the result is null.
        /// </summary>
        public InterfaceEnvironment GetInterfaceEnviromentByInterface(Guid idInterface)
        {
            if (idInterface == Guid.Empty)
            {
                throw new ArgumentException("Argument must be not empty", "idInterface");
            }

            List<InterfaceEnvironment> environments = _interfaceServicesEnvironment.GetByParentId(idInterface);
          
            InterfaceEnvironment selectedEnvironment = null;

            if (environments.Count > 0)
            {
                selectedEnvironment = environments[0];
            }

            InterfaceEnvironment metaEnvironment = null;

            if (selectedEnvironment != null)
            {
                metaEnvironment = _interfaceServicesEnvironment.GetById(selectedEnvironment.Id);
            }
            return metaEnvironment;
        }

        public void AddInterfaceResource(InterfaceResource resourceToAdd)
        {
            if (resourceToAdd == null)
            {
                throw new ArgumentNullException("resourceToAdd");
            }

            _interfaceServicesResources.Add(resourceToAdd);
        }

        public void UpdateInterfaceResource(InterfaceResource resourceToUpadate)
        {
            if (resourceToUpadate == null)
            {
                throw new ArgumentNullException("resourceToUpadate");
            }

            _interfaceServicesResources.Update(resourceToUpadate);
        }

        /// <summary>
        /// Called by DeleteInterfaceInstance for each resource of the instance being removed.
        /// </summary>
        public void DeleteInterfaceResource(Guid id)
        {
            if (id == Guid.Empty)
            {
                throw new ArgumentException("Argument must be not empty", "id");
            }

            _interfaceServicesResources.Delete(id);
        }

        /// <summary>
        /// Lists the resources whose parent is the interface, then reloads each one by id; when
        /// none are listed, the result is an empty list rather than null.
        /// </summary>
        public List<InterfaceResource> GetInterfaceResourceByInterface(Guid idInterface)
        {
            if (idInterface == Guid.Empty)
            {
                throw new ArgumentException("Argument must be not empty", "idInterface");
            }

            List<InterfaceResource> resources2Load =  _interfaceServicesResources.GetByParentId(idInterface);
            List<InterfaceResource> metaResourceList = new List<InterfaceResource>();

            foreach (var resource2Load in resources2Load)
            {
                metaResourceList.Add(_interfaceServicesResources.GetById(resource2Load.Id));
            }

            return metaResourceList;
        }

        /// <summary>
        /// Same list-then-reload pattern, keyed by an interface instance id;
        /// DeleteInterfaceInstance uses it to find the resources to remove.
        /// </summary>
        public List<InterfaceResource> GetInterfaceResourceByInterfaceInstance(Guid idInterfaceInstance)
        {
            if (idInterfaceInstance == Guid.Empty)
            {
                throw new ArgumentException("Argument must be not empty", "idInterfaceInstance");
            }

            List<InterfaceResource> resources2Load = _interfaceServicesResources.GetByParentId(idInterfaceInstance);
            List<InterfaceResource> metaResourceList = new List<InterfaceResource>();

            foreach (var resource2Load in resources2Load)
            {
                metaResourceList.Add(_interfaceServicesResources.GetById(resource2Load.Id));
            }

            return metaResourceList;
        }

        public Mapping GetMapping(Guid idMapping)
        {
            if (idMapping == Guid.Empty)
            {
                throw new ArgumentException("Argument must be not empty", "idMapping");
            }

            return _mappingService.GetById(idMapping);
        }

        public void AddMapping(Mapping mapping)
        {
            if (mapping == null)
            {
                throw new ArgumentNullException("mapping");
            }

            _mappingService.Add(mapping);
        }

        /// <summary>
        /// Also called from DeleteInterfaceInstance with ids read from the instance JSON, so an
        /// empty Guid stored there raises this ArgumentException mid-cascade.
        /// </summary>
        public void DeleteMapping(Guid idMapping)
        {
            if (idMapping == Guid.Empty)
            {
                throw new ArgumentException("Argument must be not empty", "idMapping");
            }

            _mappingService.Delete(idMapping);

        }

        /// <summary>
        /// An instance is collected when it has no parent id at all, or when its parent is a Form
        /// or SearchForm and nothing refers to it at first level. Instances whose parent is any
        /// other kind of object are kept.
        /// </summary>
        public void DeleteOrphanedInstances()
        {
            List<InterfaceInstance> interfaces4Delete = new List<InterfaceInstance>();

            var instances = _interfaceServicesInstance.GetAll();
            foreach (var instance in instances)
            {
                if (!instance.ParentId.HasValue)
                {
                    interfaces4Delete.Add(instance);
                }
                else
                {
                    // From the moment that instance has a parent id exists, you need to check if the parent it's exists or if exists some 
                    // target reference.

                    Guid parentIdValue = instance.ParentId.Value;
                    if (IsFormParent(parentIdValue))
                    {
                        // A form-parented instance survives as long as
                        // ExistsTargetReferencesFirstLevel reports at least one reference to it.
                        if (!_interfaceServicesInstance.ExistsTargetReferencesFirstLevel(instance.Id))
                        {
                            interfaces4Delete.Add(instance);
                        }
                    }
                }
            }

            // Candidates are gathered first and deleted afterwards, so no deletion runs while the
            // GetAll result is still being enumerated. Each deletion uses the full cascade, so
            // mappings and resources go too.
            foreach (var interface4Delete in interfaces4Delete)
            {
                DeleteInterfaceInstance(interface4Delete.Id);
            }
        }

        /// <summary>
        /// Check if exists a parent, the valid type for the interface instances should be form or search form
        /// </summary>
        /// <param name="parentId"></param>
        /// <returns></returns>
        private bool IsFormParent(Guid parentId)
        {
            // Starts false and ORs in each check; short-circuiting skips the SearchForm lookup
            // once the id is found as a Form.
            bool isFormParent = false;

            isFormParent = isFormParent || _catalogServices.ExistsById<Form>(parentId);
            isFormParent = isFormParent || _catalogServices.ExistsById<SearchForm>(parentId);

            return isFormParent;
        }
    }
}
