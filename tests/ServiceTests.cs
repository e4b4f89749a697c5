/*
 * Runs the whole program in memory through WebApplicationFactory. Its settings file, in a temp
 * folder, points to two LoopbackServers: a verification service that answers OK and a license
 * server whose body carries an error code. The tests share one factory. They check the start-up
 * work done in the background and check that the codes endpoint answers 403 after the license is
 * refused. WaitUntil polls because that work finishes after the host has started.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using VeldeVio.Application.Configuration;
using Xunit;

namespace VeldeVio.Tests
{
    /// <summary>
    /// The program as it starts, from a settings folder whose verification service and license
    /// server are loopback servers; the license server refuses.
    /// </summary>
    public sealed class ServiceFactory : WebApplicationFactory<Program>
    {
        /// <summary>
        /// A unique temp folder for each factory, deleted in Dispose.
        /// </summary>
        private readonly string _settingsFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public LoopbackServer Piot { get; } = new(HttpStatusCode.OK, "{\"version\":\"1.0\"}");
        /// <summary>
        /// The status is 200, but the body's error code still counts as a refusal: the codes test
        /// expects "License not found".
        /// </summary>
        public LoopbackServer License { get; } = new(HttpStatusCode.OK, "{\"errorCode\":106,\"errorDescription\":\"not found\"}");

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            // Written before the host is built, because Program.cs loads the settings once at
            // start.
            new GeneralSettings { PiotUrl = Piot.Url, RequestExtraTimeoutMs = 500, LicenseServiceUrl = License.Url }.Save(_settingsFolder);
            // Program.cs reads this as builder.Configuration["settings"].
            builder.UseSetting("settings", _settingsFolder);
        }

        protected override void Dispose(bool disposing)
        {
            // The host is disposed before the loopback servers it calls.
            base.Dispose(disposing);
            // Reached from both Dispose and DisposeAsync.
            Piot.Dispose();
            License.Dispose();
            if (Directory.Exists(_settingsFolder))
                Directory.Delete(_settingsFolder, true);
        }
    }

    public class ServiceTests(ServiceFactory factory) : IClassFixture<ServiceFactory>
    {
        [Fact]
        public async Task Start_CollectsAppInfoAndChecksTheVerificationService()
        {
            var settings = factory.Services.GetRequiredService<GeneralSettings>();

            Assert.NotEmpty(settings.PmsrInfo!.Version);
            // The token is 64 lowercase hexadecimal characters.
            Assert.Matches("^[0-9a-f]{64}$", settings.PmsrInfo.Token);
            // The timeout is set only after the status call to the verification service has been
            // answered, so the test polls for it. The value 2000 comes from the settings saved by
            // the factory.
            await WaitUntil(() => settings.CodesRequestTimeout != 0);
            Assert.Equal(2000, settings.CodesRequestTimeout);
            Assert.Equal("/api/v1/info", factory.Piot.Path);
        }

        [Fact]
        public async Task CodesCheck_AfterTheLicenseServerRefusedIsForbiddenAndNeedsCodes()
        {
            var client = factory.CreateClient();
            // The license request is made in the background after start, and its path carries the
            // license name.
            await WaitUntil(() => factory.License.Path != null);
            Assert.Equal("/licenses/VELDEVIO_Service", factory.License.Path);

            var response = await client.PostAsJsonAsync("/api/codes/check", new
            {
                codes = new object[]
                {
                    new { code = "0104600439931256215ABCDEFG" },
                    new { code = "0104600439931256215HIJKLMN", sellingPrice = 15000 }
                }
            });
            // The license refusal gives 403 with the text "License not found", whatever codes are
            // sent.
            Assert.Equal(HttpStatusCode.Forbidden, response.StatusCode);
            Assert.Equal("License not found", await response.Content.ReadAsStringAsync());

            // A body without codes gets 400.
            response = await client.PostAsJsonAsync("/api/codes/check", new { });
            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        }

        private static async Task WaitUntil(Func<bool> condition)
        {
            // Polls at most 50 times at 100 ms each, about 5 seconds, and then returns without
            // failing; the asserts that follow report a timeout.
            for (var i = 0; i < 50 && !condition(); i++)
                await Task.Delay(100);
        }
    }
}
