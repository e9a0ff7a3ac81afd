/*
 * Settings dialog whose DataContext is a SettingsViewModel built from the settings, license and
 * dictionary services in App.Services. Save and Cancel both just close the window.
 */
using System;
using System.Windows;
using Microsoft.Extensions.DependencyInjection;
using Akuru.Services;
using Akuru.ViewModels;

namespace Akuru.Views;

public partial class SettingsWindow : Window
{
    public SettingsWindow()
    {
        InitializeComponent();
        DataContext = ResolveViewModel();
    }

    private static SettingsViewModel ResolveViewModel()
    {
        // Checked first so a missing App fails with a clear message before App.Services is
        // touched.
        if (Application.Current is not App)
            throw new InvalidOperationException("App not initialized");

        var settings = GetService<SettingsService>();
        var license = GetService<LicenseService>();
        var dictionary = GetService<DictionaryService>();

        return new SettingsViewModel(settings, license, dictionary);
    }

    private static T GetService<T>() where T : notnull
    {
        // GetRequiredService throws when the type is not registered.
        return App.Services.GetRequiredService<T>();
    }

    private void OnSave(object sender, RoutedEventArgs e)
    {
        Close();
    }

    private void OnCancel(object sender, RoutedEventArgs e)
    {
        Close();
    }
}
