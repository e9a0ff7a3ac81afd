/*
 * Checks that settings written to a data folder load back, and that a missing or unreadable
 * settings.json gives the default values.
 */
using System.IO;
using Xunit;

namespace Akuru.Tests;

public class SettingsServiceTests
{
    [Fact]
    public void SavedSettingsLoadBack()
    {
        using var folder = new TempFolder();
        var service = folder.Settings();
        service.Settings.IsEnabled = true;
        service.Settings.OnlineUrl = "http://127.0.0.1:1/";
        service.Save();

        // A new service on the same folder reads the file again rather than sharing the first
        // object.
        var loaded = folder.Settings().Settings;
        Assert.True(loaded.IsEnabled);
        Assert.Equal("http://127.0.0.1:1/", loaded.OnlineUrl);
    }

    [Theory]
    [InlineData(null)]
    [InlineData("{ not json")]
    public void MissingOrBrokenFileGivesDefaults(string? content)
    {
        using var folder = new TempFolder();
        // The null case leaves no file at all, while the other writes text that is not valid JSON.
        if (content != null) File.WriteAllText(folder.File("settings.json"), content);

        var settings = folder.Settings().Settings;
        Assert.False(settings.IsEnabled);
        Assert.True(settings.ShowWelcomeOnStartup);
        Assert.Equal("https://licensing.example/", settings.LicenseServerUrl);
    }
}
