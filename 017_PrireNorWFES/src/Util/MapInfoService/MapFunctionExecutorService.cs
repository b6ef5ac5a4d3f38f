using System;
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon.JSON;
using System.Collections.Generic;

namespace PrireNor.WFES.Util.MapInfoService
{
    /// <summary>
    /// Registered as a single instance, so its function fields and arguments are shared across
    /// calls.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.SingleInstance)]
    class MapFunctionExecutorService:IMapFunctionExecutorService
    {
        #region Private Declarations

        private int functionId;
        private string functionName;

        private CProcess process;

        /// <summary>
        /// Delegate used to execute any simple function operation
        /// </summary>
        private delegate void CommonFunctionOperator(object value);
        private Dictionary<string, object> arguments = new Dictionary<string, object>();
                
        #endregion End Privated Declarations        

        #region Public Properties
              
        /// <summary>
        /// Used to access function Id
        /// </summary>
        public int FunctionId
        {
            get
            {
                return this.functionId;
            }
        }

        /// <summary>
        /// Used to access function name
        /// </summary>
        public string FunctionName
        {
            get
            {
                return this.functionName;
            }
        }

        /// <summary>
        /// Holds the concat result; it is reset at the start of each common function execution.
        /// </summary>
        private object ExecutionResult = null;

        #endregion End Public Properties

        /// <summary>
        /// Initialize yhe function executor with some needed data
        /// </summary>
        /// <param name="functionId">Function Id</param>
        /// <param name="functionName">Function Type</param>
        public void InitFunctionExecutor(int functionId, string functionName, CProcess process)
        {
            this.functionId = functionId;
            this.functionName = functionName;
            this.process = process;
            arguments.Clear();
        }

        /// <summary>
        /// Adds a new argument to the list of passed arguments to the executor service
        /// </summary>
        /// <param name="arg">Argument of the function</param>
        /// <param name="value">Parameter passed to the function</param>
        public void AddArgument(string arg, object value)
        {
            // Dictionary add throws if the same argument name is given twice.
            arguments.Add(arg, value);
        }

        /// <summary>
        /// Executes concatenation function
        /// </summary>
        /// <returns>joined string</returns>
        public String ApplyConcat()
        {
            return Convert.ToString(this.ApplyCommonFunction(
                new CommonFunctionOperator(DoConcat)));                
        }

        /// <summary>
        /// Executes substring function        
        /// </summary>
        /// <returns>Substring result</returns>
        public String ApplySubstring()
        {
            String expressionString = string.Empty;
            int start = 0, length = 0;

            // Any key other than "string" or "start" is taken as the length.
            foreach (String argument in arguments.Keys)
            {
                if (argument.Equals("string"))
                    expressionString = Convert.ToString(arguments[argument]);
                else if (argument.Equals("start"))
                    start = Convert.ToInt32(arguments[argument]);
                else
                    length = Convert.ToInt32(arguments[argument]);
            }

            // Throws when start and length run past the end of the text.
            return expressionString.Substring(start, length);
        }

        /// <summary>
        /// Executes case info function        
        /// </summary>
        /// <returns>Case info result</returns>
        public String ApplyCaseInfo()
        {            
            // These single-argument functions read the value stored under the empty-string key.
            String info = Convert.ToString(arguments[string.Empty]);
            return GetRequestedCaseInfo(info);                
        }

        /// <summary>
        /// Executes today date function        
        /// </summary>
        /// <returns>today date result</returns>
        public String ApplyTodayDate()
        {
            String formatString = Convert.ToString(arguments[string.Empty]);
            return DateTime.Today.ToString(formatString);
        }

        /// <summary>
        /// Executes constant function        
        /// </summary>
        /// <returns>constant result</returns>
        public String ApplyConstant()
        {
            var constant = Convert.ToString(arguments[string.Empty]);
            // Remove quotation marks if present
            if (constant.Contains("\""))
            {
                // Removes every quote character, including quotes inside the text.
                constant = constant.Replace("\"", "");
            }
            return constant;
        }

        #region Private Methods

        /// <summary>
        /// Executes a simple prirenor function
        /// </summary>
        /// <param name="functionPointer">Function target</param>
        /// <returns>Function result</returns>
        private Object ApplyCommonFunction(
            CommonFunctionOperator functionPointer)
        {
            // Parameters are applied in numeric order, so "param10" comes after "param2" even
            // though that is not their text order.
            ExecutionResult = null;
            foreach (int paramIndex in GetParamNumbersSorted())
            {
                functionPointer(arguments["param" + paramIndex.ToString()]);
            }

            return ExecutionResult;
        }

        /// <summary>
        /// Executes a concatenation operation
        /// </summary>
        /// <param name="value">Object target</param>
        private void DoConcat(object value)
        {
            String valueString = Convert.ToString(value);
            ExecutionResult = ExecutionResult + valueString;
        }

        /// <summary>
        /// Executes a case data operation
        /// </summary>
        /// <param name="requestedInfo">information tag id</param>
        /// <returns>case data string</returns>
        private String GetRequestedCaseInfo(String requestedInfo)
        {
            switch (requestedInfo.ToUpper())
            {
                case "CASEID":
                    return Convert.ToString(process.Id);
                case "CASENUMBER":
                    return Convert.ToString(process.RadicationNumber);
            }

            // An unknown tag returns an explanatory message as the value instead of throwing.
            return String.Format("Case data '{0}' could not be resolved", requestedInfo);
        }

        /// <summary>
        /// Sorts the param keys to keep parameter order
        /// </summary>
        /// <returns>List containing the sorted key numbers</returns>
        private List<int> GetParamNumbersSorted()
        {
            List<int> paramNumbers = new List<int>();
            
            foreach (String argument in arguments.Keys)
            {
                // Every key must end with a number after "param"; any other key makes the
                // conversion throw.
                int paramNumber = Convert.ToInt32(argument.Substring(argument.IndexOf("param") + 5));                
                paramNumbers.Add(paramNumber);
            }
            
            paramNumbers.Sort();

            return paramNumbers;
        }

        #endregion End Private Methods
    }
}
