using Newtonsoft.Json;

namespace Prirenor.DataServices.Rpa.AutomationAnywhere
{
    /// <summary>
    /// The output of an Automation Anywhere bot as the output mapping reads it:
    /// { "Botoutputs": { "outputs": { "output": ... } } } (the UiPath variant is UiPathOutput).
    /// </summary>
    public class AaeBotOutput<T>
    {
        [JsonProperty(PropertyName = "Botoutputs", Required = Required.Always)]
        public Botoutputs<T> Botoutputs { get; set; }
    }

    public class Botoutputs<T>
    {
        [JsonProperty(PropertyName = "outputs", Required = Required.Always)]
        public Outputs<T> Outputs { get; set; }
    }

    public class Outputs<T>
    {
        [JsonProperty(PropertyName = "output", Required = Required.Always)]
        public T Output { get; set; }
    }
}
