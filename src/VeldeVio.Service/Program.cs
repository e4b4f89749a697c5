/*
 * Starts the local HTTP service. It loads or creates the settings in a folder, validates them,
 * registers the services, starts each IInitialization, and then serves one POST endpoint that
 * checks codes. A license failure answers 403, and a verification service error is passed on with
 * that service's status and body. The process returns 1 when validation fails and 0 after the host
 * stops.
 */
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Serilog;
using VeldeVio.Application.Configuration;
using VeldeVio.Application.Contracts;
using VeldeVio.Application.Exceptions;
using VeldeVio.Application.Extensions;
using VeldeVio.Application.Models;
using VeldeVio.DependencyInjection;

var builder = WebApplication.CreateBuilder(args);

// The settings folder: "--settings <folder>", else the program's own folder.
var settingsPath = builder.Configuration["settings"] ?? AppContext.BaseDirectory;
// Load returns null when the folder has no settings file, and a default file is then written there
// so the next start finds one.
var settings = GeneralSettings.Load(settingsPath);
if (settings == null)
{
    settings = new GeneralSettings();
    settings.Save(settingsPath);
}

var logger = new LoggerConfiguration()
    .MinimumLevel.Is(settings.LogLevel)
    .WriteTo.Console()
    .CreateLogger();
try
{
    // Throws ArgumentException for a zero port or a blank verification service URL, and the
    // process exits before the host is built.
    settings.Validate(logger);
}
catch (ArgumentException e)
{
    logger.Fatal(e.Message);
    return 1;
}

builder.Services.AddSerilog(logger);
builder.Services
    .AddSettings(settings)
    .AddServices()
    .AddLicenseMonitoring()
    .AddConfigurationOptions(options => options.LicensePath = settingsPath);
// Listens on localhost only.
builder.WebHost.UseUrls($"http://localhost:{settings.Port}");

var app = builder.Build();

// Each initialization is started before app.Run starts the host.
foreach (var initialization in app.Services.GetServices<IInitialization>())
    initialization.Run();

app.MapPost("/api/codes/check", async (InternalCodesRequestDto request, IPiotService piotService) =>
{
    try
    {
        return Results.Ok(await piotService.CheckCodesAsync(request));
    }
    catch (LicenseException e)
    {
        return Results.Text(e.Message, statusCode: StatusCodes.Status403Forbidden);
    }
    catch (RestException e)
    {
        // The caller gets the verification service's own HTTP status and its raw body as text.
        // Other exceptions are not caught here.
        return Results.Text(e.Message, statusCode: (int)e.Code);
    }
});

app.Run();
return 0;
