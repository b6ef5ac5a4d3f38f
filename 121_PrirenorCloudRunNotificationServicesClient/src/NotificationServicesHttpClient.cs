using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using CSharpFunctionalExtensions;
using Newtonsoft.Json;
using Prirenor.Settings;

namespace Prirenor.Cloud.Run.NotificationServices.Client
{
    /// <summary>
    /// Talks to the notification service's REST API. The address, client and secret are the settings
    /// NotificationServicesUri, NotificationServiceClient and NotificationServiceSecret (the ones the
    /// push-notification feature reads), taken at each call; the client and secret go as HTTP basic
    /// credentials. Bodies are JSON. Any failure (settings, connection, non-success status) is a failed Result.
    /// </summary>
    internal class NotificationServicesHttpClient
    {
        internal const string URI = "NotificationServicesUri";
        internal const string CLIENT = "NotificationServiceClient";
        internal const string SECRET = "NotificationServiceSecret";

        private static readonly HttpClient Http = new HttpClient();

        internal Result<string> Send(HttpMethod method, string path, object body)
        {
            try
            {
                var settings = new SettingsReader();
                var baseUri = settings.GetSetting(URI);
                if (string.IsNullOrWhiteSpace(baseUri))
                {
                    return Result.Failure<string>($"The setting {URI} is not set.");
                }

                using (var request = new HttpRequestMessage(method, baseUri.TrimEnd('/') + "/" + path))
                {
                    var credentials = settings.GetSetting(CLIENT) + ":" + settings.GetSetting(SECRET);
                    request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials)));
                    if (body != null)
                    {
                        request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                    }

                    using (var response = Http.SendAsync(request).GetAwaiter().GetResult())
                    {
                        var text = response.Content == null ? string.Empty : response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                        return response.IsSuccessStatusCode
                            ? Result.Success(text)
                            : Result.Failure<string>($"{(int)response.StatusCode} {response.ReasonPhrase}: {text}");
                    }
                }
            }
            catch (Exception ex)
            {
                return Result.Failure<string>(ex.GetBaseException().Message);
            }
        }
    }
}
