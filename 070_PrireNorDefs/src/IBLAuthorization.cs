using System;
using System.Collections;
using System.Collections.Generic;
using PrireNor.Defs.ValueObjects;
using System.Data;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.Metadata;

namespace PrireNor.Defs
{
    /// <summary>
    /// Disposable; callers should release each instance when they are done with it.
    /// </summary>
    public interface IBLAuthorization : IDisposable
    {
        /// <summary>
        /// When no object type is given the identifier is read as an entity.
        /// </summary>
        EntityPermissions GetEntityPermissions(ICredential oCredential, int idEntity, AuthorizationObjectType objectType = AuthorizationObjectType.ParametricEntities);

        QueryFormPermissions GetQueryFormPermissions(ICredential oCredential, int idQueryForm);

        QueryFormPermissions GetQueryFormPermissions(ICredential oCredential, Guid guidQueryForm);

        ArrayList GetPageAccess(ICredential oCredential);

        ArrayList GetAdministrableEntities(ICredential oCredential);

        DataTable GetAdministrableEntitiesList(ICredential oCredential);

        /// <summary>
        /// Checks one permission on a single object, identified by its GUID.
        /// </summary>
        bool HasAccessToObject(Guid objectGuid, ICredential credential, AuthorizationObjectType objectType, AuthorizationPermissionType permission);

        bool HasAccessToPage(ICredential oCredential, AuthorizationPages oPage);

        /// <summary>
        /// guidApplication may be null.
        /// </summary>
        bool HasAccessToApplication(ICredential credential, Guid? guidApplication);

        /// <summary>
        /// Returns the IDs of workitems (WFClasses) authorized for a user and and Authorization Permission Type give by Atheorization Object typ
        /// </summary>
        /// <param name="oCredential"></param>
        ArrayList GetWfClassAuthorizedItems(ICredential oCredential);

        /// <summary>
        /// Returns the IDs of workitems (WFClasses) authorized for a user and and Authorization Permission Type give by Atheorization Object typ
        /// </summary>
        /// <param name="oCredential"></param>
        /// <param name="oAuthorizationPermission"></param>
        /// <param name="oObjectType"></param>
        ArrayList GetWfClassAuthorizedItems(ICredential oCredential, AuthorizationPermissionType oAuthorizationPermission, AuthorizationObjectType oObjectType);

		/// <summary>
        /// Returns the IDs of workitems (WFClasses) authorized for a user and and Authorization Permission Type give by Atheorization Object typ
        /// </summary>
        /// <param name="oCredential"></param>
        /// <param name="oAuthorizationPermission"></param>
        /// <param name="oObjectType"></param>
        ArrayList GetWFClassAuthorizedItemsWithoutInheritance(ICredential oCredential, AuthorizationPermissionType oAuthorizationPermission, AuthorizationObjectType oObjectType);

        /// <summary>
        /// Returns the IDs of workitems (WFClasses) authorized for a user and and Authorization Permission Type give by Atheorization Object typ
        /// </summary>
        /// <param name="oCredential"></param>
        /// <param name="oAuthorizationPermission"></param>
        /// <param name="oObjectType"></param>
        /// <param name="bVerifyAuthtoOnlySubProcAccess">bool if false all process will be returned, even whose with onlysub process acess type, if true only the process with process acess types</param>
        ArrayList GetWfClassAuthorizedItems(ICredential oCredential, AuthorizationPermissionType oAuthorizationPermission, AuthorizationObjectType oObjectType, bool bVerifyAuthtoOnlySubProcAccess, bool? bAll = false);

        /// <summary>
        /// Gets the authorized applications list.
        /// </summary>
        /// <param name="oCredential">Credential.</param>
        /// <returns>System.Collections.ObjectModel.ReadOnlyCollection{System.Int32}.</returns>
        System.Collections.ObjectModel.ReadOnlyCollection<int> GetAuthorizedApplications(ICredential oCredential);

        /// <summary>
        /// When loadDummyApp is true the dummy application entry is added to the list.
        /// </summary>
        List<PrireNor.Defs.WFES.CApplicationVO> GetUserAuthorizedApplications(ICredential oCredential, bool loadDummyApp = false);

        List<PrireNor.Defs.WFES.CCategoryVO> GetUserCategories(ICredential oCredential, int idApplication, int idParentCategory);

        List<PrireNor.Defs.WFES.CCategoryVO> GetUserCategories(ICredential oCredential, int idApplication, int idParentCategory, bool onlyProcess);

        List<PrireNor.Defs.WFES.CCategoryVO> GetUserCategories(ICredential oCredential, int idApplication, int idParentCategory, bool onlyProcess, bool filterStartEvents, AuthorizationPermissionType permissionType, AuthorizationObjectType authObjecttype);

        List<PrireNor.Defs.WFES.CCategoryVO> GetUserCategoriesWithCaseSecurity(ICredential oCredential, int idApplication, int idParentCategory, bool onlyProcess, bool filterStartEvents, AuthorizationPermissionType permissionType, AuthorizationObjectType authObjecttype);


        /// <summary>
        /// Note that the application comes before the credential, unlike the other methods here.
        /// </summary>
        List<PrireNor.Defs.WFES.CWorkflowClassVO> GetWfClassAuthorized(int idApplication, ICredential oCredential);

        DataTable getDefaultAssignationUserToAllProcess();

        int getDefaultAssignationUserToAllProcess(int idWFClass, int idOrganization);

        void setDefaultAssignationUserToProcess(int idWfClass, int idUser, int idOrganization);
        /// <summary>
        /// Overload that takes the user as a nullable GUID instead of an integer identifier.
        /// </summary>
        void setDefaultAssignationUserToProcess(int idWfClass, Guid? guidUser, int idOrganization);

        /// <summary>
        /// Gives a status rather than a bool, so the result can carry more than granted or denied.
        /// </summary>
        AuthorizationJsonPermissionStatus IsPermissionGranted(AuthorizationObjectType objectType, long objectId, AuthorizationPermissionType permission, ICredential credential);

        AuthorizationJsonPermissionStatus IsPermissionGranted(AuthorizationObjectType objectType, Guid objectId, AuthorizationPermissionType permission, ICredential credential);

        AuthorizationObjectType GetAuthorizationObjectTypeFromEntity(int idEntity);

        /// <summary>
        /// Get authorized workflows for canceling and rollback operations
        /// </summary>
        /// <param name="oCredential">User Credential</param>
        /// <returns>List of workflowId</returns>
        List<int> GetAuthorizedWfClassFilters(ICredential oCredential);

		/// <summary>
		/// Verifies that the user has permission to create this case
		/// </summary>
		/// <param name="oCredential">User Credential</param>
		/// <param name="idWfClass">Workflow to verify</param>
		bool IsCaseCreationAuthorized(ICredential oCredential, int idWfClass);
		/// <summary>
		/// Takes the workflow identifier, not the workflow class identifier used by
		/// IsCaseCreationAuthorized.
		/// </summary>
		bool IsCaseCreationAuthorizedByWorkflowId(ICredential credential, int workflowId);
        bool IsCaseCreationAuthorized(ICredential credential, Guid idWfClass);
        /// <summary>
        /// Returns the categories the credential can see, in tree form.
        /// </summary>
        IEnumerable<CategoryInfoVO> GetTreeUserCategories(ICredential credential);
        IEnumerable<CategoryInfoVO> GetTreeUserCategoriesWithLiveProcesses(ICredential credential);
    }
}
