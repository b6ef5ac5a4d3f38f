// Exceptions Assert throws when a checked response does not match what the scenario expects.
using System;

namespace Prirenor.AutoTesting.Scenario.Model.Request
{
    /// <summary>
    /// The workflow answer of a request is not the expected one
    /// </summary>
    public class AssertWorkflowException : Exception
    {
        public AssertWorkflowException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// A data value of a response is not the expected one
    /// </summary>
    public class AssertDataException : Exception
    {
        public AssertDataException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// A property of a rendered control is not the expected one
    /// </summary>
    public class AssertUiException : Exception
    {
        public AssertUiException(string message) : base(message)
        {
        }
    }
}
