using System.Collections.Generic;
using System.IO;

namespace Akuru.Services;

/// <summary>
/// How often each Sinhala word has been taken, kept in frequency.json.
/// </summary>
public class WordFrequencyService
{
    private readonly string _path;
    private readonly Dictionary<string, int> _counts;

    public WordFrequencyService(SettingsService settings)
    {
        _path = Path.Combine(settings.Folder, "frequency.json");
        _counts = JsonFile.Read(_path, new Dictionary<string, int>());
    }

    public int GetCount(string word) => _counts.GetValueOrDefault(word);

    public void Record(string word)
    {
        _counts[word] = GetCount(word) + 1;
        JsonFile.Write(_path, _counts);
    }
}
