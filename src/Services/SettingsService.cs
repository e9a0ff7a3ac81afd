using System;
using System.IO;
using Akuru.Models;

namespace Akuru.Services;

public class SettingsService
{
    /// <param name="folder">Where the data files are kept; %AppData%\Akuru, the log folder, when null.</param>
    public SettingsService(string? folder = null)
    {
        Folder = folder ?? Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Akuru");
        Settings = JsonFile.Read(Path.Combine(Folder, "settings.json"), new AppSettings());
    }

    public string Folder { get; }

    public AppSettings Settings { get; }

    public void Save() => JsonFile.Write(Path.Combine(Folder, "settings.json"), Settings);
}
