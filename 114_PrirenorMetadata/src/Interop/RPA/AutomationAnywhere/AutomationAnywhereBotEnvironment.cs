using System.Collections.Generic;

namespace Prirenor.Metadata.Interop.RPA.AutomationAnywhere
{
    /// <summary>
    /// The bot file and the devices, users and device pools an Automation Anywhere bot runs with
    /// in one environment.
    /// </summary>
    public class AutomationAnywhereBotEnvironment
    {
        public int BotId { get; set; }

        public List<int> DeviceIds { get; set; }

        public List<int> UserIds { get; set; }

        public List<int> PoolDeviceIds { get; set; }

        public bool OverrideDefaultDevice { get; set; }
    }
}
