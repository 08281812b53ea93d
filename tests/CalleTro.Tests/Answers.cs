using System.Text.Json;

namespace CalleTro.Tests;

/// <summary>Reads the response result of a job's HTTP call.</summary>
internal static class Answers
{
    /// <summary>The result's data, once the call is seen to have succeeded.</summary>
    public static async Task<JsonElement> Data(HttpResponseMessage response)
    {
        var body = await Body(response);
        Assert.True(response.IsSuccessStatusCode, body.ToString());
        return body.GetProperty("data");
    }

    public static async Task<string?> Message(HttpResponseMessage response) =>
        (await Body(response)).GetProperty("message").GetString();

    /// <summary>The result body, read as text so that both its data and its message can be read.</summary>
    public static async Task<JsonElement> Body(HttpResponseMessage response) =>
        JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement;
}
