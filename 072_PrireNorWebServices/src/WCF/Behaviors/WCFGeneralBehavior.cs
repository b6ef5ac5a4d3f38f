/*
 * A service behavior that can also be applied as an attribute. Its only work is in
 * ApplyDispatchBehavior, which attaches an OperationContextInterceptor message inspector to every
 * endpoint of every channel dispatcher. The binding and validation hooks do nothing.
 */
using System;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using PrireNor.Web.Services.WCF.Interceptors;

namespace PrireNor.Web.Services.WCF.Behaviors
{
	public class WCFGeneralBehavior : Attribute, IServiceBehavior
	{
		public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints,  BindingParameterCollection bindingParameters)
		{
		}

		public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
		{
			for (var i = 0; i < serviceHostBase.ChannelDispatchers.Count; i++)
			{
				// Dispatchers that are not a ChannelDispatcher are skipped by the as-cast and the
				// null check.
				var cd = serviceHostBase.ChannelDispatchers[i] as ChannelDispatcher;
				if (cd != null)
				{
				    foreach (EndpointDispatcher ep in cd.Endpoints)
                    {
                        var interceptorOperation = new OperationContextInterceptor();
                        ep.DispatchRuntime.MessageInspectors.Add(interceptorOperation);
                    }
				}
			}
		}

		public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
		{
		}
	}
}
