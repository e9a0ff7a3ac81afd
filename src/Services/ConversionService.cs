using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Akuru.Services;

/// <summary>
/// Turns a Singlish word into Sinhala Unicode: a consonant takes the vowel sign that follows it,
/// or hal (්) when no vowel follows; a vowel anywhere else is a standalone vowel letter. The
/// longest Singlish spelling is matched first (kh before k, aae before aa before a).
/// </summary>
public class ConversionService
{
    private const string Hal = "\u0DCA";

    private static readonly (string Latin, string Sinhala)[] Consonants = Longest(new()
    {
        ["k"] = "ක", ["kh"] = "ඛ", ["g"] = "ග", ["gh"] = "ඝ", ["ch"] = "ච", ["j"] = "ජ",
        ["t"] = "ට", ["d"] = "ඩ", ["th"] = "ත", ["dh"] = "ද", ["n"] = "න", ["N"] = "ණ",
        ["p"] = "ප", ["b"] = "බ", ["bh"] = "භ", ["m"] = "ම", ["y"] = "ය", ["r"] = "ර",
        ["l"] = "ල", ["L"] = "ළ", ["v"] = "ව", ["w"] = "ව", ["s"] = "ස", ["sh"] = "ශ",
        ["Sh"] = "ෂ", ["h"] = "හ", ["f"] = "ෆ",
    });

    private static readonly (string Latin, string Sinhala)[] VowelSigns = Longest(new()
    {
        ["a"] = "", ["aa"] = "ා", ["ae"] = "ැ", ["aae"] = "ෑ", ["i"] = "ි", ["ii"] = "ී",
        ["u"] = "ු", ["uu"] = "ූ", ["e"] = "ෙ", ["ee"] = "ේ", ["o"] = "ො", ["oo"] = "ෝ",
        ["ai"] = "ෛ", ["au"] = "ෞ",
    });

    private static readonly (string Latin, string Sinhala)[] Vowels = Longest(new()
    {
        ["a"] = "අ", ["aa"] = "ආ", ["ae"] = "ඇ", ["aae"] = "ඈ", ["i"] = "ඉ", ["ii"] = "ඊ",
        ["u"] = "උ", ["uu"] = "ඌ", ["e"] = "එ", ["ee"] = "ඒ", ["o"] = "ඔ", ["oo"] = "ඕ",
        ["ai"] = "ඓ", ["au"] = "ඖ",
    });

    public string Convert(string singlish)
    {
        var result = new StringBuilder();
        var i = 0;
        while (i < singlish.Length)
        {
            if (Match(Consonants, singlish, ref i) is { } consonant)
                result.Append(consonant).Append(Match(VowelSigns, singlish, ref i) ?? Hal);
            else if (Match(Vowels, singlish, ref i) is { } vowel)
                result.Append(vowel);
            else
                result.Append(singlish[i++]);
        }
        return result.ToString();
    }

    private static string? Match((string Latin, string Sinhala)[] table, string text, ref int i)
    {
        foreach (var (latin, sinhala) in table)
        {
            if (text.AsSpan(i).StartsWith(latin, StringComparison.Ordinal))
            {
                i += latin.Length;
                return sinhala;
            }
        }
        return null;
    }

    private static (string, string)[] Longest(Dictionary<string, string> table) =>
        table.OrderByDescending(p => p.Key.Length).Select(p => (p.Key, p.Value)).ToArray();
}
