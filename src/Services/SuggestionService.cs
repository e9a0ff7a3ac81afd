using System.Collections.Generic;
using System.Linq;

namespace Akuru.Services;

public class SuggestionService
{
    /// <summary>
    /// The popup numbers its items 1-9, so no more are offered.
    /// </summary>
    private const int MaxSuggestions = 9;

    private readonly DictionaryService _dictionary;
    private readonly ConversionService _conversion;
    private readonly WordFrequencyService _frequency;

    public SuggestionService(DictionaryService dictionary, ConversionService conversion, WordFrequencyService frequency)
    {
        _dictionary = dictionary;
        _conversion = conversion;
        _frequency = frequency;
    }

    /// <summary>
    /// The dictionary's words for the Singlish typed so far, then its conversion, without repeats
    /// and the most often taken first.
    /// </summary>
    public List<string> GetSuggestions(string singlish) =>
        _dictionary.Find(singlish).Select(e => e.Sinhala)
            .Append(_conversion.Convert(singlish))
            .Distinct()
            .OrderByDescending(_frequency.GetCount)
            .Take(MaxSuggestions)
            .ToList();
}
