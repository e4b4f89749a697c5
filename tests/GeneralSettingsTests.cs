/*
 * Tests that GeneralSettings comes back from its file with only the values meant to be stored, and
 * that Validate rejects a zero port or a blank verification service URL with a fixed message.
 */
using System;
using System.IO;
using Serilog.Core;
using VeldeVio.Application.Configuration;
using VeldeVio.Application.Extensions;
using Xunit;

namespace VeldeVio.Tests
{
    public class GeneralSettingsTests
    {
        [Fact]
        public void SaveThenLoad_KeepsOnlyTheFileSettings()
        {
            // A new temp folder, so the first Load finds no file and returns null.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Assert.Null(GeneralSettings.Load(folder));

            new GeneralSettings
            {
                Port = 6001,
                PiotUrl = "http://localhost:51401",
                CodesRequestTimeout = 1500,
                PmsrInfo = new PmsrInfo { Name = "name", Version = "1.0", Token = "secret-token" }
            }.Save(folder);

            var text = File.ReadAllText(Path.Combine(folder, ApplicationStaticSettings.ConfigFileName));
            // Neither the token nor the codes request timeout is written to the file.
            Assert.DoesNotContain("secret-token", text);
            Assert.DoesNotContain(nameof(GeneralSettings.CodesRequestTimeout), text);
            var loaded = GeneralSettings.Load(folder)!;
            Assert.Equal(6001, loaded.Port);
            Assert.Equal("http://localhost:51401", loaded.PiotUrl);
            // Both come back at their defaults after Load: 0 for the timeout and null for
            // PmsrInfo.
            Assert.Equal(0, loaded.CodesRequestTimeout);
            Assert.Null(loaded.PmsrInfo);
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// A URL made only of whitespace counts as not filled.
        /// </summary>
        [Theory]
        [InlineData(0, "http://localhost:51401", "Port must be greater than 0")]
        [InlineData(5551, " ", "TS PIOT URL not filled")]
        public void Validate_RejectsAMissingPortOrUrl(int port, string piotUrl, string message)
        {
            var settings = new GeneralSettings { Port = port, PiotUrl = piotUrl };

            // Logger.None drops whatever Validate logs.
            var exception = Assert.Throws<ArgumentException>(() => settings.Validate(Logger.None));
            Assert.Equal(message, exception.Message);
        }
    }
}
