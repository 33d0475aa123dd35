/*
 * Checks who may read the admin application page and how the API answers bad requests. Anonymous
 * callers get 401 and users lacking the permission get 403, while an admin can insert an
 * application and find it on a page filtered by site.
 */
using System.Net;

namespace QuaviNia.XTime.Site.Tests;

public class ApplicationsAdminTests : SiteTestBase
{
    [Fact]
    public async Task Admin_creates_an_application_and_finds_it_in_the_page()
    {
        var (anonymous, _) = await PostAsync("ApplicationsAdmin/GetPage", new { input = new { siteId = Guid.NewGuid() } });
        Assert.Equal(HttpStatusCode.Unauthorized, anonymous);

        await SignInAdminAsync();
        var siteId = Guid.NewGuid();
        var created = await CallAsync("ApplicationsAdmin/Insert", new { input = new { siteId, name = "商城", code = "shop", sort = 1 } });
        var page = await CallAsync("ApplicationsAdmin/GetPage", new { input = new { siteId, pageIndex = 1, pageSize = 10 } });

        // The siteId is fresh, so the new application is the only match: totalCount is 1 and
        // items[0] is the inserted one.
        Assert.Equal(1, (int)page["totalCount"]);
        Assert.Equal((string)created["id"], (string)page["items"][0]["id"]);
        Assert.Equal("商城", (string)page["items"][0]["name"]);

        // An empty body has no input and is rejected with error code Validation; a body that is
        // not valid JSON gets the same code.
        var (missing, error) = await PostAsync("ApplicationsAdmin/GetPage", new { });
        Assert.Equal((HttpStatusCode.BadRequest, "Validation"), (missing, (string)error["error"]["code"]));
        var malformed = await Client.PostAsync("/api/ApplicationsAdmin/GetPage", new StringContent("{"));
        Assert.Equal(HttpStatusCode.BadRequest, malformed.StatusCode);
        Assert.Contains("\"Validation\"", await malformed.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task A_user_without_the_permission_is_refused()
    {
        var user = await SignInBySmsAsync("13900000001");
        var (status, _) = await PostAsync("ApplicationsAdmin/GetPage", new { input = new { siteId = Guid.NewGuid() } }, user);
        Assert.Equal(HttpStatusCode.Forbidden, status);
    }
}
