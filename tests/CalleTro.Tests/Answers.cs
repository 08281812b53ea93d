using System.Text.Json;
using Microsoft.AspNetCore.SignalR.Client;

namespace CalleTro.Tests;

/// <summary>Reads the response result of a job's HTTP call, and the messages a hub sends.</summary>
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

    /// <summary>The first message of this method that matches, from now on.</summary>
    public static Task<JsonElement> Listen(HubConnection hub, string method, Func<JsonElement, bool> match)
    {
        var received = new TaskCompletionSource<JsonElement>(TaskCreationOptions.RunContinuationsAsynchronously);
        hub.On<JsonElement>(method, e =>
        {
            if (match(e))
                received.TrySetResult(e);
        });
        return received.Task;
    }
}
