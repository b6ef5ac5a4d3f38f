using System;
using System.Linq;

namespace PrireNor.WFES.Util.MapInfoService
{
    /// <summary>
    /// InitFunctionExecutor sets the function id, name and process first, and arguments are added
    /// with AddArgument before an Apply method runs.
    /// </summary>
    internal interface IMapFunctionExecutorService
    {
        /// <summary>
        /// The function id
        /// </summary>
        int FunctionId { get; }

        /// <summary>
        /// Function Implementation's Name
        /// </summary>
        string FunctionName { get; }

        /// <summary>
        /// Initializes the function execution
        /// </summary>
        /// <param name="functionId">The function id</param>
        /// <param name="functionName">The function name</param>
        void InitFunctionExecutor(int functionId, string functionName, CProcess process);

        /// <summary>
        /// Defines an argument to be processed by a function
        /// </summary>
        /// <param name="arg">The argument label</param>
        /// <param name="value">The argument value</param>
        void AddArgument(string arg, Object value);

        /// <summary>
        /// Applies a concat function
        /// </summary>
        /// <returns>The function results if executed</returns>
        string ApplyConcat();

        /// <summary>
        /// Applies a substring function
        /// </summary>
        /// <returns>The function results if executed</returns>
        string ApplySubstring();

        /// <summary>
        /// Gets and object from current case data
        /// </summary>
        /// <returns>The function results if executed</returns>
        string ApplyCaseInfo();

        /// <summary>
        /// Returns today's date as text.
        /// </summary>
        string ApplyTodayDate();

        /// <summary>
        /// Returns the constant given among the added arguments.
        /// </summary>
        string ApplyConstant();
    }
}
