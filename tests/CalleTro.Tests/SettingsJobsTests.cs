/*
 * Runs settings jobs S1 to S10 over HTTP against the host from HostFixture, and listens on the
 * settings hub for change announcements. The collection attribute puts these tests in one xUnit
 * collection, so they run one after another on the same host and see each other's stored settings.
 * The tests that check defaults rely on which other tests change what. Data asserts a 200 and
 * unwraps the "data" envelope, refusals are read through the "message" field of Body, and Listen
 * is started before a change so its announcement is not missed.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Text.Json;
using Microsoft.AspNetCore.SignalR.Client;
using static CalleTro.Tests.Answers;

namespace CalleTro.Tests;

/// <summary>
/// Jobs S1–S10 of the settings module, through the program as its start joins it. Only
/// S1_S2 changes the general settings, and only the notification tests patch notification settings.
/// </summary>
[Collection(HostCollection.Name)]
public class SettingsJobsTests(HostFixture host)
{
    /// <summary>
    /// Base path of every settings endpoint here except the instance id.
    /// </summary>
    private const string Api = "api/settingsmodule/settings";
    /// <summary>
    /// The two date formats the service accepts; S9 expects them listed in this order, and S2's
    /// "yyyy" is refused because it is neither.
    /// </summary>
    private const string European = "dd.MM.yyyy hh:mm:ss";
    private const string Us = "MM/dd/yyyy hh:mm:ss";
    /// <summary>
    /// Upper limit for a hub announcement to arrive, so a missing one fails the test instead of
    /// hanging it.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
    private readonly HttpClient _client = host.Client;

    [Fact]
    public async Task S1_S2_general_settings_are_stored_changed_announced_and_read_back()
    {
        // Connected before the change so the SettingsChanged message can be received.
        await using var hub = await host.ConnectHub("/api/settingsHub");
        var first = await Data(await _client.GetAsync($"{Api}/general"));
        // The second read must return the same user id, showing that the first read's defaults
        // were stored rather than rebuilt for each request.
        var stored = await Data(await _client.GetAsync($"{Api}/general"));

        // Default values; they hold only because no other test in the collection changes the
        // general settings.
        Assert.Equal("de", first.GetProperty("countryCode").GetString());
        Assert.Equal("Europe/Berlin", first.GetProperty("timeZoneId").GetString());
        Assert.Equal("en", first.GetProperty("languageCode").GetString());
        Assert.Equal(European, first.GetProperty("dateFormat").GetString());
        Assert.Equal(UserId(first), UserId(stored));

        // The predicate waits for the message carrying the new language and ignores others; the
        // task exists before the PUT, so an early announcement is not lost.
        var changed = Listen(hub, "SettingsChanged", e => e.TryGetProperty("languageCode", out var language) && language.GetString() == "fr");
        var put = await Data(await _client.PutAsJsonAsync($"{Api}/general",
            new { languageCode = "fr", countryCode = "FR", timeZoneId = "Europe/Paris", dateFormat = Us }));

        // The PUT answer already holds the stored values.
        Assert.Equal("fr", put.GetProperty("countryCode").GetString());
        Assert.Equal("Europe/Paris", (await changed.WaitAsync(Wait)).GetProperty("timeZoneId").GetString());
        var read = await Data(await _client.GetAsync($"{Api}/general"));
        Assert.Equal(("fr", "fr", "Europe/Paris", Us), (read.GetProperty("languageCode").GetString(),
            read.GetProperty("countryCode").GetString(), read.GetProperty("timeZoneId").GetString(), read.GetProperty("dateFormat").GetString()));
        // The user id survives the update.
        Assert.Equal(UserId(first), UserId(read));
    }

    /// <summary>
    /// Each row breaks one field and keeps the others valid, so the message belongs to that field:
    /// unknown language, unknown country, unknown time zone, and a format other than the two
    /// allowed.
    /// </summary>
    [Theory]
    [InlineData("xx", "DE", "Europe/Berlin", European, "Language is unavailable in the Pro Audio Suite application")]
    [InlineData("de", "ZZ", "Europe/Berlin", European, "Country code or language code is incorrect")]
    [InlineData("de", "DE", "Mars/Base", European, "Time zone id or language code is incorrect")]
    [InlineData("de", "DE", "Europe/Berlin", "yyyy", "DateTime format is incorrect")]
    public async Task S2_an_invalid_value_is_refused_with_the_validators_message(string language, string country, string zone, string format, string message)
    {
        var response = await _client.PutAsJsonAsync($"{Api}/general",
            new { languageCode = language, countryCode = country, timeZoneId = zone, dateFormat = format });

        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        Assert.Equal(message, (await Body(response)).GetProperty("message").GetString());
    }

    [Fact]
    public async Task S3_S4_notification_settings_are_patched_announced_and_read_back()
    {
        await using var hub = await host.ConnectHub("/api/settingsHub");
        var before = await Data(await _client.GetAsync($"{Api}/notification"));
        // Ten is the default; it holds because only this test changes the warning levels.
        Assert.Equal(10, before.GetProperty("firstWarningLevel").GetInt32());

        var changed = Listen(hub, "SettingsChanged", e => e.TryGetProperty("firstWarningLevel", out var level) && level.GetInt32() == 15);
        // PATCH changes only the fields sent, which is why secondWarningLevel is later checked to
        // be unchanged.
        var patched = await Data(await _client.PatchAsJsonAsync($"{Api}/notification", new { firstWarningLevel = 15, pairingSuccess = true }));

        Assert.True(patched.GetProperty("pairingSuccess").GetBoolean());
        await changed.WaitAsync(Wait);
        var read = await Data(await _client.GetAsync($"{Api}/notification"));
        Assert.Equal(15, read.GetProperty("firstWarningLevel").GetInt32());
        Assert.Equal(before.GetProperty("secondWarningLevel").GetInt32(), read.GetProperty("secondWarningLevel").GetInt32());

        // Four hours is not an allowed duration, so the whole patch is refused with 400.
        var refused = await _client.PatchAsJsonAsync($"{Api}/notification", new { doNotDisturb = true, doNotDisturbSelectedValue = "4" });
        Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);
        Assert.Equal("Do not disturb parameter is not valid. Allowed values are 0, 1, 24", (await Body(refused)).GetProperty("message").GetString());
    }

    [Theory]
    [InlineData("0", 0)]
    [InlineData("1", 1)]
    [InlineData("24", 24)]
    public async Task S4_do_not_disturb_ends_the_chosen_hours_from_now(string value, int hours)
    {
        // Turns do-not-disturb on with the chosen duration; "0" gives an end time of about now.
        var dnd = DoNotDisturb(await Data(await _client.PatchAsJsonAsync($"{Api}/notification",
            new { doNotDisturb = true, doNotDisturbSelectedValue = value })));

        Assert.True(dnd.GetProperty("isActive").GetBoolean());
        Assert.Equal(value, dnd.GetProperty("selectedValue").GetString());
        AssertHoursFromNow(hours, dnd);
    }

    [Fact]
    public async Task S4_an_empty_duration_keeps_the_stored_one_and_a_duration_alone_keeps_the_flag()
    {
        // Starts from a stored 24-hour duration.
        await _client.PatchAsJsonAsync($"{Api}/notification", new { doNotDisturb = true, doNotDisturbSelectedValue = "24" });

        // An empty duration turns the flag off but keeps the stored "24" and an end time about 24
        // hours ahead.
        var off = DoNotDisturb(await Data(await _client.PatchAsJsonAsync($"{Api}/notification", new { doNotDisturb = false, doNotDisturbSelectedValue = "" })));
        Assert.False(off.GetProperty("isActive").GetBoolean());
        Assert.Equal("24", off.GetProperty("selectedValue").GetString());
        AssertHoursFromNow(24, off);

        // With doNotDisturb left out, the flag stays off, yet the new duration moves the end time
        // to about one hour ahead.
        var durationOnly = DoNotDisturb(await Data(await _client.PatchAsJsonAsync($"{Api}/notification", new { doNotDisturbSelectedValue = "1" })));
        Assert.False(durationOnly.GetProperty("isActive").GetBoolean());
        Assert.Equal("1", durationOnly.GetProperty("selectedValue").GetString());
        AssertHoursFromNow(1, durationOnly);
    }

    [Fact]
    public async Task S5_account_settings_are_the_claims_of_the_token_in_the_Authorization_header()
    {
        // No signature or issuer is set; the account data is expected to come straight from these
        // claims.
        var token = new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(claims:
        [
            new Claim("name", "Ada L."), new Claim("given_name", "Ada"), new Claim("family_name", "Lovelace"),
            new Claim("country", "GB"), new Claim("email", "ada@example.org"),
            new Claim("phoneNationalNumber", "2079460000"), new Claim("phoneCountryCode", "44")
        ]));
        using var request = new HttpRequestMessage(HttpMethod.Get, $"{Api}/account");
        // The bare token without a scheme; TryAddWithoutValidation lets the header hold it without
        // parsing.
        request.Headers.TryAddWithoutValidation("Authorization", token);

        var account = await Data(await _client.SendAsync(request));

        // Claims map to properties by position: name to displayName, given_name to firstName,
        // family_name to lastName, phoneNationalNumber to phoneNumber, while country, email and
        // phoneCountryCode keep their names.
        Assert.Equal(new[] { "Ada L.", "Ada", "Lovelace", "GB", "ada@example.org", "2079460000", "44" },
            new[] { "displayName", "firstName", "lastName", "country", "email", "phoneNumber", "phoneCountryCode" }
                .Select(p => account.GetProperty(p).GetString()));
        // Without the header the request still succeeds, with email as JSON null.
        var anonymous = await Data(await _client.GetAsync($"{Api}/account"));
        Assert.Equal(JsonValueKind.Null, anonymous.GetProperty("email").ValueKind);
    }

    [Fact]
    public async Task S6_profile_settings_default_to_empty_image_urls()
    {
        var profile = await Data(await _client.GetAsync($"{Api}/profile"));

        // Empty strings, not null, when nothing is stored.
        Assert.Equal("", profile.GetProperty("profileImageUrl").GetString());
        Assert.Equal("", profile.GetProperty("profileIconImageUrl").GetString());
    }

    [Fact]
    public async Task S7_time_zones_are_listed_in_the_asked_language_and_an_unknown_language_is_refused()
    {
        var english = Items(await Data(await _client.GetAsync($"{Api}/timeZones/en")));
        var german = Items(await Data(await _client.GetAsync($"{Api}/timeZones/de")));

        // Both languages list the same zone ids; only the names differ.
        Assert.Equal(english.Keys.Order(), german.Keys.Order());
        // These labels are expected on any date, so the offset shown does not follow daylight
        // saving time.
        Assert.Equal("(UTC+01:00) Germany (Berlin)", english["Europe/Berlin"]);
        Assert.Equal("(UTC+01:00) Deutschland (Berlin)", german["Europe/Berlin"]);
        Assert.StartsWith("(UTC-05:00) ", english["America/New_York"]);
        await AssertLanguageRefused($"{Api}/timeZones/xx");
    }

    [Fact]
    public async Task S8_countries_are_listed_in_the_asked_language_and_an_unknown_language_is_refused()
    {
        var english = Items(await Data(await _client.GetAsync($"{Api}/countries/en")));
        var french = Items(await Data(await _client.GetAsync($"{Api}/countries/fr")));

        // Keyed by country code, with the same codes in each language.
        Assert.Equal(english.Keys.Order(), french.Keys.Order());
        Assert.Equal("Germany", english["DE"]);
        Assert.Equal("Allemagne", french["DE"]);
        await AssertLanguageRefused($"{Api}/countries/xx");
    }

    [Fact]
    public async Task S9_time_formats_are_the_two_allowed_date_formats()
    {
        var formats = Items(await Data(await _client.GetAsync($"{Api}/timeFormats")));

        // Keys are compared in sequence, so the order of the list matters too.
        Assert.Equal(new[] { European, Us }, formats.Keys);
    }

    [Fact]
    public async Task S10_the_instance_id_is_the_session_id_of_the_general_settings()
    {
        var instanceId = (await Data(await _client.GetAsync("api/settingsmodule/matomo/instanceId"))).GetString();
        var general = await Data(await _client.GetAsync($"{Api}/general"));

        // The instance id is GUID text and equals the sessionId held in the general settings.
        Assert.True(Guid.TryParse(instanceId, out _));
        Assert.Equal(instanceId, general.GetProperty("matomoSettings").GetProperty("sessionId").GetString());
    }

    private static string? UserId(JsonElement general) => general.GetProperty("matomoSettings").GetProperty("matomoUserId").GetString();

    private static JsonElement DoNotDisturb(JsonElement settings) => settings.GetProperty("doNotDisturbSettings");

    private static void AssertHoursFromNow(int hours, JsonElement doNotDisturb)
    {
        // Expected is taken after the response, so the server's end time may lie up to 60 seconds
        // before it; for one hour, expected is now plus 3,600,000 ms and the accepted range is
        // expected minus 60,000 up to expected.
        var expected = DateTimeOffset.Now.AddHours(hours).ToUnixTimeMilliseconds();
        Assert.InRange(doNotDisturb.GetProperty("dateTo").GetInt64(), expected - 60_000, expected);
    }

    private async Task AssertLanguageRefused(string path)
    {
        // An unknown language code gets 400 with the same message S2 gives for an invalid
        // language.
        var response = await _client.GetAsync(path);
        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        Assert.Equal("Language is unavailable in the Pro Audio Suite application", (await Body(response)).GetProperty("message").GetString());
    }

    /// <summary>Value to name of a list of display items, in the order given.</summary>
    private static Dictionary<string, string> Items(JsonElement items) =>
        items.EnumerateArray().ToDictionary(i => i.GetProperty("value").GetString()!, i => i.GetProperty("name").GetString()!);

    private static async Task<JsonElement> Data(HttpResponseMessage response)
    {
        // Checking the status first makes a failure show the status code rather than a missing
        // "data" property.
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        return (await Body(response)).GetProperty("data");
    }
}
