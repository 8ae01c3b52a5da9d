using System.Globalization;
using ZALVOTRO.Crypt;

namespace ZALVOTRO.Tests.Core;

/// <summary>Only invalid keys are used here; no valid key is made.</summary>
public class LicenceTests
{
    [Theory]
    [InlineData("Musterschule", "", null)]
    [InlineData("Musterschule", "ABCD-EFGH-IJKL-MNOP-QRST-UVWX", null)]
    [InlineData("Musterschule", "ABCD-EFGH-IJKL-MNOP-QRST-UVWX", "2020-07-31")]
    [InlineData("", "0000-0000-0000-0000-0000-0000", "2099-07-31")]
    [InlineData("Musterschule", null, null)]
    public void InvalidOrExpiredKey_IsRefused(string customer, string? key, string? expiry)
    {
        // The key check formats the expiry date with the current culture; the host runs de-DE.
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
        var licence = new Licence
        {
            Customer = customer,
            Key = key!,
            ExpiryDate = expiry is null ? null : DateOnly.Parse(expiry, CultureInfo.InvariantCulture),
        };

        Assert.False(licence.IsValid("ZALVOTRO Untis Tool", "365"));
        Assert.False(licence.IsValid("ZALVOTRO Untis Tool", "365", new DateOnly(2021, 1, 1)));
        Assert.Null(licence.Modules);
    }
}
