namespace Prirenor.AutoTesting.Scenario.Operations
{
    using Prirenor.AutoTesting.Scenario.Model;
    using Prirenor.AutoTesting.Scenario.Model.Request;
    using Prirenor.AutoTesting.Scenario.Runner.VarContainer;
    using Prirenor.Injection.Attributes;
    using Injection.MapFactory;

    /// <summary>
    /// Represents an operation manager
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class OperationManager : IOperationManager
    {
        /// <summary>
        /// This manager is a singleton, so this factory is shared by every execution.
        /// </summary>
        private readonly IOperationFactory _operationFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="OperationManager"/> class.
        /// </summary>
        /// <param name="operationFactory">The operation factory</param>
        public OperationManager(IOperationFactory operationFactory)
        {
            _operationFactory = operationFactory;
        }

        /// <summary>
        /// Executes an operation
        /// </summary>
        /// <param name="request">the request</param>
        /// <param name="response">the reponse</param>
        /// <param name="operationModel">the operation model</param>
        /// <param name="varContainer">the variable container</param>
        public void Execute(RequestModel request, ResponseModel response, OperationModel operationModel, IVarContainer varContainer)
        {
            // Resolves a fresh or shared operation per call by its type; the operation decides
            // what happens with the response and container.
            IOperation operation = _operationFactory.GetInstance(operationModel.Operation);
            operation.Execute(request, response, varContainer);
        }
    }
}
