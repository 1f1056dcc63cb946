/*
 * Checks the embedded texts. The culture comes from CurrentCultureFactory, which is called again
 * on each lookup, so changing the captured culture switches the language without setting the
 * factory again.
 */
using System.Globalization;
using Melneto.Honeywell.ServiceTool.Localization;
using Xunit;

namespace ServiceTool.Tests;

public class LocalizationTests
{
    [Fact]
    public void EnglishCultureReadsTheEmbeddedTextsAndMarksMissingKeys()
    {
        LocalizedStrings.CurrentCultureFactory = () => new CultureInfo("en-US");

        Assert.Equal("No connection to the Combox", LocalizedStrings.GetString("ComboxConnectionFailed"));
        Assert.Equal("Error history", LocalizedStrings.GetString("ErrorHistoryViewModel.Title"));
        Assert.Equal("Loading...", LocalizedStrings.Loading);
        Assert.Equal("Resetting parameters 3/7", string.Format(LocalizedStrings.GetString("ResettingParametersProgress"), 3, 7));
        // A missing key comes back as its name between exclamation marks.
        Assert.Equal("!NoSuchKey!", LocalizedStrings.GetString("NoSuchKey"));
    }

    [Fact]
    public void ChangingTheLanguageSwitchesTheResourceSet()
    {
        var culture = new CultureInfo("en-US");
        LocalizedStrings.CurrentCultureFactory = () => culture;
        Assert.Equal("Connected", LocalizedStrings.GetString("Connected"));

        culture = new CultureInfo("tr-TR");
        Assert.Equal("Bağlı", LocalizedStrings.GetString("Connected"));
        // CurrentLanguageCode follows the culture too, giving the two-letter code.
        Assert.Equal("tr", LocalizedStrings.CurrentLanguageCode);

        culture = new CultureInfo("en-GB");
        // en-GB gives the same English text as en-US.
        Assert.Equal("Connected", LocalizedStrings.GetString("Connected"));
    }
}
