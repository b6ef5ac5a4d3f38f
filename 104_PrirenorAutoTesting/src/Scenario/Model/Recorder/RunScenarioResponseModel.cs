using System.Runtime.Serialization;

namespace Prirenor.AutoTesting.Scenario.Model.Recorder
{
    /// <summary>
    /// Represents a model of the response made either to the user or to Agent Server when the RunScenario service is called.
    /// </summary>
    [DataContract]
    public class RunScenarioResponseModel
    {
        /// <summary>
        /// Gets or sets the type of the response made either to the user or to Agent Server.
        /// </summary>
        /// <value>
        /// The type of the response.
        /// </value>
        [DataMember(Name = "type")]
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets the type of the action
        /// </summary>
        /// <value>
        /// The action.
        /// </value>
        [DataMember(Name = "action")]
        public string Action { get; set; }

        /// <summary>
        /// Gets or sets the value of the response made either to the user or to Agent Server.
        /// </summary>
        /// <value>
        /// The response value.
        /// </value>
        [DataMember(Name = "value")]
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the id_case to follow in Agent
        /// </summary>
        /// <value>
        /// The idcase.
        /// </value>
        [DataMember(Name = "idCase")]
        public string IdCase { get; set; }

        /// <summary>
        /// Gets or sets the serialized request made through API.
        /// </summary>
        /// <value>
        /// The response value.
        /// </value>
        [DataMember(Name = "requests")]
        public string Requests { get; set; }
    }
}
