/*
 * Each instance hosts the back end in memory under Production settings, with the Default
 * connection string aimed at a new SQLite file. Tests sign clients in by admin password or SMS
 * code, then post JSON through PostAsync, or through CallAsync when a 200 is required. Sign-in
 * stays with the HttpClient used, so separate factory clients act as separate users. Dispose stops
 * the host and deletes the file.
 */
using System.Net;
using System.Text;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuaviNia.XTime.Site.Tests;

/// <summary>
/// Starts the back end through its own start on a fresh SQLite file, signs in and calls POST /api/{Service}/{Method}.
/// </summary>
public abstract class SiteTestBase : IDisposable
{
    /// <summary>
    /// SignInAdminAsync expects the started back end to accept this phone and password.
    /// </summary>
    public const string AdminPhone = "13800000000";
    public const string AdminPassword = "Admin123";

    private readonly string _databasePath = Path.Combine(Path.GetTempPath(), $"site-test-{Guid.NewGuid():N}.db");

    protected SiteTestBase()
    {
        Factory = new WebApplicationFactory<Program>().WithWebHostBuilder(builder =>
        {
            builder.UseSetting("ConnectionStrings:Default", $"Data Source={_databasePath}");
            builder.UseEnvironment("Production");
        });
        Client = Factory.CreateClient();
    }

    protected WebApplicationFactory<Program> Factory { get; }

    protected HttpClient Client { get; }

    protected async Task<HttpClient> SignInAdminAsync(HttpClient client = null)
    {
        client ??= Client;
        // Only the 200 status shows that the sign-in worked; the body is ignored.
        var (status, _) = await PostAsync("account/login", new { phone = AdminPhone, password = AdminPassword }, client);
        Assert.Equal(HttpStatusCode.OK, status);
        return client;
    }

    /// <summary>Signs a phone in by SMS code on a client of its own; the user is made on first use.</summary>
    protected async Task<HttpClient> SignInBySmsAsync(string phone)
    {
        var client = Factory.CreateClient();
        await CallAsync("SMSPublic/GetVerificationCode", new { input = new { mobile = phone } }, client);
        // Takes the newest code recorded for this phone, so a code from an earlier request is not
        // reused.
        var code = (string)JObject.Parse(AlibabaCloud.SDK.Dysmsapi20170525.Client.SentMessages.Last(m => m.PhoneNumbers == phone).TemplateParam)["code"];
        await CallAsync("account/login-sms", new { phone, code, inviter = "" }, client);
        return client;
    }

    protected async Task<(HttpStatusCode Status, JToken Body)> PostAsync(string route, object body = null, HttpClient client = null)
    {
        // A null body goes out as {}, so the request is always valid JSON.
        var content = new StringContent(JsonConvert.SerializeObject(body ?? new { }), Encoding.UTF8, "application/json");
        var response = await (client ?? Client).PostAsync($"/api/{route}", content);
        var text = await response.Content.ReadAsStringAsync();
        // An empty answer yields a null Body instead of a parse failure.
        return (response.StatusCode, string.IsNullOrEmpty(text) ? null : JToken.Parse(text));
    }

    /// <summary>Posts and asserts 200, returning the JSON answer.</summary>
    protected async Task<JToken> CallAsync(string route, object body = null, HttpClient client = null)
    {
        var (status, json) = await PostAsync(route, body, client);
        Assert.True(status == HttpStatusCode.OK, $"{route}: {(int)status} {json}");
        return json;
    }

    /// <summary>Runs code against the host's services in a scope of its own and saves.</summary>
    protected async Task InScopeAsync(Func<IServiceProvider, Task> action)
    {
        using var scope = Factory.Services.CreateScope();
        await action(scope.ServiceProvider);
        // Saves through the scope's DbContext after the action, so changes made there need no save
        // of their own.
        await scope.ServiceProvider.GetRequiredService<Microsoft.EntityFrameworkCore.DbContext>().SaveChangesAsync();
    }

    public void Dispose()
    {
        Client.Dispose();
        Factory.Dispose();
        // Pooled SQLite connections can keep the file open; clearing them lets the delete go
        // through.
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        System.IO.File.Delete(_databasePath);
    }
}
