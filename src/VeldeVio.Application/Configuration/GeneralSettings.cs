/*
 * Holds the service's general settings and persists them as indented JSON in a file named by
 * ApplicationStaticSettings.ConfigFileName under a given directory. Load and Save build the path
 * the same way, so a directory saved to can be loaded back. Properties missing from the JSON keep
 * their initializer defaults, because Json.NET only assigns the members it finds. The two
 * JsonIgnore members are never written or read, so they must be filled in at run time after
 * loading. ProxySettings and PmsrInfo are plain holders nested in these settings.
 */
using System.IO;
using Newtonsoft.Json;
using Serilog.Events;

namespace VeldeVio.Application.Configuration
{
    public class GeneralSettings
    {
        public int Port { get; set; } = 5551;
        public string PiotUrl { get; set; } = "https://localhost:51401";
        public int RequestExtraTimeoutMs { get; set; }
        /// <summary>
        /// The proxy starts with empty strings and port 0, so a loaded file without a proxy section
        /// still has a non-null object.
        /// </summary>
        public ProxySettings ProxySettings { get; set; } = new()
        {
            Host = string.Empty,
            Port = 0,
            UserName = string.Empty,
            Password = string.Empty,
            Domain = string.Empty
        };
        public LogEventLevel LogLevel { get; set; } = LogEventLevel.Debug;
        /// <summary>
        /// Ignored by JSON, so this is 0 after every Load until code sets it.
        /// </summary>
        [JsonIgnore]
        public int CodesRequestTimeout { get; set; }
        public string LicenseServiceUrl { get; set; } = "http://localhost:5556";
        public int LicensePollingIntervalSec { get; set; } = 300;
        [JsonIgnore]
        public PmsrInfo? PmsrInfo { get; set; }

        /// <summary>
        /// Returns null when the file is absent; callers must handle that case separately from a
        /// successful load.
        /// </summary>
        public static GeneralSettings? Load(string pathToConfig)
        {
            var fullPath = pathToConfig + "/" + ApplicationStaticSettings.ConfigFileName;
            if (!File.Exists(fullPath))
            {
                return null;
            }
            
            var json = File.ReadAllText(fullPath);
            return JsonConvert.DeserializeObject<GeneralSettings>(json);
        }

        public void Save(string pathToConfig)
        {
            Save(this, pathToConfig);
        }
        
        /// <summary>
        /// Creates the directory if needed, then overwrites any existing file, so every member not
        /// marked JsonIgnore is written, defaults included.
        /// </summary>
        private static void Save(GeneralSettings settings, string pathToConfig)
        {
            if (!Directory.Exists(pathToConfig))
            {
                Directory.CreateDirectory(pathToConfig);
            }

            File.WriteAllText(pathToConfig + "/" + ApplicationStaticSettings.ConfigFileName,
                JsonConvert.SerializeObject(settings, Formatting.Indented));
        }
    }

    public class ProxySettings
    {
        public string? Host { get; set; }
        public int Port { get; set; }
        public string? UserName { get; set; }
        public string? Password { get; set; }
        public string? Domain { get; set; }
    }

    public class PmsrInfo
    {
        public required string Name { get; set; }
        public required string Version { get; set; }
        public required string Token { get; set; }
    }
}
