using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using VeldeVio.Application.Configuration;
using VeldeVio.Application.Contracts;
using Microsoft.Extensions.Logging;

namespace VeldeVio.Infrastructure.Utils.Init;

public class CollectAppInfoInit(GeneralSettings generalSettings, ILogger<CollectAppInfoInit> logger)
    : IInitialization
{
    // Получим информации о процессе
    public void Run()
    {
        var version = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly()!.Location).FileVersion!;
        var versionWithoutRevision = version.Substring(0, version.LastIndexOf('.'));

        var hash = CalculateProjectTotalHash();

        generalSettings.PmsrInfo = new PmsrInfo
        {
            Name = "GALVOTO ПМСР СЕРВИС",
            Version = versionWithoutRevision,
            Token = hash
        };
            
        logger.LogTrace("[AppInfo]\r\n" +
                 $"Name: [{generalSettings.PmsrInfo.Name}]\r\n" +
                 $"Version: [{generalSettings.PmsrInfo.Version}]\r\n" +
                 $"Hash: [{generalSettings.PmsrInfo.Token}]");
    }

    private string CalculateProjectTotalHash()
    {
        // 1) Находим все файлы в текущем каталоге (можно настроить фильтр)
        // Можно рассчитывать по определённым фильтрам чтобы не вычислять весь каталог (но это снизит надежность)
        string directory = AppContext.BaseDirectory;
        var files = Directory
            .GetFiles(directory, "VeldeVio.*.dll")
            .Concat(Directory.GetFiles(directory, "VeldeVio.*.exe"))
            .OrderBy(f =>
                f) // Сортируем, чтобы хэш был детерминирован вне зависимости от порядка, в котором файлы возвращает ОС
            .ToList();

        using var sha256 = SHA256.Create();
        var sb = new StringBuilder();

        // 2) Для каждого файла считаем хэш и собираем в sb
        foreach (var file in files)
        {
            using var stream = File.OpenRead(file);
            var fileHash = sha256.ComputeHash(stream);
            sb.Append(BitConverter.ToString(fileHash));
        }

        // 3) Считаем итоговый хэш по всей этой строке
        var totalBytes = Encoding.UTF8.GetBytes(sb.ToString());
        var totalHash = sha256.ComputeHash(totalBytes);

        return BitConverter
            .ToString(totalHash) // => "AB-CD-EF-..." - набор байт в 16-ричной записи
            .Replace("-", "") // Убираем дефисы, чтобы получить сплошную hex-строку
            .ToLowerInvariant(); // Приводим к нижнему регистру
    }
}
