/*
 * A test HTTP server on a free loopback port. It answers every request with one fixed status and
 * body, and it records the method, path, headers and body of the last request. Requests are served
 * one at a time on a background task until the server is disposed. The recorded values are set
 * before the answer is sent, so a test that has awaited its request can read them.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace VeldeVio.Tests
{
    /// <summary>
    /// Answers every request on a free loopback port with one status and body, and keeps the last
    /// request it got.
    /// </summary>
    public sealed class LoopbackServer : IDisposable
    {
        private readonly HttpListener _listener = new();

        public string Url { get; }
        public string? Method { get; private set; }
        public string? Path { get; private set; }
        public string? Body { get; private set; }
        public NameValueCollection? Headers { get; private set; }

        public LoopbackServer(HttpStatusCode status, string body)
        {
            // Port 0 makes the system pick a free port. The probe is then stopped so that
            // HttpListener can take the same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = $"http://localhost:{((IPEndPoint)probe.LocalEndpoint).Port}";
            probe.Stop();

            // HttpListener prefixes must end with "/".
            _listener.Prefixes.Add(Url + "/");
            _listener.Start();
            // Not awaited: the constructor returns as soon as the listener has started.
            Task.Run(async () =>
            {
                while (_listener.IsListening)
                {
                    var context = await _listener.GetContextAsync();
                    Method = context.Request.HttpMethod;
                    Path = context.Request.Url!.AbsolutePath;
                    Headers = context.Request.Headers;
                    // The whole body is read before the response is written, so the recorded
                    // request is complete when the client gets its answer.
                    Body = await new StreamReader(context.Request.InputStream).ReadToEndAsync();
                    context.Response.StatusCode = (int)status;
                    var bytes = Encoding.UTF8.GetBytes(body);
                    await context.Response.OutputStream.WriteAsync(bytes);
                    context.Response.Close();
                }
            });
        }

        public void Dispose()
        {
            // Stops the listener and releases the port.
            _listener.Close();
        }
    }
}
