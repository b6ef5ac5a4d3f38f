/*
 * Sends a task allocation end to end through the real push implementations, registered by
 * namespace from two assemblies into one SimpleInjectorImplementation, with fakes for the push
 * feature switch, the resource catalog and the event log. The notification service URI points at a
 * LocalServer that answers every post with 200. The test builds the task name, the payload and the
 * message with the registered factories, hands the message to the facade's notification manager,
 * waits for the posts, then parses their JSON bodies. Settings and the global service locator are
 * set first and reset in finally; the Settings collection keeps other tests off these globals
 * meanwhile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using Prirenor.DependencyInjector;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Settings;
using Prirenor.UtilCommon.Logger.EventLogCore;
using PrireNor.Configuration.Features;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Interop.PushNotifications.Contracts;
using PrireNor.Interop.Tests;
using PrireNor.Web.Interfaces.Interop.PushNotifications;
using Xunit;

namespace PrireNor.WFES.Tests
{
    /// <summary>
    /// Sending a push: the assignation manager builds the task's message with the resource,
    /// payload and message factories the engine registers and hands it to the push facade's
    /// notification manager, which posts one notification per user to the notification service
    /// (here a local endpoint, setting NotificationServicesUri). Seams: the push feature, the
    /// resource catalog (no translations) and the event log.
    /// </summary>
    [Collection("Settings")]
    public class PushNotificationTests
    {
        [Fact]
        public void AnAllocatedTaskIsPushedToEachUser()
        {
            // Two recipients, so two notifications are expected, one per user.
            var users = new List<Guid> { new Guid("5b1c2a4e-8d3f-4a61-9c0e-2f7d6b1a9e31"), new Guid("5b1c2a4e-8d3f-4a61-9c0e-2f7d6b1a9e32") };
            using (var service = new LocalServer(r => LocalServer.Answer(200, "\"sent\"")))
            {
                CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
                // The notification client is posted to the local server's URL with api/ appended;
                // the client name reappears in each tag expression.
                CSettingsFactory.Initialize(new Hashtable { { "NotificationServicesUri", service.Url + "api/" }, { "NotificationServiceClient", "acme" }, { "NotificationServiceSecret", "k3y" } });
                var injector = new SimpleInjectorImplementation();
                // Registers the engine's implementations from the named namespace of the assembly
                // holding CWorkItem; the next line does the same for the push implementations.
                injector.RegisterDefaultInterfaceImplementations(typeof(CWorkItem).Assembly, "PrireNor.WFES.Interop");
                injector.RegisterDefaultInterfaceImplementations(typeof(INotificationManager).Assembly, "PrireNor.Interop.PushNotifications.Implementations");
                // IsEnabled true switches the push feature on, and Client supplies the client name
                // used in the tag expressions.
                injector.RegisterInstance<IPushNotifications>(new Fake<IPushNotifications>().On("get_IsEnabled", a => true).On("get_Client", a => "acme").Object);
                // GetResource answers with its third argument unchanged and GetAllResources with
                // an empty dictionary, so no text is translated and the alert reads as given.
                injector.RegisterInstance<IResourceCatalog>(new Fake<IResourceCatalog>().On("GetResource", a => a[2]).On("GetAllResources", a => new Dictionary<string, string>()).Object);
                injector.RegisterInstance<IEventLogService>(new Fake<IEventLogService>().Object);
                // The global locator holds this injector for the length of the test and is cleared
                // in finally so later tests do not see it.
                ServiceLocatorInstance.Instance.Injector = injector;
                try
                {
                    var taskName = injector.Resolve<IResourceFactory>().Create(Guid.NewGuid(), "Approve purchase");
                    // 301 is the work item id and PUR-17 the case number, both checked later in
                    // the pushed payload.
                    var payload = injector.Resolve<IPayloadFactory>().CreateAllocation(301, 17, "PUR-17", taskName);
                    var message = injector.Resolve<IMessageFactory>().CreateAllocation(301, payload, users);

                    // The message goes in as a factory delegate; the posts may arrive after this
                    // call returns, hence the wait below.
                    injector.Resolve<IPushNotificationFacade>().NotificationManager.SendTaskAllocation(ETaskType.UserInteraction, () => message);

                    // Polls up to 100 times at 50 ms, about 5 seconds, for two posts; with fewer
                    // the assertions below fail instead of hanging.
                    for (var wait = 0; wait < 100 && service.Requests.Count < 2; wait++)
                    {
                        Thread.Sleep(50);
                    }

                    var sent = service.Requests.Select(r => JObject.Parse(r.Body)).ToList();
                    // Sorted because the two posts may arrive in either order; each tag joins the
                    // client name and one user id with " && ".
                    Assert.Equal(new[] { "acme && " + users[0], "acme && " + users[1] }, sent.Select(n => (string)n["tagExpression"]).OrderBy(t => t));
                    Assert.All(sent, n => Assert.Equal("New task available", (string)n["alertMessage"]));
                    // The payload is a JSON string inside the notification body, so it is parsed a
                    // second time.
                    var pushed = JObject.Parse((string)sent[0]["payload"]);
                    Assert.Equal("PUR-17", (string)pushed["CaseNumber"]);
                    Assert.Equal(301, (long)pushed["WorkItemId"]);
                }
                finally
                {
                    // The locator is cleared before the injector it points to is disposed, then
                    // the settings are cleaned.
                    ServiceLocatorInstance.Instance.Injector = null;
                    injector.Dispose();
                    CSettingsFactory.Clean();
                }
            }
        }
    }
}
