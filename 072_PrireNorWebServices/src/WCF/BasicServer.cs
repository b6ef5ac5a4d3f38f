/*
 * Starts a self-hosted WCF service for CWorkflowSOAWrapper at WorkflowEngineSOA.svc under the
 * application URL. It publishes metadata over HTTP GET and adds one basic HTTP endpoint for the
 * ISecureWorkflowEngineSOA contract at secureWorkflowEngineSOA.svc.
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
    class BasicServer : IBasicServer
    {
        
        public void Init()
        {                   
            // UtilServer.GetPrirenorUrl(false) supplies the base URL that both addresses are built
            // on.
            Uri serviceAddress = new Uri(UtilServer.GetPrirenorUrl(false) + "/WebServices/WorkflowEngineSOA.svc");            

            System.ServiceModel.ServiceHost sh = new System.ServiceModel.ServiceHost(typeof(CWorkflowSOAWrapper), new Uri[] { serviceAddress });

            ServiceMetadataBehavior MDBehave = new ServiceMetadataBehavior();
            MDBehave.HttpGetEnabled = true;
            sh.Description.Behaviors.Add(MDBehave);
         
            // A default BasicHttpBinding uses security mode None.
            BasicHttpBinding secureBinding = new BasicHttpBinding();

            sh.AddServiceEndpoint("PrireNor.Web.Services.ISecureWorkflowEngineSOA", secureBinding, UtilServer.GetPrirenorUrl(false) + "/WebServices/secureWorkflowEngineSOA.svc");

            // Open comes after the behavior and the endpoint are added, because a WCF host's
            // description cannot change once it is opened.
            sh.Open();                        
        }        
    }
}
