/*
 * Tests that suggestions merge dictionary words with the converted input without repeats, rank
 * them by recorded use, and stop at nine.
 */
using System.Linq;
using Akuru.Models;
using Akuru.Services;
using Xunit;

namespace Akuru.Tests;

public class SuggestionServiceTests
{
    /// <summary>
    /// The frequency service is returned as well, so a test can record a choice and then check the
    /// ranking.
    /// </summary>
    private static (SuggestionService, WordFrequencyService) Create(TempFolder folder)
    {
        var settings = folder.Settings();
        var frequency = new WordFrequencyService(settings);
        return (new SuggestionService(new DictionaryService(settings), new ConversionService(), frequency), frequency);
    }

    [Fact]
    public void DictionaryAndConversionWithoutRepeatsMostTakenFirst()
    {
        using var folder = new TempFolder();
        // Both "mama" and "mam" give මම, so the same word reaches the suggestions twice.
        folder.WriteDictionary(new("mama", "මම"), new("mam", "මම"), new("ma", "ම"));
        var (suggestions, frequency) = Create(folder);

        // The dictionary's මම appears once, and the conversion of "mam" adds මම් after it.
        Assert.Equal(new[] { "මම", "මම්" }, suggestions.GetSuggestions("mam"));

        // One recorded use of මම් is enough to move it ahead of මම.
        frequency.Record("මම්");
        // Counts are kept on disk, so a new start ranks the same way.
        (suggestions, _) = Create(folder);
        Assert.Equal(new[] { "මම්", "මම" }, suggestions.GetSuggestions("mam"));
    }

    [Fact]
    public void NoMoreThanNine()
    {
        using var folder = new TempFolder();
        // Twelve words, ka1 to ka12, all begin with "ka".
        folder.WriteDictionary(Enumerable.Range(1, 12).Select(i => new DictionaryEntry($"ka{i}", $"ක{i}")).ToArray());
        var (suggestions, _) = Create(folder);

        // Twelve candidates are cut to nine.
        Assert.Equal(9, suggestions.GetSuggestions("ka").Count);
    }
}
