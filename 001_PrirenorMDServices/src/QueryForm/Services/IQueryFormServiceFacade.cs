using System;
using System.Collections.Generic;
using Prirenor.MD.Services.QueryForm.Entities;

namespace Prirenor.MD.Services.QueryForm.Services
{
    using QueryForm = Prirenor.MD.Services.QueryForm.Entities.QueryForm;

    /// <summary>
    /// Contract for reading, storing and deleting query forms.
    /// </summary>
    public interface IQueryFormServiceFacade
    {
        /// <summary>
        /// Get a query form by identifier
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        QueryForm GetById(Guid id);

        /// <summary>
        /// Save a query form
        /// </summary>
        /// <param name="queryForm"></param>
        void Save(QueryForm queryForm);
        /// <summary>
        /// Both arguments are query form Guids; the first is the source and the second the target.
        /// </summary>
        void CopyProcessesBetweenQueryForms(Guid guidQueryForm_From, Guid guidQueryForm_To);
        
        /// <summary>
        /// Get query forms by parent identifier
        /// </summary>
        /// <param name="parentId"></param>
        /// <returns></returns>
        List<QueryForm> GetQueryFormsByParentId(Guid parentId);
        
        /// <summary>
        /// GetQueryFormsByParentId
        /// </summary>
        /// <param name="parentId"></param>
        /// <param name="onlyNested"></param>
        /// <returns></returns>
        List<QueryForm> GetQueryFormsByParentId(Guid parentId, bool onlyNested);

        /// <summary>
        /// Validate existence by id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        bool ExistsById(Guid id);

        /// <summary>
        /// Get query forms by type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        List<QueryForm> GetListByType(QueryFormType type);

        /// <summary>
        /// Get query forms by type
        /// </summary>
        /// <param name="type"></param>
        /// <param name="onlyNested">Return only nested object definitions</param>
        /// <returns></returns>
        List<QueryForm> GetListByType(QueryFormType type, bool onlyNested);

        /// <summary>
        /// Fetch all query forms
        /// </summary>
        /// <returns></returns>
        List<QueryForm> GetAll();
        
        /// <summary>
        /// Fetch all query forms
        /// </summary>
        /// <param name="onlyNested"></param>
        /// <returns></returns>
        List<QueryForm> GetAll(bool onlyNested);

        /// <summary>
        /// Delete a query form
        /// </summary>
        /// <param name="id"></param>
        void Delete(Guid id);

        /// <summary>
        /// Obtains the query forms defined for an entity
        /// </summary>
        /// <param name="entityId">The identifier of the entity</param>
        /// <returns>List of query forms were the entity is defined</returns>
        List<QueryForm> GetQueryFormsByEntity(Guid entityId);
    }
}
