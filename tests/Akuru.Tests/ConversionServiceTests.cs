using Akuru.Services;
using Xunit;

namespace Akuru.Tests;

public class ConversionServiceTests
{
    [Theory]
    // Words
    [InlineData("mama", "මම")]
    [InlineData("amma", "අම්ම")]
    [InlineData("kaalaya", "කාලය")]
    [InlineData("ayubowan", "අයුබොවන්")]
    [InlineData("gedhara", "ගෙදර")]
    // A consonant takes the vowel sign after it
    [InlineData("ka", "ක")]
    [InlineData("kaa", "කා")]
    [InlineData("kae", "කැ")]
    [InlineData("kaae", "කෑ")]
    [InlineData("ki", "කි")]
    [InlineData("kii", "කී")]
    [InlineData("ku", "කු")]
    [InlineData("kuu", "කූ")]
    [InlineData("ke", "කෙ")]
    [InlineData("kee", "කේ")]
    [InlineData("ko", "කො")]
    [InlineData("koo", "කෝ")]
    [InlineData("kai", "කෛ")]
    [InlineData("kau", "කෞ")]
    // ... or hal when no vowel follows; the longest spelling is matched first
    [InlineData("k", "ක්")]
    [InlineData("khaN", "ඛණ්")]
    [InlineData("Shath", "ෂත්")]
    // A vowel at the start or after a vowel stands alone
    [InlineData("aae", "ඈ")]
    [InlineData("uu", "ඌ")]
    [InlineData("kaai", "කාඉ")]
    // A character with no rule passes through
    [InlineData("ma9x", "ම9x")]
    public void Converts(string singlish, string sinhala) =>
        Assert.Equal(sinhala, new ConversionService().Convert(singlish));
}
