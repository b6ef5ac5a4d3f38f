using System;
using System.Linq;
using System.Net.NetworkInformation;
using PrireNor.PM.BusinessLogic.Licensing;

namespace PrireNor.PM.UI.Controls.ModelerActivation
{
    /// <summary>
    /// Checks a product key and activates the modeler through the licensing service, as the
    /// activation screen calls it. No licensing service is reachable from this build: every
    /// verification and activation is refused, and no licence is ever stored, so the modeler stays
    /// unactivated.
    /// </summary>
    public class LicenseManager
    {
        /// <summary>
        /// The answer given for every request the licensing service would decide.
        /// </summary>
        private const string ServiceUnavailableMessage = "The licensing service is not available.";

        /// <summary>
        /// Local check of a key's form before the service is asked: not empty, and only letters,
        /// digits and dashes.
        /// </summary>
        public static bool IsKeyValid(string key)
        {
            return !String.IsNullOrEmpty(key) && key.All(c => Char.IsLetterOrDigit(c) || c == '-');
        }

        /// <summary>
        /// Physical address of the first working network interface other than loopback, as the
        /// activation request identifies the machine; empty when there is none.
        /// </summary>
        public static string GetMACAddress()
        {
            NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces()
                .FirstOrDefault(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
            return nic == null ? String.Empty : nic.GetPhysicalAddress().ToString();
        }

        /// <summary>
        /// Asks the licensing service whether the key may be activated: refused here.
        /// </summary>
        public CResponse VerifyKey(string key)
        {
            return Refused();
        }

        /// <summary>
        /// Asks the licensing service to activate the key for this machine: refused here.
        /// </summary>
        public CResponse ActivateLicense(string key, string computerName, string macAddress)
        {
            return Refused();
        }

        /// <summary>
        /// Stores the activation key the service returned on this machine. Without the service no
        /// activation key exists, so nothing is stored.
        /// </summary>
        public bool AddLicense(out string message, string activationKey)
        {
            message = ServiceUnavailableMessage;
            return false;
        }

        private static CResponse Refused()
        {
            return new CResponse { ResponseType = EResponseType.Error, Message = ServiceUnavailableMessage };
        }
    }
}
