using Newtonsoft.Json;

namespace Prirenor.DataServices.Rpa.UiPath
{
    public class UiPathOutput<T>
    {
        /// <summary>
        /// Gets or sets the queueoutputs.
        /// </summary>
        [JsonProperty(PropertyName = "Queueoutputs", Required = Required.Always)]
        public Queueoutputs<T> Queueoutputs { get; set; }
    }

    public class Queueoutputs<T>
    {
        /// <summary>
        /// Gets or sets the outputs.
        /// </summary>
        [JsonProperty(PropertyName = "outputs", Required = Required.Always)]
        public Outputs<T> Outputs { get; set; }
    }

    public class Outputs<T>
    {
        /// <summary>
        /// Gets or sets the output.
        /// </summary>
        [JsonProperty(PropertyName = "output", Required = Required.Always)]
        public T Output { get; set; }
    }
}
