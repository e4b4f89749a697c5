/*
 * Sends one HTTP request and turns the JSON answer into T. Each call builds its own handler and
 * client, so the proxy and the codes request timeout are read from the shared GeneralSettings at
 * call time. A non-success status becomes a RestException that carries the raw body and the status
 * code.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using VeldeVio.Application.Configuration;
using VeldeVio.Application.Contracts;
using VeldeVio.Application.Exceptions;
using Newtonsoft.Json;

namespace VeldeVio.Infrastructure.Services
{
    public class RestService(GeneralSettings generalSettings) : IRestService
    {
        public async Task<T> SendRequest<T>(string url,
            string endpoint,
            object? request = null,
            string? token = null,
            string? tokenHeader = null,
            string method = "GET")
        {
            // A new handler per call, disposed together with the client when the method ends.
            using var handler = new HttpClientHandler();
            var proxySettings = generalSettings.ProxySettings;
            // A proxy is set only when a host is configured, and it uses credentials from the same
            // settings.
            if (!string.IsNullOrEmpty(proxySettings.Host))
            {
                handler.Proxy = new WebProxy(proxySettings.Host, proxySettings.Port)
                {
                    Credentials = new NetworkCredential(proxySettings.UserName, proxySettings.Password, proxySettings.Domain)
                };
            }

            // While CodesRequestTimeout is 0 or less, HttpClient keeps its default timeout.
            using var client = new HttpClient(handler);
            // Set by GetStatusAsync once the verification service has answered.
            if (generalSettings.CodesRequestTimeout > 0)
                client.Timeout = TimeSpan.FromMilliseconds(generalSettings.CodesRequestTimeout);

            using var message = new HttpRequestMessage(new HttpMethod(method), url + "/" + endpoint);
            // Newtonsoft keeps C# property names unless JsonProperty renames them, e.g.
            // {"Codes":["MDEy"]}.
            if (request != null)
                message.Content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
            // tokenHeader must be given whenever token is, because it is used as the header name.
            if (token != null)
                message.Headers.Add(tokenHeader!, token);

            using var response = await client.SendAsync(message);
            // The body is read before the status check so that the error text can go into the
            // exception.
            var body = await response.Content.ReadAsStringAsync();
            if (!response.IsSuccessStatusCode)
                throw new RestException(body, response.StatusCode);

            return JsonConvert.DeserializeObject<T>(body)!;
        }
    }
}
