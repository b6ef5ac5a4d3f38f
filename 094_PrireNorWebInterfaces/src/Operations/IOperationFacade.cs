using System;
using System.Web;
using PrireNor.Defs;
using PrireNor.Web.Interfaces.Operations.Model;

namespace PrireNor.Web.Interfaces.Operations
{
    /// <summary>
    /// Operations Facade Interface
    /// </summary>
    public interface IOperationFacade
    {
        /// <summary>
        /// Starts the operation status.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="opType">Type of the op.</param>
        /// <returns>Recorded Operation Information</returns>
        Operation StartOperationStatus(ICredential credential, OperationType opType);

        /// <summary>
        /// Updates the operation status.
        /// </summary>
        /// <param name="operation">The operation.</param>
        /// <param name="status">The status.</param>
        /// <param name="percentage">The percentage.</param>
        /// <param name="result">The result.</param>
        int UpdateOperationStatus(Operation operation, OperationStatus status, int percentage, string result);

        /// <summary>
        /// Loads the by id.
        /// </summary>
        /// <param name="id">The id.</param>
        Operation LoadById(int id);

        /// <summary>
        /// Loads the by type.
        /// </summary>
        /// <param name="opType">Type of the op.</param>
        Operation LoadByType(OperationType opType);

        /// <summary>
        /// Loads the by type and entity.
        /// </summary>
        /// <param name="opType">Type of the op.</param>
        /// <param name="entity">The entity.</param>
        Operation LoadByTypeAndEntity(OperationType opType, string entity);

        /// <summary>
        /// Mark all operations as Error. It is ifended to run this method when the
        /// service has been restarted.
        /// </summary>
        void FinishAllOperationsInProcess();
    }
}
