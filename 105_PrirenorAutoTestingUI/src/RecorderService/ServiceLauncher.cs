/*
 * Hosts the recorder service as a WCF web endpoint on localhost and then opens the recorder page
 * in the browser. LaunchRecorder calls LaunchRecorderHost, which closes any earlier host and then
 * calls ConfigureService. ConfigureService builds the binding, endpoint, behaviors and metadata
 * endpoint before opening the host. Options must be set first, since both the scheme and the page
 * address come from Options.HostUrl. Messages from every step and from the hosted service go
 * through SendMessage to the console and the OnServiceResponse event.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;
using System.ServiceModel.Description;
using Prirenor.Injection.Attributes;

namespace Prirenor.AutoTesting.UI.RecorderService
{
    [DefaultInterfaceImplementation (LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class ServiceLauncher : IServiceLauncher
    {
        #region Fields

        /// <summary>
        /// Replaced on each launch; an earlier host is closed only when Created or Opened, and
        /// otherwise it is just dropped.
        /// </summary>
        private ServiceHost _recorderHost;

        #endregion

        #region Events

        public event EventHandler<RecorderEventArgs> OnServiceResponse;

        #endregion
        
        #region Implementation

        public AutoTestingOptions Options { get; set; }

        #endregion
        
        #region Start Service

        private void SendMessage(string message)
        {
            //whether the user is using UI or commandline
            if (Launcher.ApplicationType == ApplicationType.Console)
            {
                Console.WriteLine(message);
                Console.WriteLine();
            }

            if (OnServiceResponse != null)
            {
                OnServiceResponse(this, new RecorderEventArgs(message));
            }
        }

        private void LaunchRecorderHost()
        {
            SendMessage("The Recorder service is starting...");
            try
            {
                if (_recorderHost != null)
                {
                    if (_recorderHost.State == CommunicationState.Created || _recorderHost.State == CommunicationState.Opened)
                    {
                        _recorderHost.Close();
                    }
                }

                ConfigureService();
                SendMessage("The Recorder service is ready.");
            }
            catch (Exception e)
            {
                // The thrown exception carries only this text, not the original exception.
                var error = "There was an error launching the recorder service. Error: " + e.Message;
                SendMessage(error);
                throw new Exception(error);
            }
        }

        private void ConfigureService()
        {
            SendMessage("Configuring Recorder Service....");

            var useSecureConnection = Options.HostUrl.StartsWith("https://");
            // No port is given, so the scheme's default port is used; the Recorder endpoint ends
            // up at .../AutoTesting.svc/Recorder and metadata at .../AutoTesting.svc/MEX.
            var url = String.Format("{0}://localhost/AutoTesting.svc", useSecureConnection ? "https" : "http");
            var baseAddress = new Uri(url);

            // Forwarding the service's RecorderResponse sends save and run progress to the same
            // console and event.
            var recorderService = new RecorderService (Launcher.Application);
            recorderService.RecorderResponse += OnRecorderResponse;
            _recorderHost = new ServiceHost (recorderService, baseAddress);

            var binding = ConfigureBinding(useSecureConnection);
            var webEndpoint = ConfigureEndpoint(binding);

            ConfigureBehaviors(webEndpoint, useSecureConnection);
            ConfigureMetadataEndpoint(useSecureConnection);

            SendMessage("Recorder Service Configurated !");
            // Open comes last because WCF no longer accepts endpoint or behavior changes once the
            // host is open.
            _recorderHost.Open();
        }

        private void ConfigureMetadataEndpoint(bool useSecureConnection)
        {
            var metadataBinding = useSecureConnection
                ? MetadataExchangeBindings.CreateMexHttpsBinding()
                : MetadataExchangeBindings.CreateMexHttpBinding();

            _recorderHost.AddServiceEndpoint(typeof (IMetadataExchange),
                                             metadataBinding, "MEX");
        }


        private void OnRecorderResponse(object sender, RecorderEventArgs e)
        {
            SendMessage(e.Message);
        }

        private void ConfigureBehaviors(ServiceEndpoint webEndpoint, bool useSecureConnection)
        {
            webEndpoint.Behaviors.Add(new WebHttpBehavior { HelpEnabled = true });
            var serviceMetadataBehavior = _recorderHost.Description.Behaviors.Find<ServiceMetadataBehavior>();
            if (serviceMetadataBehavior == null)
            {
                // Added only when no metadata behavior is configured already; GET metadata is
                // enabled only for the scheme in use.
                serviceMetadataBehavior = new ServiceMetadataBehavior {HttpGetEnabled = !useSecureConnection, HttpsGetEnabled = useSecureConnection};
                _recorderHost.Description.Behaviors.Add(serviceMetadataBehavior);
            }
        }

        private ServiceEndpoint ConfigureEndpoint(WebHttpBinding webHttpBinding)
        {
            var webEndpoint = _recorderHost.AddServiceEndpoint(typeof (IRecorderService), webHttpBinding, "Recorder");
            return webEndpoint;
        }

        private WebHttpBinding ConfigureBinding(bool isSecureConnection)
        {
            var webHttpSecurityMode = (isSecureConnection) ? WebHttpSecurityMode.Transport : WebHttpSecurityMode.None;
            // Raising every size and reader quota to Int32.MaxValue lets large recorded scenarios
            // through. MaxBufferSize must equal MaxReceivedMessageSize under the default buffered
            // transfer, and here both are at the maximum.
            var webHttpBinding = new WebHttpBinding(webHttpSecurityMode)
            {
                CrossDomainScriptAccessEnabled = true,
                MaxBufferPoolSize = Int32.MaxValue,
                MaxReceivedMessageSize = Int32.MaxValue,
                MaxBufferSize = Int32.MaxValue,
                ReaderQuotas =
                {
                    MaxDepth = Int32.MaxValue,
                    MaxStringContentLength = Int32.MaxValue,
                    MaxArrayLength = Int32.MaxValue,
                    MaxBytesPerRead = Int32.MaxValue,
                    MaxNameTableCharCount = Int32.MaxValue
                }
            };
            return webHttpBinding;
        }

        public void LaunchRecorder()
        {
            try
            {
                LaunchRecorderHost();

                //launch the Recorder in default browser
                var recorderPath = String.Format("{0}{1}", Options.HostUrl, "jquery/automatictesting/test/Recorder.html");

                SendMessage("Launching Recorder Interface: " + recorderPath);
                // Starting a URL opens it with the system's default handler, normally the browser.
                Process.Start(recorderPath);
            }
            catch (Exception ex)
            {
                // Failures are only reported as a message, so callers never see an exception from
                // launching.
                SendMessage(ex.Message);
            }
        }

        #endregion
    }
}
