using System;
using VeldeVio.Application.Configuration;
using VeldeVio.Application.Contracts;
using VeldeVio.Infrastructure.Services;
using VeldeVio.Infrastructure.Utils.Init;
using VeldeVio.Infrastructure.Utils.License;
using Microsoft.Extensions.DependencyInjection;

namespace VeldeVio.DependencyInjection;

public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Adds the services needed for the application.
    /// Dienste, die für die Anwendung benötigt werden, hinzufügen.
    /// </summary>
    public static IServiceCollection AddServices(this IServiceCollection services)
    {
        // add needed services
        // benötigte Dienste hinzufügen
        services.AddTransient<IRestService, RestService>();
        // Transient registrations create a new instance on every resolution, so these services
        // must not hold state between calls.
        services.AddTransient<IPriceService, PriceService>();
        services.AddTransient<IPiotService, PiotService>();
        
        // add init services
        // Init Dienste hinzufügen
        services.AddTransient<IInitialization, CollectAppInfoInit>();
        // Both initializers share one interface, so resolving IEnumerable<IInitialization> yields
        // them in registration order, while resolving a single IInitialization returns only the
        // last one, PiotInfoInit.
        services.AddTransient<IInitialization, PiotInfoInit>();

        return services;
    }

    /// <summary>
    /// Adds the settings needed for the application.
    /// Einstellungen, die für die Anwendung benötigt werden, hinzufügen.
    /// </summary>
    public static IServiceCollection AddSettings(this IServiceCollection services, GeneralSettings generalSettings)
    {
        // add settings services
        // Einstellungsdienste hinzufügen
        services.AddSingleton(generalSettings);

        return services;
    }

    /// <summary>
    /// Adds the license monitoring service.
    /// Den Lizenzüberwachungsdienst hinzufügen.
    /// </summary>
    public static IServiceCollection AddLicenseMonitoring(this IServiceCollection services)
    {
        // add license monitoring service
        // Lizenzüberwachungsdienst hinzufügen
        services.AddSingleton<ILicenseMonitoring, LicenseMonitoring>();

        return services;
    }

    /// <summary>
    /// Adds the configuration options for the application.
    /// Konfigurationsoptionen für die Anwendung hinzufügen.
    /// </summary>
    public static IServiceCollection AddConfigurationOptions(this IServiceCollection services, Action<ConfigurationOptions> configureOptions)
    {
        var configurationOptions = new ConfigurationOptions();
        
        // The callback runs once, right here at registration, so values set later are not seen; a
        // null callback throws before anything is registered.
        configureOptions(configurationOptions);

        // The same instance is shared by every consumer for the container's lifetime, so changes
        // made through it are visible everywhere.
        services.AddSingleton(configurationOptions);
        
        return services;
    }
}
