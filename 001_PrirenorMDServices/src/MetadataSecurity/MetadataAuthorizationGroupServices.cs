using System;
using System.Collections.Generic;
using Prirenor.MD.BusinessEntities.MetadataSecurity;
using Prirenor.MD.Catalog;
using Prirenor.MD.Persistence;
using Prirenor.MD.Services;
using Prirenor.MD.Services.MetadataSecurity;
using Prirenor.Injection.Attributes;

namespace Prirenor.MD.Services.MetadataSecurity
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class MetadataAuthorizationGroupServices : ServiceBase<MetadataAuthorizationGroup>, IMetadataAuthorizationGroupServices
    {
        /// <summary>
        /// Used to replace user members with the full user objects when a group is loaded.
        /// </summary>
        private IMetadataAuthorizationUserServices _userServices;

        public MetadataAuthorizationGroupServices(ICatalogServices catalogService,
            IMetadataAuthorizationUserServices userServices)
            : base(catalogService)
        {
            _userServices = userServices;
        }

        /// <summary>
        /// Get all groups including its members
        /// </summary>
        /// <returns></returns>
        public List<MetadataAuthorizationGroup> GetAll()
        {
            // A null result from the base class becomes an empty list, so callers never receive
            // null.
            var groups = base.GetAll() ?? new List<MetadataAuthorizationGroup>();
            foreach (var group in groups)
	        {
                GetIntegrants(group);
	        }

            return groups;
        }

        /// <summary>
        /// Get a group by its identifier including its members
        /// </summary>
        /// <returns></returns>
        public MetadataAuthorizationGroup GetById(Guid id)
        {
            // An unknown id gives an empty group instead of null, which is then passed through
            // GetIntegrants.
            var group = base.GetById(id) ?? new MetadataAuthorizationGroup();

            GetIntegrants(group);

            return group;
        }

        /// <summary>
        /// Verifies wheter a integrant is (or not) included in a group using recursion.
        /// </summary>
        /// <param name="integrantToFind">Integrant identifier</param>
        /// <param name="group">Group of integrant</param>
        /// <returns></returns>
        public bool ExistsIntegrantInGroup(Integrant integrantToFind, MetadataAuthorizationGroup group)
        {
            //Obtenemos todos los integrantes (ya sea user o grupo) del grupo 
            List<IntegrantItem> integrants = base.GetById(group.Id).Integrants;

            // A direct entry for the integrant decides the result on its own, even when that entry
            // is an exclusion, and nested groups are then not searched.
            bool include = false;

            //Obtenemos el integrante buscado que se encuentre directamente en el grupo como hijo
            IntegrantItem integrant =
                integrants.Find(integrantItem => integrantItem.Integrant.Id.CompareTo(integrantToFind.Id) == 0);

            //Obtenemos si es incluido o no (Excluido)dependiendo del campo "include"
            if (integrant != null)
                include = integrant.Include;
            else
            {
                //Buscamos el integrante en los integrantes que sean grupos en esta instancia
                foreach (IntegrantItem integrantGroup in integrants)
                {
                    // Only included child groups are searched; an excluded group hides every
                    // member beneath it.
                    if ((integrantGroup.Integrant as MetadataAuthorizationGroup) != null && integrantGroup.Include)
                    {
                        //Si existe dentro de un grupo ya no es necesario seguir verificando
                        include = ExistsIntegrantInGroup(integrantToFind, (MetadataAuthorizationGroup)integrantGroup.Integrant);
                        // The first nested group that includes the integrant ends the search; a
                        // false result from one group lets the loop go on to the next.
                        if (include)
                            break;
                    }
                }
            }

            return include;
        }

        /// <summary>
        /// Verifies wheter an user is (or not) included in a group using recursion.
        /// </summary>
        /// <param name="group">Group of integrant</param>
        /// <returns> Return true if there is any enable user. False otherwise.</returns>
        public bool ExistsEnabledUserIntegrantInGroup(MetadataAuthorizationGroup group)
        {
            // Members are read again from the store, so the group passed in only supplies its Id.
            List<IntegrantItem> integrants = base.GetById(group.Id).Integrants;
            bool flag = false;
            foreach (IntegrantItem integrantItem in integrants)
            {
                // An included user in this group, or in any included nested group, makes the
                // result true; excluded members are skipped.
                if ((integrantItem.Integrant as MetadataAuthorizationUser) != null && integrantItem.Include == true)
                {
                    flag = true;
                    break;
                }
                else if ((integrantItem.Integrant as MetadataAuthorizationGroup) != null && integrantItem.Include == true)
                {
                    if (this.ExistsEnabledUserIntegrantInGroup((MetadataAuthorizationGroup)integrantItem.Integrant))
                    {
                        flag = true;
                        break;
                    }
                }
            }

            return flag;
        }

        /// <summary>
        /// Each group or user member is replaced with the entity loaded by its Id; members of any
        /// other type are left as they are. Nested groups are loaded through the base class, so
        /// their own members are not resolved here.
        /// </summary>
        private void GetIntegrants(MetadataAuthorizationGroup group)
        {
            foreach (var integrant in group.Integrants)
            {
                if (integrant.Integrant as MetadataAuthorizationGroup != null)
                {
                    integrant.Integrant = (Integrant)base.GetById(integrant.Integrant.Id);
                }
                else if (integrant.Integrant as MetadataAuthorizationUser != null)
                {
                    integrant.Integrant = _userServices.GetById(integrant.Integrant.Id);
                }
            }
        }

    }
}
