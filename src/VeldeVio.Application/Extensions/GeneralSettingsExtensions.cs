using System;
using Serilog;
using VeldeVio.Application.Configuration;

namespace VeldeVio.Application.Extensions
{
    public static class GeneralSettingsExtensions
    {
        /// <summary>
        /// Validate general settings
        /// </summary>
        /// <exception cref="ArgumentException">Throw exception if port or piot url not filled</exception>
        public static void Validate(this GeneralSettings settings, ILogger logger)
        {
            // Only zero is rejected here; negative values get through.
            if (settings.Port == 0)
                throw new ArgumentException("Port must be greater than 0");

            // Only the presence of the URL is checked, not its format.
            if (string.IsNullOrWhiteSpace(settings.PiotUrl))
                throw new ArgumentException("TS PIOT URL not filled");
        }
    }
}
