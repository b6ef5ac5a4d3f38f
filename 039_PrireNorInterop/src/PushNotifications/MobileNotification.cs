/*
 * Template push payload with one target tag or a tag list, plus template properties.
 */
using System.Collections.Generic;

namespace PrireNor.Interop.PushNotifications
{
    public class MobileNotification
    {
        public string tag { get; set; }
        public List<string> tags { get; set; }
        public IDictionary<string, string> templatePorperties { get; set; }
    }
}
