/*
 * Tests dictionary downloads and update notices against a StandIn server serving the data files. A
 * third test checks that a port with no server behind it raises no events and throws nothing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Akuru.Models;
using Akuru.Services;
using Xunit;

namespace Akuru.Tests;

public class OnlineTests
{
    [Fact]
    public async Task DownloadAddsNewWordsOnce()
    {
        using var standIn = new StandIn();
        using var folder = new TempFolder();
        // The local dictionary starts with one word, so only the words it lacks count as new.
        folder.WriteDictionary(new DictionaryEntry("mama", "මම"));
        var settings = folder.Settings();
        settings.Settings.OnlineUrl = standIn.Url;
        var dictionary = new DictionaryService(settings);
        var added = new List<int>();
        // Each download reports through UpdateCompleted how many words it added.
        dictionary.UpdateCompleted += added.Add;

        await dictionary.DownloadAsync();
        await dictionary.DownloadAsync();

        // The first download adds two words, and the second adds none because they are already
        // there. That gives 1 + 2 = 3 saved entries.
        Assert.Equal(new[] { 2, 0 }, added);
        // A fresh service reads the file, which shows the added words were saved to disk.
        var saved = new DictionaryService(folder.Settings()).Entries;
        Assert.Equal(3, saved.Count);
        Assert.Contains(new DictionaryEntry("gedara", "ගෙදර"), saved);
    }

    [Fact]
    public async Task CheckFindsNewerVersionAndNotices()
    {
        using var standIn = new StandIn();
        using var folder = new TempFolder();
        var settings = folder.Settings();
        settings.Settings.OnlineUrl = standIn.Url;
        var notifications = new NotificationService(settings);
        var titles = new List<string>();
        // Only the titles are kept, and their order is checked below.
        notifications.NoticeReceived += (title, _) => titles.Add(title);

        await notifications.CheckForUpdatesAndNotificationsAsync();

        Assert.Equal(new[] { "Update available", "Akuru Online" }, titles);
    }

    [Fact]
    public async Task NoServerIsLoggedNotThrown()
    {
        using var folder = new TempFolder();
        var settings = folder.Settings();
        // The port is free, so nothing is listening and the connections fail.
        settings.Settings.OnlineUrl = $"http://127.0.0.1:{StandIn.FreePort()}/";
        var dictionary = new DictionaryService(settings);
        var notifications = new NotificationService(settings);
        var raised = 0;
        dictionary.UpdateCompleted += _ => raised++;
        notifications.NoticeReceived += (_, _) => raised++;

        await dictionary.DownloadAsync();
        await notifications.CheckForUpdatesAndNotificationsAsync();

        // No event is counted, and reaching this line shows neither call threw.
        Assert.Equal(0, raised);
    }
}
