/*
 * Holds one test's output as a key/value dictionary, a list, or both, plus an error from either a
 * general exception or a HealthCheckException. The mode given at construction decides which
 * collections exist up front, and the Add methods create a missing collection on demand. For JSON,
 * the raw exceptions are hidden. Each is shown instead as a small object with a type and a
 * message, and null members are omitted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace PrireNor.Defs.HealthCheck.Elements
{
    public class HealthCheckResult
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string TestName { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public IDictionary<string, object> TestResult { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<object> TestResultList { get; set; }

        [JsonIgnore]
        public Exception FatalException { get; set; }

        [JsonIgnore]
        public HealthCheckException HCException { get; set; }

        public HealthCheckResult(HealthCheckResultMode mode = HealthCheckResultMode.Dictionary)
        {
            BuildMode(mode);
        }

        /// <summary>
        /// Returns this so calls can chain. A mode value not listed creates nothing. Calling this
        /// again replaces existing collections with empty ones.
        /// </summary>
        public HealthCheckResult BuildMode(HealthCheckResultMode mode)
        {
            switch (mode)
            {
                case HealthCheckResultMode.Dictionary:
                    TestResult = new Dictionary<string, object>();
                    break;
                case HealthCheckResultMode.List:
                    TestResultList = new List<object>();
                    break;
                case HealthCheckResultMode.Combined:
                    TestResultList = new List<object>();
                    TestResult = new Dictionary<string, object>();
                    break;
            }
            return this;
        }

        /// <summary>
        /// The exception constructors create neither collection.
        /// </summary>
        public HealthCheckResult(HealthCheckException healthCheckException)
        {
            HCException = healthCheckException;
        }

        public HealthCheckResult(Exception _exception)
        {
            FatalException = _exception;
        }

        public void AddData(string key, object obj)
        {
            if (TestResult == null)
            {
                TestResult = new Dictionary<string, object>();
            }
            // The indexer overwrites any earlier value stored under the same key.
            TestResult[key] = obj;
        }

        public void AddDataToList<T>(T obj)
        {
            if (TestResultList == null)
            {
                TestResultList = new List<object>();
            }
            TestResultList.Add(obj);
        }

        public void AddRange(List<object> obj)
        {
            if (TestResultList == null)
            {
                TestResultList = new List<object>();
            }
            TestResultList.AddRange(obj);
        }

        /// <summary>
        /// Needs TestResult to exist, as AnyDataList needs TestResultList; Any throws on a null
        /// collection. Results built in List mode, or from an exception, have no dictionary until
        /// AddData runs.
        /// </summary>
        public bool AnyData()
        {
            return TestResult.Any();
        }

        public bool AnyDataList()
        {
            return TestResultList.Any();
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "exception")]
        public object FatalExceptionMsg
        {
            get
            {
                // Reported with type Error, and a null or empty message becomes an empty string.
                return FatalException != null ? new { type = HealthCheckExceptionType.Error.ToString(), message = !string.IsNullOrEmpty(FatalException.Message) ? FatalException.Message : "" } : null;
            }
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "healthCheckException")]
        public object HCExceptionMsg
        {
            get
            {
                // Uses the HealthCheckException's own ExceptionType as the type.
                return HCException != null ? new { type = HCException.ExceptionType.ToString(), message = !string.IsNullOrEmpty(HCException.Message) ? HCException.Message : "" } : null;
            }
        }
    }
}
