/*
 * Self-hosts the query service. Init builds an HTTP base address from the machine name and
 * application name and enables metadata over HTTP GET. It then adds a BasicHttpBinding endpoint at
 * secureQuerySOA.svc for a contract named by string, and opens the host.
 */
using System;
using PrireNor.Defs;
using Prirenor.Injection.Attributes;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace PrireNor.Web.Services.WCF
{
   [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class BasicServerQuerySOA : IBasicServerQuerySOA
    {
        public void Init()
        {
            var wsUri = new Uri("http://" + Environment.MachineName + "/" + UtilServer.GetApplicationName() + "/WebServices/QuerySOA.svc");

            var host = new System.ServiceModel.ServiceHost(typeof(CQuerySOAWrapper), new Uri[] { wsUri });
            var smb = new ServiceMetadataBehavior();
            smb.HttpGetEnabled = true;
            host.Description.Behaviors.Add(smb);
            var wsHttpBinding = new BasicHttpBinding();
            // ServiceHost looks up this contract name among the contracts of CQuerySOAWrapper.
            host.AddServiceEndpoint(
                "PrireNor.Web.Services.ISecureQuerySOA",
                wsHttpBinding,
                "http://" + Environment.MachineName + "/" + UtilServer.GetApplicationName() + "/WebServices/secureQuerySOA.svc");

            host.Open();
        }

    }
}
