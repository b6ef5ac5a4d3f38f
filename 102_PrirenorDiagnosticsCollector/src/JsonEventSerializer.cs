/*
 * Writes a DiagnosticEvent as a single JSON object by hand, using Newtonsoft's JsonTextWriter, and
 * returns the UTF-8 bytes. Keys come in a fixed order: identity fields, the optional project
 * fields, "@StartTime", index and type fields, the timing fields for non-control events, and
 * finally a nested "Tags" object. Reading back goes through JsonConvert into DiagnosticEvent.
 */
using System.Text;
using Prirenor.Diagnostics.Collector.Serializers.Objects;
using Newtonsoft.Json;

namespace Prirenor.Diagnostics.Collector
{
    using System.IO;

    internal class JsonEventSerializer : EventSerializer
    {
        internal override SerializedEvent Serialize(DiagnosticEvent evt)
        {
      StringWriter sw = new StringWriter();
      JsonTextWriter writer = new JsonTextWriter(sw);
      writer.WriteStartObject();
      writer.WritePropertyName("Machine");
      writer.WriteValue(evt.Machine);
      writer.WritePropertyName("SourceID");
      writer.WriteValue(evt.SourceID);
      writer.WritePropertyName("IPAddress");
      writer.WriteValue(evt.IPAddress);
      writer.WritePropertyName("ThreadID");
      writer.WriteValue(evt.ThreadID);
      // ProjectName and PrirenorLBCloud are written only when non-empty, so readers cannot assume
      // the keys exist.
      if (!string.IsNullOrEmpty(evt.ProjectName))
      {
        writer.WritePropertyName("ProjectName");
        writer.WriteValue(evt.ProjectName);
      }
      if (!string.IsNullOrEmpty(evt.PrirenorLBCloud))
      {
        writer.WritePropertyName("PrirenorLBCloud");
        writer.WriteValue(evt.PrirenorLBCloud);
      }
      writer.WritePropertyName("@StartTime");
      writer.WriteValue(evt.StartTime);
      writer.WritePropertyName("TargetIndex");
      writer.WriteValue(evt.TargetIndex);
      writer.WritePropertyName("SourceType");
      // SourceType is written as its enum member name, such as "Scheduler", rather than its
      // number. A value with no defined name is written as null.
      writer.WriteValue(System.Enum.GetName(typeof(SourceType), evt.SourceType));
      writer.WritePropertyName("EventType");
      writer.WriteValue(evt.EventType);
      // Control events leave out all four timing keys instead of writing them as zero.
      if(!evt.IsControlEvent){
        writer.WritePropertyName("TimeBA");
        writer.WriteValue(evt.TimeBA);
        writer.WritePropertyName("TimeDB");
        writer.WriteValue(evt.TimeDB);
        writer.WritePropertyName("TimeExternal");
        writer.WriteValue(evt.TimeExternal);
        writer.WritePropertyName("TotalTime");
        writer.WriteValue(evt.TotalTime);
      }
      writer.WritePropertyName("Tags");
      writer.WriteStartObject();
      // Each tag key becomes one property of the nested "Tags" object, in the dictionary's
      // enumeration order.
      foreach (string key in evt.Tags.Keys)
      {
        writer.WritePropertyName(key);
        writer.WriteValue(evt.Tags[key]);
      }
      writer.WriteEndObject();
      writer.WriteEndObject();
      return new ByteSerializedEvent(Encoding.UTF8.GetBytes(sw.ToString()));

        }

        internal override DiagnosticEvent Deserialize(SerializedEvent evtBytes)
        {
            // The bytes are decoded as UTF-8 and JsonConvert fills a new DiagnosticEvent, matching
            // keys to its members by Newtonsoft's default rules.
            var evt = JsonConvert.DeserializeObject<DiagnosticEvent>(Encoding.UTF8.GetString(evtBytes.GetValue<byte[]>()));
            return evt;
        }
    }
}
