using System.Windows;
using Akuru.Services;
using Akuru.Views;

namespace Akuru.ViewModels;

/// <summary>
/// The tray's actions; F9 goes through the same toggle.
/// </summary>
public class MainViewModel : BaseViewModel
{
    private readonly KeyboardHookService _keyboardHook;
    private readonly SettingsService _settings;

    public MainViewModel(KeyboardHookService keyboardHook, SettingsService settings)
    {
        _keyboardHook = keyboardHook;
        _settings = settings;
    }

    public bool IsTypingEnabled => _keyboardHook.IsEnabled;

    /// <summary>
    /// Saves the new state so the next start comes up the same.
    /// </summary>
    public void ToggleTyping()
    {
        _keyboardHook.IsEnabled = !_keyboardHook.IsEnabled;
        _settings.Settings.IsEnabled = _keyboardHook.IsEnabled;
        _settings.Save();
    }

    public void ShowDictionary() => new DictionaryWindow().Show();

    public void ShowSettings() => new SettingsWindow().Show();

    public void ShowActivation() => new ActivationWindow().Show();

    public void ShowAbout() => new AboutWindow().Show();

    public void Exit() => Application.Current.Shutdown();
}
