/*
 * Options object that carries the license file path, empty unless it is set.
 */
namespace VeldeVio.Application.Configuration
{
    public class ConfigurationOptions
    {
        public string LicensePath { get; set; } = string.Empty;
    }
}
