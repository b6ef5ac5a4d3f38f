/*
 * Starts a self-hosted WCF service for CWSCache at Cache.svc under the application URL. It
 * publishes metadata over HTTP GET and exposes the ISecureCacheSOA contract on a basic HTTP
 * endpoint at secureCacheSOA.svc.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;

using PrireNor.Defs;

using System.Web;

using Prirenor.Injection.Attributes;

namespace PrireNor.Web.Services.WCF
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    class BasicServerCache : IBasicServerCache
    {
        public void Init()
        {            
            Uri serviceAddress = new Uri(UtilServer.GetPrirenorUrl(false) + "/WebServices/Cache.svc");

            System.ServiceModel.ServiceHost sh = new System.ServiceModel.ServiceHost(typeof(CWSCache), new Uri[] { serviceAddress });

            ServiceMetadataBehavior MDBehave = new ServiceMetadataBehavior();
            MDBehave.HttpGetEnabled = true;
            // HTTP GET metadata lets clients fetch the WSDL from the base address.
            sh.Description.Behaviors.Add(MDBehave);
           
            BasicHttpBinding secureBinding = new BasicHttpBinding();

            // The contract is named by a string, which must match the contract's configuration
            // name (by default its full type name) for the endpoint to resolve.
            sh.AddServiceEndpoint("PrireNor.Web.Services.ISecureCacheSOA", secureBinding, UtilServer.GetPrirenorUrl(false) + "/WebServices/secureCacheSOA.svc");

            // Opening the host is the last step, after the behavior and endpoint are in place.
            sh.Open();
        }
    }
}
