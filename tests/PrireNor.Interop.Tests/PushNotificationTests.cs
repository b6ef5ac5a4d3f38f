using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Prirenor.DependencyInjector;
using PrireNor.Configuration.Features;
using PrireNor.Defs;
using PrireNor.Interop.PushNotifications.Contracts;
using PrireNor.Interop.PushNotifications.Implementations;
using Prirenor.Injection.ServiceLocator;
using Xunit;

namespace PrireNor.Interop.Tests
{
    /// <summary>
    /// Push notifications: the PushNotificationFacade the program registers, its registration
    /// manager over the notification-service client, against a local notification service given
    /// by the NotificationServicesUri setting. Seam: the push feature (enabled for client "acme").
    /// </summary>
    [Collection("Interop")]
    public class PushNotificationTests : IDisposable
    {
        private static readonly Guid User = new Guid("5b1c2a4e-8d3f-4a61-9c0e-2f7d6b1a9e33");

        private readonly SimpleInjectorImplementation _injector;
        private readonly Fake<IPushNotifications> _feature = new Fake<IPushNotifications>();

        public PushNotificationTests()
        {
            _injector = Env.Injector("PrireNor.Interop.PushNotifications.Implementations");
            _feature.On("get_IsEnabled", a => true).On("get_Client", a => "acme").On("get_IsTracingEnabled", a => false);
            _injector.RegisterInstance<IPushNotifications>(_feature.Object);
        }

        public void Dispose() => Env.Release(_injector);

        private static IRegistrationManager Registrations(LocalServer service)
        {
            Env.Settings("NotificationServicesUri", service.Url + "api/", "NotificationServiceClient", "acme", "NotificationServiceSecret", "k3y");
            return ServiceLocatorInstance.Instance.GetInstance<IPushNotificationFacade>().RegistrationManager;
        }

        private static IRegisterParams Device(string provider)
        {
            var credential = new Fake<ICredential>().On("get_GuidUser", a => User).Object;
            return RegisterParams.CreateRegisterParams(credential, "device-token-1", provider);
        }

        // A phone registers for pushes: the service creates the device, which is then updated
        // with its platform ("fcm" in any case is FCM, anything else GCM) and tagged with the
        // client and the user, the tags the notifications are addressed to.
        [Theory]
        [InlineData("FCM", "FCM")]
        [InlineData("fcm", "FCM")]
        [InlineData("apns", "GCM")]
        public void RegisterDevice_CreatesThenTagsTheDevice(string provider, string platform)
        {
            using (var service = new LocalServer(r => LocalServer.Answer(200,
                       r.Method == "POST" ? "{\"handle\":\"device-token-1\",\"idRegistration\":\"reg-9\"}" : r.Body)))
            {
                var response = Registrations(service).RegisterDevice(Device(provider));

                Assert.True(response.IsSuccessful, Convert.ToString(response.Value));
                Assert.Equal("reg-9", response.Value);
                Assert.Equal("POST /api/devices", service.Requests[0].Method + " " + service.Requests[0].Path);
                Assert.Equal("device-token-1", (string)JObject.Parse(service.Requests[0].Body)["handle"]);
                var update = service.Requests[1];
                Assert.Equal("PUT /api/devices/reg-9", update.Method + " " + update.Path);
                Assert.Equal(platform, (string)JObject.Parse(update.Body)["platform"]);
                Assert.Equal(new[] { "acme", User.ToString() }, JObject.Parse(update.Body)["tags"].ToObject<string[]>());
                Assert.StartsWith("Basic ", update.Authorization);
            }
        }

        // A create the service refuses stops the registration: no update, and the response
        // carries the service's error.
        [Fact]
        public void RefusedCreate_IsNotUpdatedAndReportsTheError()
        {
            using (var service = new LocalServer(r => LocalServer.Answer(409, "device already registered")))
            {
                var response = Registrations(service).RegisterDevice(Device("fcm"));

                Assert.False(response.IsSuccessful);
                Assert.Contains("device already registered", (string)response.Value);
                Assert.Single(service.Requests);
            }
        }

        // Unregistering deletes the registration by its id; with the feature off nothing is sent.
        [Fact]
        public void UnRegisterDevice_DeletesTheRegistration_OnlyWhenEnabled()
        {
            using (var service = new LocalServer(r => LocalServer.Answer(204, string.Empty)))
            {
                var registrations = Registrations(service);

                var response = registrations.UnRegisterDevice(RegisterParams.CreateUnRegisterParams("reg-9"));
                Assert.True(response.IsSuccessful);
                Assert.Equal("reg-9", response.Value);
                Assert.Equal("DELETE /api/devices/reg-9", service.Requests[0].Method + " " + service.Requests[0].Path);

                _feature.On("get_IsEnabled", a => false);
                response = registrations.UnRegisterDevice(RegisterParams.CreateUnRegisterParams("reg-9"));
                Assert.False(response.IsSuccessful);
                Assert.Single(service.Requests);
            }
        }
    }
}
