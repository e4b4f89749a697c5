/*
 * Fixed values shared across the application: the configuration file name, an identifier string
 * and a license name.
 */
namespace VeldeVio.Application.Configuration
{
    public class ApplicationStaticSettings
    {
        public static readonly string ConfigFileName = "general.cfg";
        public static readonly string PmsrId = "00000000-0000-0000-0000-000000000000";
        public static readonly string LicenseName = "VELDEVIO_Service";
    }
}
