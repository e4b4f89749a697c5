// Stand-ins, not the real servers, for trying the service on one machine:
// - the TS PIOT code-verification service (port 51401, plain HTTP), which looks the codes up in codes.json;
// - a license server (port 5556) that refuses every license and never gives one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;

var app = WebApplication.Create(args);
var piotPort = app.Configuration["piotPort"] ?? "51401";
var licensePort = app.Configuration["licensePort"] ?? "5556";
app.Urls.Add($"http://localhost:{piotPort}");
app.Urls.Add($"http://localhost:{licensePort}");

// Known codes by their plain text, each with the fields that the verification service answers.
var knownCodes = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "codes.json")))!.AsObject();

app.MapGet("/api/v1/info", () => new { version = "1.0.0" })
    .RequireHost($"*:{piotPort}");

app.MapPost("/api/v2/codes/check", (CodesRequest request) =>
{
    var codes = new JsonArray();
    foreach (var code in request.Codes)
    {
        var cis = Encoding.UTF8.GetString(Convert.FromBase64String(code));
        var answer = knownCodes[cis]?.DeepClone().AsObject() ?? new JsonObject { ["found"] = false };
        answer["cis"] = cis;
        codes.Add(answer);
    }

    return new
    {
        codesResponse = new[]
        {
            new
            {
                reqId = Guid.NewGuid().ToString(),
                reqTimestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                isCheckedOffline = false,
                inst = "stand-in",
                version = "1.0.0",
                codes
            }
        }
    };
}).RequireHost($"*:{piotPort}");

// ERROR_FILE_NOT_FOUND of LicenseError.Code, for every license name.
app.MapGet("/licenses/{name}", (string name) => new { errorCode = 106, errorDescription = $"License {name} not found" })
    .RequireHost($"*:{licensePort}");

app.Run();

internal record CodesRequest(List<string> Codes);
