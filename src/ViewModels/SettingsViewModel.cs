/*
 * Backs the settings window with one option that is saved on change and two read-only values
 * worked out once at construction.
 */
using Akuru.Services;

namespace Akuru.ViewModels;

public class SettingsViewModel : BaseViewModel
{
    private readonly SettingsService _settings;

    public SettingsViewModel(SettingsService settings, LicenseService license, DictionaryService dictionary)
    {
        _settings = settings;
        // Example: with no licence type the status is "Not activated". Otherwise it is the type, a
        // comma and the email, plus ", expires " and the date as yyyy-MM-dd if an expiry is set.
        LicenseStatus = license.LicenseType == null
            ? "Not activated"
            : $"{license.LicenseType}, {license.Email}"
              + (license.ExpiresAt is { } expires ? $", expires {expires:yyyy-MM-dd}" : "");
        // The count is taken once, so later changes to the dictionary are not reflected.
        WordCount = dictionary.Entries.Count;
    }

    /// <summary>
    /// Saved as soon as it changes; the window's Save button only closes.
    /// </summary>
    public bool ShowWelcomeOnStartup
    {
        get => _settings.Settings.ShowWelcomeOnStartup;
        set
        {
            // Returning early on an unchanged value avoids a needless save and change
            // notification.
            if (value == _settings.Settings.ShowWelcomeOnStartup) return;
            _settings.Settings.ShowWelcomeOnStartup = value;
            _settings.Save();
            OnPropertyChanged();
        }
    }

    public string LicenseStatus { get; }

    public int WordCount { get; }
}
