/*
 * Json.NET ISO date converter fixed to the yyyy-MM-dd HH:mm:ss format, without fractions or
 * offset.
 */
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace PrireNor.Scheduler.Util
{
    class CustomJSONDateConverter: IsoDateTimeConverter
    {
        public CustomJSONDateConverter() {
            this.DateTimeFormat = "yyyy-MM-dd HH:mm:ss";
        }
    }
}
