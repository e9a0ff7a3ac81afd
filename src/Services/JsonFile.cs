using System;
using System.IO;
using System.Text.Json;
using Serilog;

namespace Akuru.Services;

/// <summary>
/// Reads and writes the data files in the Akuru folder.
/// </summary>
internal static class JsonFile
{
    private static readonly JsonSerializerOptions Options = new() { WriteIndented = true };

    /// <summary>
    /// Returns the fallback when the file is missing or is not valid JSON for T.
    /// </summary>
    public static T Read<T>(string path, T fallback)
    {
        if (!File.Exists(path)) return fallback;
        try
        {
            return JsonSerializer.Deserialize<T>(File.ReadAllText(path), Options) ?? fallback;
        }
        catch (Exception ex) when (ex is JsonException or IOException)
        {
            Log.Warning(ex, "Could not read {Path}; using defaults", path);
            return fallback;
        }
    }

    public static void Write<T>(string path, T value)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllText(path, JsonSerializer.Serialize(value, Options));
    }
}
