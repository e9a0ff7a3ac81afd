namespace Akuru.Models;

/// <summary>
/// One Singlish -> Sinhala mapping; two entries with the same words are the same entry.
/// </summary>
public record DictionaryEntry(string Singlish, string Sinhala);
