using System;
using System.IO;
using System.Text.Json;
using Akuru.Models;
using Akuru.Services;

namespace Akuru.Tests;

/// <summary>
/// A data folder of its own for each test, in place of %AppData%\Akuru.
/// </summary>
public sealed class TempFolder : IDisposable
{
    public string Path { get; } = Directory.CreateTempSubdirectory("akuru-test-").FullName;

    public SettingsService Settings() => new(Path);

    public string File(string name) => System.IO.Path.Combine(Path, name);

    public void WriteDictionary(params DictionaryEntry[] entries) =>
        System.IO.File.WriteAllText(File("dictionary.json"), JsonSerializer.Serialize(entries));

    public void Dispose() => Directory.Delete(Path, true);
}
