using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using PrireNor.Authorization;
using PrireNor.Defs;
using PrireNor.Defs.ValueObjects;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.Metadata;
using PrireNor.WFES;

namespace PrireNor.BL
{
    /// <summary>
    /// Business-logic facade of the authorization: the per-user checks are handed on to 057's
    /// <see cref="UserAuthorization"/> built for the given credential.
    /// Members whose work is not known from the tree throw NotImplementedException (see the
    /// part's notes).
    /// </summary>
    public class CBLAuthorization : IBLAuthorization
    {
        public EntityPermissions GetEntityPermissions(ICredential oCredential, int idEntity, AuthorizationObjectType objectType = AuthorizationObjectType.ParametricEntities)
        {
            throw new NotImplementedException();
        }

        public QueryFormPermissions GetQueryFormPermissions(ICredential oCredential, int idQueryForm)
        {
            return new UserAuthorization(oCredential).GetQueryFormPermissions(idQueryForm);
        }

        public QueryFormPermissions GetQueryFormPermissions(ICredential oCredential, Guid guidQueryForm)
        {
            return new UserAuthorization(oCredential).GetQueryFormPermissions(guidQueryForm);
        }

        public ArrayList GetPageAccess(ICredential oCredential)
        {
            return new UserAuthorization(oCredential).GetPageAccess();
        }

        public ArrayList GetAdministrableEntities(ICredential oCredential)
        {
            return new UserAuthorization(oCredential).GetAdministrableEntities();
        }

        public DataTable GetAdministrableEntitiesList(ICredential oCredential)
        {
            throw new NotImplementedException();
        }

        public bool HasAccessToObject(Guid objectGuid, ICredential credential, AuthorizationObjectType objectType, AuthorizationPermissionType permission)
        {
            throw new NotImplementedException();
        }

        public bool HasAccessToPage(ICredential oCredential, AuthorizationPages oPage)
        {
            return new UserAuthorization(oCredential).HasAccess(oPage);
        }

        public bool HasAccessToApplication(ICredential credential, Guid? guidApplication)
        {
            throw new NotImplementedException();
        }

        public ArrayList GetWfClassAuthorizedItems(ICredential oCredential)
        {
            return new UserAuthorization(oCredential).GetWfClassAuthorizedItems();
        }

        public ArrayList GetWfClassAuthorizedItems(ICredential oCredential, AuthorizationPermissionType oAuthorizationPermission, AuthorizationObjectType oObjectType)
        {
            throw new NotImplementedException();
        }

        public ArrayList GetWFClassAuthorizedItemsWithoutInheritance(ICredential oCredential, AuthorizationPermissionType oAuthorizationPermission, AuthorizationObjectType oObjectType)
        {
            throw new NotImplementedException();
        }

        public ArrayList GetWfClassAuthorizedItems(ICredential oCredential, AuthorizationPermissionType oAuthorizationPermission, AuthorizationObjectType oObjectType, bool bVerifyAuthtoOnlySubProcAccess, bool? bAll = false)
        {
            throw new NotImplementedException();
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<int> GetAuthorizedApplications(ICredential oCredential)
        {
            return new UserAuthorization(oCredential).GetAuthorizedApplications();
        }

        public List<PrireNor.Defs.WFES.CApplicationVO> GetUserAuthorizedApplications(ICredential oCredential, bool loadDummyApp = false)
        {
            throw new NotImplementedException();
        }

        public List<PrireNor.Defs.WFES.CCategoryVO> GetUserCategories(ICredential oCredential, int idApplication, int idParentCategory)
        {
            throw new NotImplementedException();
        }

        public List<PrireNor.Defs.WFES.CCategoryVO> GetUserCategories(ICredential oCredential, int idApplication, int idParentCategory, bool onlyProcess)
        {
            throw new NotImplementedException();
        }

        public List<PrireNor.Defs.WFES.CCategoryVO> GetUserCategories(ICredential oCredential, int idApplication, int idParentCategory, bool onlyProcess, bool filterStartEvents, AuthorizationPermissionType permissionType, AuthorizationObjectType authObjecttype)
        {
            throw new NotImplementedException();
        }

        public List<PrireNor.Defs.WFES.CCategoryVO> GetUserCategoriesWithCaseSecurity(ICredential oCredential, int idApplication, int idParentCategory, bool onlyProcess, bool filterStartEvents, AuthorizationPermissionType permissionType, AuthorizationObjectType authObjecttype)
        {
            throw new NotImplementedException();
        }

        public List<PrireNor.Defs.WFES.CWorkflowClassVO> GetWfClassAuthorized(int idApplication, ICredential oCredential)
        {
            throw new NotImplementedException();
        }

        public DataTable getDefaultAssignationUserToAllProcess()
        {
            return CTorleLinager.getDefaultAssignationUserToAllProcess();
        }

        public int getDefaultAssignationUserToAllProcess(int idWFClass, int idOrganization)
        {
            return CTorleLinager.getDefaultAssignationUserToProcess(idWFClass, idOrganization);
        }

        public void setDefaultAssignationUserToProcess(int idWfClass, int idUser, int idOrganization)
        {
            CTorleLinager.setDefaultAssignationUserToProcess(idWfClass, idUser, idOrganization);
        }

        public void setDefaultAssignationUserToProcess(int idWfClass, Guid? guidUser, int idOrganization)
        {
            throw new NotImplementedException();
        }

        public AuthorizationJsonPermissionStatus IsPermissionGranted(AuthorizationObjectType objectType, long objectId, AuthorizationPermissionType permission, ICredential credential)
        {
            throw new NotImplementedException();
        }

        public AuthorizationJsonPermissionStatus IsPermissionGranted(AuthorizationObjectType objectType, Guid objectId, AuthorizationPermissionType permission, ICredential credential)
        {
            throw new NotImplementedException();
        }

        public AuthorizationObjectType GetAuthorizationObjectTypeFromEntity(int idEntity)
        {
            throw new NotImplementedException();
        }

        public List<int> GetAuthorizedWfClassFilters(ICredential oCredential)
        {
            return new UserAuthorization(oCredential).GetWfClassAuthorizedFilterItems();
        }

        public bool IsCaseCreationAuthorized(ICredential oCredential, int idWfClass)
        {
            throw new NotImplementedException();
        }

        public bool IsCaseCreationAuthorizedByWorkflowId(ICredential credential, int workflowId)
        {
            throw new NotImplementedException();
        }

        public bool IsCaseCreationAuthorized(ICredential credential, Guid idWfClass)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<CategoryInfoVO> GetTreeUserCategories(ICredential credential)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<CategoryInfoVO> GetTreeUserCategoriesWithLiveProcesses(ICredential credential)
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
        }
    }
}
