/*
 * Describes an intermediate conditional event node for JSON output: three fixed strings identify
 * its kind, and SetTaskValues copies the remaining values from a Task.
 */
using Prirenor.BusinessEntities.Processes;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class ConditionalEvent : IEventElement
    {
        #region Properties

        /// <summary>
        /// This value, together with EventType and ElementType, is read-only and constant, so every
        /// instance serializes with the same identifying values.
        /// </summary>
        [JsonProperty(PropertyName = "flowNodeType")]
        public string flowNodeType
        {
            get { return "Event"; }
        }

        [JsonProperty(PropertyName = "eventType")]
        public string EventType
        {
            get { return "Intermediate"; }
        }

        [JsonProperty(PropertyName = "elementType")]
        public string ElementType
        {
            get { return "ConditionalIntEvent"; }
        }

        [JsonProperty(PropertyName = "isThrow")]
        public bool IsThrow { get; set; }
        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        #endregion

        /// <summary>
        /// Name and Id both receive the task's Guid as a string. IsThrow becomes false when the
        /// task's nullable flag has no value.
        /// </summary>
        public void SetTaskValues(Task task)
        {
            DisplayName = task.DisplayName;
            Name = task.Guid.ToString();
            Id = task.Guid.ToString();
            IsThrow = task.IsThrow.GetValueOrDefault();
        }
    }
}
