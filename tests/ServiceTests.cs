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
    /// The program as it starts, from a settings folder whose verification service is a loopback
    /// server; no license server answers.
    /// </summary>
    public sealed class ServiceFactory : WebApplicationFactory<Program>
    {
        private readonly string _settingsFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public LoopbackServer Piot { get; } = new(HttpStatusCode.OK, "{\"version\":\"1.0\"}");

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            new GeneralSettings { PiotUrl = Piot.Url, RequestExtraTimeoutMs = 500 }.Save(_settingsFolder);
            builder.UseSetting("settings", _settingsFolder);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            Piot.Dispose();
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
            Assert.Matches("^[0-9a-f]{64}$", settings.PmsrInfo.Token);
            for (var i = 0; i < 50 && settings.CodesRequestTimeout == 0; i++)
                await Task.Delay(100);
            Assert.Equal(2000, settings.CodesRequestTimeout);
            Assert.Equal("/api/v1/info", factory.Piot.Path);
        }

        [Fact]
        public async Task CodesCheck_WithoutALicenseIsForbiddenAndNeedsCodes()
        {
            var client = factory.CreateClient();

            var response = await client.PostAsJsonAsync("/api/codes/check", new
            {
                codes = new object[]
                {
                    new { code = "0104600439931256215ABCDEFG" },
                    new { code = "0104600439931256215HIJKLMN", sellingPrice = 15000 }
                }
            });
            Assert.Equal(HttpStatusCode.Forbidden, response.StatusCode);
            Assert.Equal("License not found", await response.Content.ReadAsStringAsync());

            response = await client.PostAsJsonAsync("/api/codes/check", new { });
            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        }
    }
}
