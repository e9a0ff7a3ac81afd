using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Akuru.Models;
using Serilog;

namespace Akuru.Services;

/// <summary>
/// The Singlish -> Sinhala entries, kept in dictionary.json.
/// </summary>
public class DictionaryService
{
    private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(30) };
    private readonly SettingsService _settings;
    private readonly string _path;
    private readonly List<DictionaryEntry> _entries;

    public DictionaryService(SettingsService settings)
    {
        _settings = settings;
        _path = Path.Combine(settings.Folder, "dictionary.json");
        _entries = JsonFile.Read(_path, new List<DictionaryEntry>());
    }

    /// <summary>
    /// Raised after a download from Akuru Online with the number of entries it added; not raised
    /// when the download fails.
    /// </summary>
    public event Action<int>? UpdateCompleted;

    public IReadOnlyList<DictionaryEntry> Entries => _entries;

    /// <summary>
    /// The entries whose Singlish starts with what has been typed so far.
    /// </summary>
    public IEnumerable<DictionaryEntry> Find(string singlish) =>
        _entries.Where(e => e.Singlish.StartsWith(singlish, StringComparison.Ordinal));

    public void Remove(DictionaryEntry entry)
    {
        if (_entries.Remove(entry))
            JsonFile.Write(_path, _entries);
    }

    public void TryDownloadOnActivation() => _ = DownloadAsync();

    /// <summary>
    /// Adds the words from Akuru Online that are not here yet; a failure is logged, never thrown.
    /// </summary>
    public async Task DownloadAsync()
    {
        try
        {
            var url = new Uri(new Uri(_settings.Settings.OnlineUrl), "dictionary.json");
            var words = await Http.GetFromJsonAsync<List<DictionaryEntry>>(url) ?? [];
            var added = words.Distinct().Except(_entries).ToList();
            _entries.AddRange(added);
            if (added.Count > 0) JsonFile.Write(_path, _entries);
            Log.Information("Dictionary download added {Count} words", added.Count);
            UpdateCompleted?.Invoke(added.Count);
        }
        catch (Exception ex)
        {
            Log.Warning(ex, "Dictionary download from Akuru Online failed");
        }
    }
}
