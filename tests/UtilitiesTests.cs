/*
 * Checks Utilities' per-kind character validation, its digit-only check and its enum description
 * lookup.
 */
using IXNORIA;
using Protocols;
using Xunit;
using K = IXNORIA.Utilities.CharactersToCheck;

public class UtilitiesTests
{
  /// <summary>
  /// Null always fails. FileName needs exactly one dot with a name before it. Notes allows CR, LF
  /// and tab. HTTPHeader rejects '=' and line breaks.
  /// </summary>
  [Theory]
  [InlineData("Hello World!", K.Standard, true)]
  [InlineData("a;b", K.Standard, false)]
  [InlineData("caf\u00e9", K.Standard, false)]
  [InlineData(null, K.Standard, false)]
  [InlineData("dir/file_1.txt", K.FileName, true)]
  [InlineData("file", K.FileName, false)]
  [InlineData("a.b.txt", K.FileName, false)]
  [InlineData("a/.txt", K.FileName, false)]
  [InlineData("line 1\r\n\tline 2", K.Notes, true)]
  [InlineData("a<b", K.Notes, false)]
  [InlineData("Bearer a-b:1/2", K.HTTPHeader, true)]
  [InlineData("a=b", K.HTTPHeader, false)]
  [InlineData("line 1\r\nline 2", K.HTTPHeader, false)]
  public void LegalCharactersPerKind(string s, K kind, bool ok) => Assert.Equal(ok, Utilities.LegalCharacters(s, kind));

  /// <summary>
  /// An empty string passes, while a minus sign or null fails.
  /// </summary>
  [Theory]
  [InlineData("0123", true)]
  [InlineData("", true)]
  [InlineData("12a", false)]
  [InlineData("-1", false)]
  [InlineData(null, false)]
  public void IntegerNumericsOnly(string s, bool ok) => Assert.Equal(ok, Utilities.IntegerNumericsOnly(s));

  [Fact]
  public void EnumDescriptionOrName()
  {
    // TXFAIL returns its description, and K.Notes returns "Notes", the same text as its member
    // name.
    Assert.Equal("TX_FAIL", Utilities.GetEnumDescription(IXNORIAErrors.TXFAIL));
    Assert.Equal("Notes", Utilities.GetEnumDescription(K.Notes));
  }
}
