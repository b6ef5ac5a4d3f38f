using System.Runtime.Serialization;

namespace Prirenor.AutoTesting.Scenario.Model.Recorder
{
    /// <summary>
    /// Represents a model of the file that keeps track of the requests made during the recording of the current scenario.
    /// </summary>
    [DataContract]
    public class SendRecordedRequestsModel
    {
        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>
        /// The name of the log file of the current scenario.
        /// </value>
        [DataMember(Name = "fileName")]
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets the location of the file.
        /// </summary>
        /// <value>
        /// The location of the log file of the current scenario
        /// </value>
        [DataMember(Name = "location")]
        public string Location { get; set; }
    }
}
