/*
 * Round-trips ints, floats, strings and lists through SecureString's encrypt and its typed decrypt
 * overloads. The second decrypt argument is the fallback returned when the text does not decrypt
 * to that type.
 */
using System.Collections.Generic;
using Roar;
using Xunit;

public class SecureStringTests
{
    [Fact]
    public void ValuesRoundTrip()
    {
        string cash = SecureString.encrypt(-6000);
        // The encrypted form differs from the plain digits.
        Assert.NotEqual("-6000", cash);
        Assert.Equal(-6000, SecureString.decrypt(cash, 0));
        Assert.Equal(-12.375f, SecureString.decrypt(SecureString.encrypt(-12.375f), 1f));
        Assert.Equal("Player One", SecureString.decrypt(SecureString.encrypt("Player One"), string.Empty));
        Assert.Equal(new List<int> { 3, 0, -12 }, SecureString.decryptIntList(SecureString.encrypt(new List<int> { 3, 0, -12 })));
        Assert.Equal(new List<string> { "GT", "RS" }, SecureString.decryptStringList(SecureString.encrypt(new List<string> { "GT", "RS" })));
    }

    /// <summary>
    /// A value that doesn't decrypt to its type, garbage or empty, gives the default.
    /// </summary>
    [Fact]
    public void UnreadableValuesGiveDefault()
    {
        Assert.Equal(7, SecureString.decrypt("#!?", 7));
        Assert.Equal(7, SecureString.decrypt(string.Empty, 7));
        // A string's encryption read as a float yields the fallback.
        Assert.Equal(1.5f, SecureString.decrypt(SecureString.encrypt("GT"), 1.5f));
        Assert.Equal("none", SecureString.decrypt(string.Empty, "none"));
        // The list decrypts return an empty list when the text can't be read.
        Assert.Empty(SecureString.decryptIntList("#!?"));
        Assert.Empty(SecureString.decryptStringList(string.Empty));
    }
}
