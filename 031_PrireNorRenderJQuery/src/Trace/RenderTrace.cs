using System;
using System.Text;

using Prirenor.Trace;

namespace PrireNor.Render.JQuery.Trace
{
    /// <summary>
    /// Trace utility designed for convenient method and parameter tracing.
    /// </summary>
    [Serializable]
    public class RenderTrace
    {

        // Class that is being traced
        private Type _clazz;

        // Name of the traced class
        private string className;

        // Indicates if the information trace level is enabled or not
        private static bool? _isInfoEnabled;

        ///Log
        [NonSerialized]
        private Tracer _log = TraceManager.GetTrace(PrireNorTraces.Render);

        /// <summary>
        /// Constructor of the Trace
        /// </summary>
        public RenderTrace()
        {
            ;
        }

        /// <summary>
        /// _log is not serialized, so after deserialization it is null and is fetched again when
        /// first used.
        /// </summary>
        private Tracer Log
        {
            get
            {
                if (_log == null)
                {
                    _log = TraceManager.GetTrace(PrireNorTraces.Render);
                }

                return _log;
            }
        }
        /// <summary>
        /// Constructor of RenderTrace
        /// </summary>
        public RenderTrace(Type clazz)
        {
            _clazz = clazz;
            // className comes only from this constructor; with the parameterless one it stays null
            // and the messages show an empty class name.
            className = _clazz.Name;

        }

        /// <summary>
        /// The trace.LogParameters
        /// </summary>
        /// <param name="methodName"></param>
        /// <param name="arguments"></param>
        public void LogParameters(string methodName, params object[] arguments)
        {
            if (IsInfoEnabled())
            {
                StringBuilder argumentAsString = new StringBuilder();

                // Arguments are joined with commas and null is written as "null", so ("a", null)
                // gives "[a,null]".
                foreach (object argument in arguments)
                {
                    if (argumentAsString.Length > 0)
                    {
                        argumentAsString.Append(",");
                    }

                    if (argument == null)
                    {
                        argumentAsString.Append("null");
                    }
                    else
                    {
                        argumentAsString.Append(argument.ToString());
                    }
                }

                string traceMessage = string.Format(" Call {0}.{1} [{2}]", className, methodName,
                    argumentAsString.ToString());

                Log.TraceInformation(traceMessage);
            }
        }

        /// <summary>
        /// The trace.LogParameters
        /// </summary>
        /// <param name="methodName"></param>
        public void LogParameters(string methodName)
        {
            if (IsInfoEnabled())
            {
                // The fixed-arity overloads check the level first, so no array is built when info
                // tracing is off.
                object[] arguments = new object[0];

                this.LogParameters(methodName, arguments);
            }
        }

        /// <summary>
        /// The trace.LogParameters
        /// </summary>
        /// <param name="methodName"></param>
        /// <param name="argument1"></param>
        public void LogParameters(string methodName,
            object argument1)
        {
            if (IsInfoEnabled())
            {
                object[] arguments = new object[1];
                arguments[0] = argument1;

                this.LogParameters(methodName, arguments);
            }
        }

        /// <summary>
        /// The trace.LogParameters
        /// </summary>
        /// <param name="methodName"></param>
        /// <param name="argument1"></param>
        /// <param name="argument2"></param>
        public void LogParameters(string methodName,
            object argument1,
            object argument2)
        {
            if (IsInfoEnabled())
            {
                object[] arguments = new object[2];
                arguments[0] = argument1;
                arguments[1] = argument2;

                this.LogParameters(methodName, arguments);
            }
        }

        /// <summary>
        /// The trace.LogParameters
        /// </summary>
        /// <param name="methodName"></param>
        /// <param name="argument1"></param>
        /// <param name="argument2"></param>
        /// <param name="argument3"></param>
        public void LogParameters(string methodName,
            object argument1,
            object argument2,
            object argument3)
        {
            if (IsInfoEnabled())
            {
                object[] arguments = new object[3];
                arguments[0] = argument1;
                arguments[1] = argument2;
                arguments[2] = argument3;

                this.LogParameters(methodName, arguments);
            }
        }

        /// <summary>
        /// The trace.LogParameters
        /// </summary>
        /// <param name="methodName"></param>
        /// <param name="argument1"></param>
        /// <param name="argument2"></param>
        /// <param name="argument3"></param>
        /// <param name="argument4"></param>
        public void LogParameters(string methodName,
            object argument1,
            object argument2,
            object argument3,
            object argument4)
        {
            if (IsInfoEnabled())
            {
                object[] arguments = new object[4];
                arguments[0] = argument1;
                arguments[1] = argument2;
                arguments[2] = argument3;
                arguments[3] = argument4;

                this.LogParameters(methodName, arguments);
            }
        }

        /// <summary>
        /// The trace.LogReturnValue
        /// </summary>
        /// <param name="methodName"></param>
        /// <param name="returnValue"></param>
        public void LogReturnValue(string methodName,
            object returnValue)
        {
            if (this.IsInfoEnabled())
            {
                string returnValueAsString = "null";

                if (returnValue != null)
                {
                    returnValueAsString = returnValue.ToString();
                }

                string traceMessage = string.Format(" Return {0}.{1} [{2}]", className, methodName,
                    returnValueAsString);

                Log.TraceInformation(traceMessage);
            }
        }

        /// <summary>
        /// The trace.LogVariable
        /// </summary>
        /// <param name="variableName"></param>
        /// <param name="value"></param>
        public void LogVariable(string variableName,
            object value)
        {
            if (this.IsInfoEnabled())
            {
                string traceMessage = string.Format(" Variable {0}.{1} [{2}]", className, variableName,
                    value == null ? "null" : value.ToString());

                Log.TraceInformation(traceMessage);
            }
        }

        /// <summary>
        /// IsInfoEnabled
        /// </summary>
        /// <returns></returns>
        public bool IsInfoEnabled()
        {
            // Test if log is health or disabled
            if (_isInfoEnabled == null && Log != null)
            {
                _isInfoEnabled = false;
            }

            // If the flag is still null here, because no trace could be obtained, the cast
            // throws InvalidOperationException.
            return (bool)_isInfoEnabled;
        }

        /// <summary>
        /// Log Information Level
        /// </summary>
        /// <param name="message">Text message</param>
        public void LogInfo(string message)
        {
            // Writes without checking IsInfoEnabled.
            Log.TraceInformation(message);
        }

        /// <summary>
        /// Log Error Level
        /// </summary>
        /// <param name="message">Text message</param>
        public void LogError(string message)
        {
            Log.TraceError(message);
        }
    }
}
