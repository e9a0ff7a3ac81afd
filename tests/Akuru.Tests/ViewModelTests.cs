/*
 * Tests that the dictionary view model's delete persists and that the settings view model saves
 * the welcome option as soon as it is set.
 */
using System.IO;
using Akuru.Models;
using Akuru.Services;
using Akuru.ViewModels;
using Xunit;

namespace Akuru.Tests;

public class ViewModelTests
{
    [Fact]
    public void DeleteRemovesEntryFromListAndFile()
    {
        using var folder = new TempFolder();
        folder.WriteDictionary(new("mama", "මම"), new("amma", "අම්ම"));
        var settings = folder.Settings();
        var vm = new DictionaryViewModel(new DictionaryService(settings), new LicenseService(settings));

        // The first entry is "mama", the one deleted.
        vm.SelectedEntry = vm.Entries[0];
        vm.DeleteCommand.Execute(null);

        Assert.Equal(new[] { new DictionaryEntry("amma", "අම්ම") }, vm.Entries);
        // A fresh service reads the file, showing the deletion reached disk and not just the bound
        // list.
        Assert.Equal(new[] { new DictionaryEntry("amma", "අම්ම") }, new DictionaryService(folder.Settings()).Entries);
    }

    [Fact]
    public void WelcomeOptionIsSavedWhenChanged()
    {
        using var folder = new TempFolder();
        var settings = folder.Settings();
        var vm = new SettingsViewModel(settings, new LicenseService(settings), new DictionaryService(settings));

        // Setting the property alone saves it, with no separate Save call.
        vm.ShowWelcomeOnStartup = false;

        Assert.False(folder.Settings().Settings.ShowWelcomeOnStartup);
        // A new folder holds no licence, so the status is the not-activated text.
        Assert.Equal("Not activated", vm.LicenseStatus);
    }
}
